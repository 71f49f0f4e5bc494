/*
 * Sets shaders on an effect hierarchy under a given root. Init stores the root and then runs init,
 * which gives the first two materials of the saoguang particle renderer the UV_Flow shader, loaded
 * from the resource manager by asset path.
 */
using UnityEngine;

public class ImageBallTypeMessage_ef1Init  
{

	private GameObject mObject;

	public void Init(GameObject oj)
	{
		// Set before init runs, because every getObject lookup starts from this root.
		mObject = oj;
		init();
	}

	
	// 根据节点名来获取节点

	private GameObject getObject(string name)
	{
		return GameUtils.getObject(mObject, name);
	}

	
	private Object getAsset(string name)
	{
		return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
	}
	
	private void init()
	{
		getObject("ImageBallTypeMessage_ef1/Particle System/ImageBallTypeMessage_ef1_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("ImageBallTypeMessage_ef1/Particle System/ImageBallTypeMessage_ef1_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
	 	getObject("ImageBallTypeMessage_ef1/Particle System").GetComponent<ParticleSystemRenderer>().materials[1].shader = null;
	}
}
