/*
 * Watch-mode shadow classes. FakeShadowControllerWatch is the base class unchanged, while
 * FakeShadowControllerWatchNine and FakeShadowControllerWatchSnk extend the nine-ball and snooker
 * versions and repeat their overrides.
 */
using Config;
using QualeZo;
using GameMain;

/// <summary>
/// 这段主要是为了特化Watch下的光圈代码，因此继承了FakeShadowController，并自动访问父类中的对应字段，修改原来需要修改的部分，
/// 在原父类的对应函数中：lightCycleFlicker函数会被调用，且原本调用提供的本类实现应当都通过接口接入至此
/// </summary>
public class FakeShadowControllerWatch : FakeShadowController
{
}
/// <summary>
/// Because lightCycleFlicker is overridden again here, changes to FakeShadowControllerNine do not
/// carry over. Glowing depends only on GameUtilsNine.IsTargetBall with TableDataNine.TargetID.
/// </summary>
public class FakeShadowControllerWatchNine : FakeShadowControllerNine
{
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
            if (GameUtilsNine.IsTargetBall(ballNumber, Singleton<TableDataNine>.Instance.TargetID))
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
/// <summary>
/// The shadow and ring scales, applied from GameUtilsSnk during the base Start, and the snooker
/// target test are restated here, so edits to FakeShadowControllerSnk must be mirrored.
/// </summary>
public class FakeShadowControllerWatchSnk : FakeShadowControllerSnk
{
    protected override void setShadowScale()
    {
        shadow.transform.localScale = UnityEngine.Vector3.one * GameUtilsSnk.ShadowScale;
    }

    protected override void setLightCycleScale()
    {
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
        // The flag is updated after the guards; a false value always hides the ring, and a true
        // value shows it only for the current target.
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
