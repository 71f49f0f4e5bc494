/*
 * Snooker variant of the ball shadow. The base Start calls setShadowScale and setLightCycleScale
 * right after creating each object, so these overrides apply the GameUtilsSnk scales.
 * lightCycleFlicker keeps the base guards but lights the ring only when GameUtilsSnk.IsTargetBall
 * accepts this ball for TableDataSnk's TargetID.
 */
using Config;
using QualeZo;
using GameMain;

/// <summary>
/// 这段主要是为了特化InterGmSnk下的光圈代码，因此继承了FakeShadowController，并自动访问父类中的对应字段，修改原来需要修改的部分，
/// 在原父类的对应函数中：lightCycleFlicker函数会被调用，且原本调用提供的本类实现应当都通过接口接入至此
/// </summary>

public class FakeShadowControllerSnk : FakeShadowController
{
    protected override void setShadowScale()
    {
        shadow.transform.localScale = UnityEngine.Vector3.one * GameUtilsSnk.ShadowScale;
    }

    protected override void setLightCycleScale()
    {
        // lightCycleInstance is assigned just before this call in Start, so it is set here.
        lightCycleInstance.transform.localScale = UnityEngine.Vector3.one * GameUtilsSnk.LightCycleScale;
    }

    public override void lightCycleFlicker(bool value)
    {
        if (isFlicker == value)
        {
            return;
        }
        if (!MLockZPosition.ballActive)
        {
            return;
        }
        if (lightCycleInstance == null)
        {
            return;
        }
        isFlicker = value;
        UnityEngine.Animator anim = lightCycleInstance.GetComponent<UnityEngine.Animator>();
        if (isFlicker)
        {
            if (GameUtilsSnk.IsTargetBall(ballNumber, Singleton<GameMain.TableDataSnk>.Instance.TargetID))
            {
                lightCycleInstance.SetActive(true);
                anim.Play("LightCycle");
            }
            else
            {
                lightCycleInstance.SetActive(false);
            }
        }
        else
        {
            lightCycleInstance.SetActive(false);
        }
    }
}
