/*
 * On start, applies the one order value to the sorting order of every particle, mesh and skinned
 * mesh renderer on this object and its children.
 */
using UnityEngine;

class EffectTest : MonoBehaviour
{
    public int order = 0;

	void Start ()
    {
        ParticleSystem[] pars = gameObject.GetComponentsInChildren<ParticleSystem>();
		int i = 0;
		int icount = pars.Length;		
		while (i < icount)
        {
			// Particle systems are reached through their Renderer component, which holds the
			// sorting order.
			pars[i].GetComponent<Renderer>().sortingOrder = order;
            i++;
        }

		var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		i = 0;
		icount = meshRenderers.Length;
		while (i < icount)
		{
			meshRenderers[i].sortingOrder = order;
			i++;
		}
		var skinMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		i = 0;
		icount = skinMeshRenderers.Length;
		while (i < icount)
		{
			skinMeshRenderers[i].sortingOrder = order;
			i++;
		}
    }
}
