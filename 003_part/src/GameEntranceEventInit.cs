/*
 * Assigns shaders, loaded by asset path through ResourceManager, to the materials of named objects
 * in one scene: a camera plane, light and particle effects, table meshes and a character model.
 * Init must be called first, because it stores the scene that getObject searches and then runs
 * init; the class keeps no other state. Each assignment reads the renderer's materials property,
 * so in Unity the change goes to that renderer's own material instances rather than to the shared
 * material assets.
 */
using GameMain;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEntranceEventInit
{
    /// <summary>
    /// Scene searched by every lookup; it is set only by Init, so getObject and init rely on Init
    /// having run first.
    /// </summary>
    private Scene mScene;

    public void Init(Scene scene)
    {
        mScene = scene;
        init();
    }

    /// <summary>
    /// Passes the search within mScene to GameUtils.getObject; callers chain GetComponent straight
    /// onto the result with no null check.
    /// </summary>
    GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }

    /// <summary>
    /// Steps run in order and nothing catches exceptions, so a missing object, a missing renderer
    /// or a material index past the end of the materials array stops init on that line and leaves
    /// every later object with its previous shader.
    /// </summary>
    void init()
    {
        // The explicit cast to Shader throws InvalidCastException if the asset at that path is
        // some other type; a null result passes through the cast and is assigned as is.
        getObject("Camera/Main Camera/Plane").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha2.shader");					//Plane
        // Each of these particle renderers gets UV_Flow in slots 0 and 1, so each must have at
        // least two materials; the same pair of assignments repeats for guangxian01, guangxian02
        // and guangxian03.
        getObject("Effect/guangxian01/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        getObject("Effect/guangxian01/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        getObject("Effect/guangxian02/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        getObject("Effect/guangxian02/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        getObject("Effect/guangxian03/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        getObject("Effect/guangxian03/rotation/guang01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");      //guang01
        // lihua takes Alpha and shanguang takes Add, each in both of its first two material slots.
        getObject("lihua").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader");      //lihua
        getObject("lihua").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader");      //lihua
        getObject("shanguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");      //shanguang
        getObject("shanguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");      //shanguang
        getObject("Particle System").GetComponent<ParticleSystemRenderer>().materials[1].shader = null;   //Particle System
        // The three table001 parts share the 300001 root: part 01 uses TableShader, while parts 02
        // and 03 use table.shader.
        getObject("300001/table001/table001_01").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/TableShader.shader");		//table001_01
        getObject("300001/table001/table001_02").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/table.shader"); 	//table001_02
        getObject("300001/table001/table001_03").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/table.shader"); 		//table001_03
        // The skinned parts under girl_200002 take Chatacter.shader in slot 0, except hair, which
        // takes HairShader_4.
        getObject("girl_200002/girl02_ani/body").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader"); 						//body(女童模)
        getObject("girl_200002/girl02_ani/ChamferBox002").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader");			//ChamferBox002
        getObject("girl_200002/girl02_ani/cloth").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader");				//cloth
        getObject("girl_200002/girl02_ani/hair").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/HairShader_4.shader");					//hair
        getObject("girl_200002/girl02_ani/body").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader"); 						//body(女童模)
        getObject("girl_200002/girl02_ani/ChamferBox002").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader");			//ChamferBox002
        getObject("girl_200002/girl02_ani/cloth").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Chatacter.shader");				//cloth
        getObject("girl_200002/girl02_ani/hair").GetComponent<SkinnedMeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/HairShader_4.shader");                   //hair
    }

}
