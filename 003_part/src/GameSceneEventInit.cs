/*
 * Prepares a loaded game scene. It sets sorting layers on sprite masks, assigns shaders loaded by
 * asset path to table, line, ball, cue and indicator renderers, and hooks UI buttons to methods on
 * controller components that it finds by name in the same scene. Init stores the scene and then
 * runs init, and getObject searches only that stored scene. Each listener is a delegate bound to
 * the component instance found at the moment of the call, so the controller objects must already
 * be in the scene when Init runs.
 */
using GameMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneEventInit
{
    /// <summary>
    /// Set only by Init; every lookup in init goes through it.
    /// </summary>
    private Scene mScene;

    public void Init(Scene scene)
    {
        mScene = scene;
        init();
    }

    GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }


    /// <summary>
    /// Steps run in order without exception handling, so if one lookup or GetComponent fails, every
    /// later shader, mask and button on the list is left as it was, including buttons that never
    /// get their listeners.
    /// </summary>
    void init()
    {
        // Sorting layer id 0 is Unity's Default layer, and both the front and back limits of the
        // LineMask range are placed on it.
        getObject("TargetLine/LineMask").GetComponent<SpriteMask>().frontSortingLayerID = 0;
        getObject("TargetLine/LineMask").GetComponent<SpriteMask>().backSortingLayerID = 0;
        // The mask sprite's material takes MaskShader; the 300002 table parts below follow the
        // same TableShader and table.shader split used for the entrance table.
        getObject("Table/tableMask").GetComponent<SpriteRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/MaskShader.shader");
        getObject("300002/table001/table001_01").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/TableShader.shader");
        getObject("300002/table001/table001_02").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/table.shader");
        getObject("300002/table001/table001_03").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/table.shader");
        getObject("DrawLine").GetComponent<LineRenderer>().materials[0].shader = null;
        getObject("testLine").GetComponent<LineRenderer>().materials[0].shader = null;
        // AddListener appends without checking for an existing entry, so running Init twice on the
        // same scene makes each click call its handler twice. GameControllerScript is looked up
        // again for every button, and each delegate is bound to whatever component GetComponent
        // returns at that moment.
        getObject("UICanvas/UpUIAnim/BtnResetOne").GetComponent<Button>().onClick. AddListener(getObject("GameController").GetComponent<GameControllerScript>().resetOne);
        getObject("UICanvas/UpUIAnim/BtnReset").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().resetGame);
        getObject("UICanvas/UpUIAnim/PrizeImage/BtnAddChip").GetComponent<Button>().onClick.AddListener(getObject("GameBetControllerScript").GetComponent<GameBetControllerScript>().showAddBet);
        // showPlayerInfo1 is also wired to Avatar1 further down, so both buttons run the same
        // handler.
        getObject("UICanvas/UpUIAnim/infiniteImg/Avatar_btn").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showPlayerInfo1);
        getObject("UICanvas/BtnChat").GetComponent<Button>().onClick.AddListener(getObject("GameChatController").GetComponent<GameChatControllerScript>().showChatPanel);
        // The three betPanel buttons go to hideBet, onOkClick and onCancelClick on the
        // GameBetControllerScript component of the object with that name.
        getObject("UICanvas/betPanel/BetCloseBtn").GetComponent<Button>().onClick.AddListener(getObject("GameBetControllerScript").GetComponent<GameBetControllerScript>().hideBet);
        getObject("UICanvas/betPanel/BtnOk").GetComponent<Button>().onClick.AddListener(getObject("GameBetControllerScript").GetComponent<GameBetControllerScript>().onOkClick);
        getObject("UICanvas/betPanel/Button").GetComponent<Button>().onClick.AddListener(getObject("GameBetControllerScript").GetComponent<GameBetControllerScript>().onCancelClick);
        // Setting onClick to a new empty event drops the whole click event on BtnSim and BtnReal, so any
        // listener given to them earlier no longer fires.
        getObject("UICanvas/BtnSim").GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
        getObject("UICanvas/BtnReal").GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
        // The remaining buttons, from here to BtnCoinBank, all call methods on the
        // GameControllerScript component of the GameController object.
        getObject("UICanvas/LuckyTip/BtnBuy").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().LuckyBuyBtn);
        getObject("UICanvas/UIRect/Player1/AvatarClock1/Avatar1").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showPlayerInfo1);
        getObject("UICanvas/UIRect/Player2/AvatarClock2/BtnDisMsg").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().SetMsgShow);
        getObject("UICanvas/UIRect/Player2/AvatarClock2/Avatar2").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showPlayerInfo2);
        getObject("UICanvas/UIRect/Player2/Chat2/TableMsg2/MsgArr2/BtnUseSelf").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().useSelfTable);
        // The BtnUseSelf buttons under Follow1Msg2 and FollowMsg2 both call FollowOppo, while the
        // one under TableMsg2 calls useSelfTable.
        getObject("UICanvas/UIRect/Player2/Chat2/Follow1Msg2/MsgArr2/BtnUseSelf").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().FollowOppo);
        getObject("UICanvas/UIRect/Player2/Chat2/FollowMsg2/MsgArr2/BtnUseSelf").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().FollowOppo);
        getObject("UICanvas/UIRect/BtnMenu").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showMenu);
        // showGetCashPop is also wired to RedEnvelopesBtn below, so two buttons open the same
        // popup.
        getObject("UICanvas/UIRect/redparent/BtnRedEnvelopes").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showGetCashPop);
        getObject("UICanvas/UIRect/UIMenu/BtnCloseMenuMask").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().clickHideMenu);
        getObject("UICanvas/UIRect/UIMenu/GameObject/SettingButton").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().setting);
        getObject("UICanvas/UIRect/UIMenu/GameObject/RuleButton").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().rulesShow);
        getObject("UICanvas/UIRect/UIMenu/GameObject/PveRestartButton").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().RestartPveGame);
        getObject("UICanvas/UIRect/UIMenu/GameObject/LeaveButton").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().LeaveGame);
        getObject("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesBtn").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showGetCashPop);
        getObject("UICanvas/UIRect/BtnCoinBank").GetComponent<Button>().onClick.AddListener(getObject("GameController").GetComponent<GameControllerScript>().showCoinBankPop);
        // This mask and the two ShotPower masks below put both range limits on the same sorting
        // layer id, unlike the 0 used for LineMask at the start of init.
        getObject("TrimFixGui/TrimFixMask").GetComponent<SpriteMask>().frontSortingLayerID = -1514460925;
        getObject("TrimFixGui/TrimFixMask").GetComponent<SpriteMask>().backSortingLayerID = -1514460925;
        getObject("ShotPower/ShotBackground/ColorIndicator/ColorIndicatorMask").GetComponent<SpriteMask>().frontSortingLayerID = -1514460925;
        getObject("ShotPower/ShotBackground/ColorIndicator/ColorIndicatorMask").GetComponent<SpriteMask>().backSortingLayerID = -1514460925;
        // The colour indicator sprite gets UV_Flow, the same shader the entrance scene uses on its
        // light effects.
        getObject("ShotPower/ShotBackground/ColorIndicator").GetComponent<SpriteRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("ShotPower/ShotBackground/CuePowerIndicatorMask").GetComponent<SpriteMask>().frontSortingLayerID = -1514460925;
        getObject("ShotPower/ShotBackground/CuePowerIndicatorMask").GetComponent<SpriteMask>().backSortingLayerID = -1514460925;
        // Ball and WhiteBall both take BallShader; because materials is read per renderer, only
        // their own material instances change.
        getObject("Ball").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/BallShader.shader");
        getObject("WhiteBall").GetComponent<MeshRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/BallShader.shader");
        // The cue sprite's material takes cueShaderHide, the last step, so it runs only if every
        // earlier step succeeded.
        getObject("Cue").GetComponent<SpriteRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/cueShaderHide.shader");
    }
}
