/*
 * Listens for table effect events. For the pod effect type, it finds the pot whose tag equals the
 * event's pot name and passes that pot's transform and effect ID to doShowEffect. Start subscribes
 * and OnDestroy unsubscribes the same handler. While in the game scene, Update rescales the
 * particle systems under potedEffect whenever it is set.
 */
using UnityEngine;
using UnityEngine.UI;

using QualeZo;

using GameMain;
using DG.Tweening;

public class PotsController : MonoBehaviour
{
    public GameObject potedTipsPrefabs;
    public GameObject[] pots;

    private GameObject potedEffect;

    void Start()
    {
        EventEngine.Instance.AddEventListener(EventID.EE_TABLE_EFFECT, OnEvent);
    }

    void OnDestroy()
    {
        EventEngine.Instance.RemoveEventListener(EventID.EE_TABLE_EFFECT, OnEvent);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (potedEffect)
        {
            Vector3 scale;
            // An orthographic main camera gets 1.5 times the scale, and any other camera gets unit
            // scale.
            if (Camera.main.orthographic)
            {
                scale = Vector3.one * 1.5f;
            }
            else
            {
                scale = Vector3.one;
            }
            ParticleSystem[] pars = potedEffect.transform.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem par in pars)
            {
                // MainModule is a struct, but its setters write through to the particle system, so
                // changing this local copy is enough. Local scaling makes each system use only its
                // own transform scale.
                ParticleSystem.MainModule main = par.main;

                main.scalingMode = ParticleSystemScalingMode.Local;
                par.transform.localScale = scale;
            }
        }
    }

    void OnEvent(object nEventID, object content)
    {
        switch ((EventID)nEventID)
        {
            case EventID.EE_TABLE_EFFECT:
                {
                    var res = content as game_table_effect_syn_toc;
                    if(res.EffectType == (int)game_table_effect_syn_toc.Types.EffectType.ET_POD)
                    {
                        for(int i=0;i<pots.Length;i++)
                        {
                            // Only the first pot with a matching tag is used, because the handler
                            // returns right after it.
                            if(pots[i].tag.Equals(res.PotName))
                            {
                                uint effectId = (uint)res.EffectId;
                                doShowEffect(pots[i].transform,effectId);
                                return;
                            }
                        }
                    }
                }
                break;
        }
    }

    void doShowEffect(Transform parent, uint effectId)
    {
    }
}
