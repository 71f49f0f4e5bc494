/*
 * Video-mode shadow classes. FakeShadowControllerVideo adds nothing to the base class, while the
 * nine-ball and snooker versions derive from FakeShadowControllerNine and FakeShadowControllerSnk
 * and restate their overrides.
 */
using Config;
using QualeZo;
using GameMain;

/// <summary>
/// 这段主要是为了特化Video下的Fake Shadow代码，因此继承了FakeShadowController，并自动访问父类中的对应字段，修改原来需要修改的部分，
/// 在原父类的对应函数中：lightCycleFlicker函数会被调用，且原本调用提供的本类实现应当都通过接口接入至此
/// </summary>
public class FakeShadowControllerVideo : FakeShadowController
{
}
/// <summary>
/// This class overrides lightCycleFlicker itself, so edits to FakeShadowControllerNine's version do
/// not reach it. The ring glows only for a ball that GameUtilsNine.IsTargetBall accepts against
/// TableDataNine.TargetID.
/// </summary>
public class FakeShadowControllerVideoNine : FakeShadowControllerNine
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
/// The scales and the ring test are restated here as well, so changes to FakeShadowControllerSnk
/// must be repeated here. The ring glows only for a ball that GameUtilsSnk.IsTargetBall accepts
/// against TableDataSnk.TargetID.
/// </summary>
public class FakeShadowControllerVideoSnk : FakeShadowControllerSnk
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
        // The new value is stored only after every guard passes, so a call dropped because the
        // ball is inactive can succeed on a later call.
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
