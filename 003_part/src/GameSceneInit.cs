/*
 * Builds the pool game scene at runtime. It finds scene objects by hierarchy path, adds gameplay
 * and UI MonoBehaviours to them, and fills their public fields with other scene objects and with
 * loaded sprites, prefabs, textures, fonts and physic materials. It also swaps sprites and fonts
 * on existing Image and Text components. Init stores the scene, runs init to do all of this, and
 * only then hands the same scene to a new GameSceneEventInit. Nine game modes combine online,
 * watch and video play with the base, SNK and nine variants. For eight of the components, init
 * adds a mode-specific subclass and then configures it through its base type. Arrays of the six
 * pockets appear in two different index orders, noted where each is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameMain;
using DG.Tweening;

/// <summary>
/// Keeps no state except the scene passed to Init. All work happens inside that one call: the
/// private init fills the scene, and event setup follows afterwards.
/// </summary>
public class GameSceneInit
{
	/// <summary>
	/// Assigned on the first line of Init and read by getObject for every path lookup. It must be
	/// set before init runs, and Init sets it first.
	/// </summary>
	Scene mScene;
	/// <summary>
	/// Entry point. The order matters: mScene is stored first, because every getObject call inside
	/// init reads it. Then init adds and wires all components. Last, GameSceneEventInit.Init
	/// receives the same scene, so it runs only after every component below has already been added
	/// and configured.
	/// </summary>
	public void Init(Scene scene)
	{
		mScene = scene; 
		init ();

        // A fresh GameSceneEventInit is created on each call and is not kept in a field. Its Init
        // call is the last step, after init has returned.
        GameSceneEventInit instance = new GameSceneEventInit();
        instance.Init(mScene);
    }

    /// <summary>
    /// Resolves a slash-separated hierarchy path, such as "TargetLine/Line_1/bg", inside mScene
    /// through GameUtils.getObject. Every wiring step below depends on these strings matching the
    /// scene hierarchy exactly, including spaces and suffixes like "BallUISpot (3)". Renaming or
    /// moving an object in the scene means changing its string here, often in several places.
    /// </summary>
    GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }

    /// <summary>
    /// Fetches an asset by its project path from the ResourceManager singleton and returns it as a
    /// UnityEngine.Object. Callers apply an explicit cast such as (GameObject) or (Sprite). An
    /// asset of another type makes that line throw InvalidCastException, while a null reference
    /// passes through the cast as null and only fails where it is later used.
    /// </summary>
    Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }

    /// <summary>
    /// Runs in one fixed sequence: aiming lines, pocket buttons, pots, camera, bet, chat,
    /// broadcast, game controller, poted-balls GUI, static UI art, message components, spin
    /// controls, tooltips, cue buttons, shot power, the "Ball" object, the "WhiteBall" object and,
    /// last, the ball spawner. Later steps reuse objects that earlier ones wired, such as
    /// "WhiteBall", "ShotPower/ShotBackground" and "UICanvas/YouWinMessage".
    /// </summary>
    void init()
    {
        // A scratch reference that is reassigned before each block; it holds whichever object the
        // current block is adding components to.
        GameObject obj;
        CircleLineRenderer circleLineRenderer;
        DrawLineController line1;
        DrawLineController line2;
        DrawLineController line3;
        CallPocketButtonController callPocket1;
        CallPocketButtonController callPocket2;
        CallPocketButtonController callPocket3;
        CallPocketButtonController callPocket4;
        CallPocketButtonController callPocket5;
        CallPocketButtonController callPocket6;
        PotsController potsController;
        CameraAdjustSize cameraAdjustSize;
        GameBetControllerScript gameBetControllerScript;
        GameChatControllerScript gameChatControllerScript;
        // This local and the others initialised to null are assigned only inside a chain of
        // if/else-if tests on GameMode. The null initialiser satisfies C# definite assignment. If
        // the mode matches none of the nine tested values, the variable stays null and the first
        // field assignment after the chain dereferences null. The mode must therefore be one of
        // those nine.
        GameBroadcastController gameBroadcastController = null;
        GameControllerScript gameControllerScript = null;
        PotedBallsGUIController potedBallsGUIController = null;
        ChangeBallsMessageText changeBallsMessageText;
        YouWinMessageChangeSprite youWinMessageChangeSprite;
        CueSpinBackgroundController cueSpinBackgroundController;
        SpinController spinController;
        SpinController2 spinController2;
        CueSpinShow cueSpinShow;
        CueOwnPop cueOwnPop;
        TrimFixController trimFixController;
        BallHandBgController ballHandBgController;
        ColorIndicatorArr colorIndicatorArr;
        ShotPowerScript shotPowerScript = null;
        DontGoThroughtThings dontGoThroughtThings;
        DragBallController dragBallController;
        FakeShadowController fakeShadowController = null;
        LockZPosition lockZPosition = null;
        CueController cueController = null;
        SpawnBallsScript spawnBallsScript = null;
        ShowCase showCase;
        ToolTipsInScene toolTipsInScene;


        // The target-line circle gets a CircleLineRenderer. Its shotPowerObject is the same
        // "ShotPower/ShotBackground" object that the game controller, shot power script and cue
        // controller also receive below.
        obj = getObject("TargetLine/Circle");
        // On an active object, Unity runs the new component's Awake, and OnEnable when enabled,
        // inside AddComponent. Those callbacks therefore run before any field on the following
        // lines is assigned. Start runs later, so only Start and the callbacks after it see the
        // wired values. The same holds for every AddComponent in this method.
        circleLineRenderer = obj.AddComponent<CircleLineRenderer>();
        circleLineRenderer.circleTextPower = getObject("TargetLine/Circle/circleTextPower");
        circleLineRenderer.shotPowerObject = getObject("ShotPower/ShotBackground");
        circleLineRenderer.enabled = true;
        // The three aiming lines share one setup: a bg child, an arrow under bg, full alpha 1.0,
        // and the component enabled. They differ only in needFadeOut, which is false for Line_1
        // and true for Line_2 and Line_3.
        obj = getObject("TargetLine/Line_1");
        line1 = obj.AddComponent<DrawLineController>();
        line1.bg = getObject("TargetLine/Line_1/bg");
        line1.arrow = getObject("TargetLine/Line_1/bg/arr");
        line1.needFadeOut = false;
        line1.alpha = 1.0f;
        line1.enabled = true;
        obj = getObject("TargetLine/Line_2");
        line2 = obj.AddComponent<DrawLineController>();
        line2.bg = getObject("TargetLine/Line_2/bg");
        line2.arrow = getObject("TargetLine/Line_2/bg/arr");
        line2.needFadeOut = true;
        line2.alpha = 1.0f;
        line2.enabled = true;
        obj = getObject("TargetLine/Line_3");
        line3 = obj.AddComponent<DrawLineController>();
        line3.bg = getObject("TargetLine/Line_3/bg");
        line3.arrow = getObject("TargetLine/Line_3/bg/arr");
        line3.needFadeOut = true;
        line3.alpha = 1.0f;
        line3.enabled = true;

        // Six CallPocketButtonController components, one per pocket's CallPocket child. potNumber
        // runs 1 to 6 in this order: UpRight, UpCenter, UpLeft, DownLeft, DownCenter, DownRight.
        // Each button also gets its sibling CalledPocket object, a guide transform from its own
        // "guide" child, and CanClick set to true.
        obj = getObject("Table/Pots/potUpRight/CallPocket");
        callPocket1 = obj.AddComponent<CallPocketButtonController>();
        callPocket1.calledPocket = getObject ("Table/Pots/potUpRight/CalledPocket");
        // The sprite names differ only by their trailing digit. Corner pockets (potNumber 1, 3, 4
        // and 6) take the "_2" sprites, and the two center pockets (2 and 5) take the "_3"
        // sprites, for both selfSurePocket and oppentSurePocket. The names are passed as they
        // stand, with the battle atlas.
        callPocket1.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_2", BallAtlasID.battle);
        callPocket1.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.battle);
        callPocket1.potNumber = 1;
        callPocket1.CanClick = true;
        callPocket1.guideTrn = getObject("Table/Pots/potUpRight/CallPocket/guide").GetComponent<Transform>();
        callPocket1.enabled = true;
        obj = getObject("Table/Pots/potUpCenter/CallPocket");
        callPocket2 = obj.AddComponent<CallPocketButtonController>();
        callPocket2.calledPocket = getObject ("Table/Pots/potUpCenter/CalledPocket");
        callPocket2.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_3", BallAtlasID.battle);
        callPocket2.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_3", BallAtlasID.battle);
        callPocket2.potNumber = 2;
        callPocket2.CanClick = true;
        callPocket2.guideTrn = getObject("Table/Pots/potUpCenter/CallPocket/guide").GetComponent<Transform>();
        callPocket2.enabled = true;
        obj = getObject("Table/Pots/potUpLeft/CallPocket");
        callPocket3 = obj.AddComponent<CallPocketButtonController>();
        callPocket3.calledPocket = getObject ("Table/Pots/potUpLeft/CalledPocket");
        callPocket3.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_2", BallAtlasID.battle);
        callPocket3.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.battle);
        callPocket3.potNumber = 3;
        callPocket3.CanClick = true;
        callPocket3.guideTrn = getObject("Table/Pots/potUpLeft/CallPocket/guide").GetComponent<Transform>();
        callPocket3.enabled = true;
        obj = getObject("Table/Pots/potDownLeft/CallPocket");
        callPocket4 = obj.AddComponent<CallPocketButtonController>();
        callPocket4.calledPocket = getObject ("Table/Pots/potDownLeft/CalledPocket");
        callPocket4.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_2", BallAtlasID.battle);
        callPocket4.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.battle);
        callPocket4.potNumber = 4;
        callPocket4.CanClick = true;
        callPocket4.guideTrn = getObject("Table/Pots/potDownLeft/CallPocket/guide").GetComponent<Transform>();
        callPocket4.enabled = true;
        obj = getObject("Table/Pots/potDownCenter/CallPocket");
        callPocket5 = obj.AddComponent<CallPocketButtonController>();
        callPocket5.calledPocket = getObject ("Table/Pots/potDownCenter/CalledPocket");
        callPocket5.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_3", BallAtlasID.battle);
        callPocket5.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_3", BallAtlasID.battle);
        callPocket5.potNumber = 5;
        callPocket5.CanClick = true;
        callPocket5.guideTrn = getObject("Table/Pots/potDownCenter/CallPocket/guide").GetComponent<Transform>();
        callPocket5.enabled = true;
        obj = getObject("Table/Pots/potDownRight/CallPocket");
        callPocket6 = obj.AddComponent<CallPocketButtonController>();
        callPocket6.calledPocket = getObject ("Table/Pots/potDownRight/CalledPocket");
        callPocket6.selfSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_2", BallAtlasID.battle);
        callPocket6.oppentSurePocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.battle);
        callPocket6.potNumber = 6;
        callPocket6.CanClick = true;
        callPocket6.guideTrn = getObject("Table/Pots/potDownRight/CallPocket/guide").GetComponent<Transform>();
        callPocket6.enabled = true;

        // PotsController receives a tip-effect prefab and the six pot objects. The array order
        // here is UpRight, DownRight, UpLeft, UpCenter, DownLeft, DownCenter, which is not the
        // potNumber order used by the buttons above. For example, pots[1] is potDownRight, whose
        // button has potNumber 6. The cue controller's pots, potsList and callPocketsButtons
        // arrays below repeat this same order.
        obj = getObject("Table/Pots");
        potsController = obj.AddComponent<PotsController>();
        // getAsset returns a UnityEngine.Object, so the (GameObject) cast is needed to fit the
        // prefab field. A prefab path that resolves to another asset type would throw here.
        potsController.potedTipsPrefabs = (GameObject)getAsset("Assets/UI/8Ball/Effect/prefab/fx_01_@tmp.prefab");
        potsController.pots = new GameObject[6];
        potsController.pots [0] = getObject ("Table/Pots/potUpRight");
        potsController.pots [1] = getObject ("Table/Pots/potDownRight");
        potsController.pots [2] = getObject ("Table/Pots/potUpLeft");
        potsController.pots [3] = getObject ("Table/Pots/potUpCenter");
        potsController.pots [4] = getObject ("Table/Pots/potDownLeft");
        potsController.pots [5] = getObject ("Table/Pots/potDownCenter");
        potsController.enabled = true;

        // The camera sizing component gets the scene's "WhiteBall" object, not a prefab asset,
        // despite the field name. fause3d is set to false.
        obj = getObject("MainCamera");
        cameraAdjustSize = obj.AddComponent<CameraAdjustSize>();
        cameraAdjustSize.whiteBallPrefab = getObject ("WhiteBall");
        cameraAdjustSize.fause3d = false;
        cameraAdjustSize.enabled = true;

        // The bet controller is wired to the prize text, the add-chip button and bet state text
        // under UpUIAnim/PrizeImage, and to the betPanel popup with its message, OK and cancel
        // texts, OK button and arrow image. upUiAnim is the parent strip that holds the prize
        // widgets.
        obj = getObject("GameBetControllerScript");
        gameBetControllerScript = obj.AddComponent<GameBetControllerScript>();
        gameBetControllerScript.chipTxt = getObject ("UICanvas/UpUIAnim/PrizeImage/PrizeText").GetComponent<Text>();
        gameBetControllerScript.betBtn = getObject ("UICanvas/UpUIAnim/PrizeImage/BtnAddChip").GetComponent<Button>();
        gameBetControllerScript.betStateText = getObject ("UICanvas/UpUIAnim/PrizeImage/betStateText").GetComponent<Text>();
        gameBetControllerScript.betPanel = getObject ("UICanvas/betPanel");
        gameBetControllerScript.msgTxt = getObject ("UICanvas/betPanel/Text").GetComponent<Text>();
        gameBetControllerScript.okTxt = getObject ("UICanvas/betPanel/BtnOk/Text").GetComponent<Text>();
        gameBetControllerScript.cancelTxt = getObject ("UICanvas/betPanel/Button/Text").GetComponent<Text>();
        gameBetControllerScript.okBtn = getObject ("UICanvas/betPanel/BtnOk").GetComponent<Button>();
        gameBetControllerScript.upUiAnim = getObject ("UICanvas/UpUIAnim");
        gameBetControllerScript.arr = getObject ("UICanvas/betPanel/ImageArray");
        gameBetControllerScript.enabled = true;

        // The chat controller receives paired widgets for both seats: emoji bubble, emoji image,
        // message bubble and message text for Player1 and Player2. The chat-disabled image comes
        // only from Player2, and so does everything from ChatDisableImg onward.
        obj = getObject("GameChatController");
        gameChatControllerScript = obj.AddComponent<GameChatControllerScript>();
        gameChatControllerScript.btnChat = getObject ("UICanvas/BtnChat");
        gameChatControllerScript.textChatTime = getObject ("UICanvas/BtnChat/TextChatTime").GetComponent<Text>();
        gameChatControllerScript.chatEmo1 = getObject ("UICanvas/UIRect/Player1/Chat1/Emo1").GetComponent<Image>();
        gameChatControllerScript.chatEmo2 = getObject ("UICanvas/UIRect/Player2/Chat2/Emo2").GetComponent<Image>();
        gameChatControllerScript.emoImg1 = getObject ("UICanvas/UIRect/Player1/Chat1/Emo1/EmoImg1").GetComponent<Image>();
        gameChatControllerScript.emoImg2 = getObject ("UICanvas/UIRect/Player2/Chat2/Emo2/EmoImg2").GetComponent<Image>();
        gameChatControllerScript.chatMsg1 = getObject ("UICanvas/UIRect/Player1/Chat1/MsgArr1").GetComponent<Image>();
        gameChatControllerScript.chatMsg2 = getObject ("UICanvas/UIRect/Player2/Chat2/MsgArr2").GetComponent<Image>();
        gameChatControllerScript.chatText1 = getObject ("UICanvas/UIRect/Player1/Chat1/MsgArr1/Msg1/Text").GetComponent<Text>();
        gameChatControllerScript.chatText2 = getObject ("UICanvas/UIRect/Player2/Chat2/MsgArr2/Msg2/Text").GetComponent<Text>();
        gameChatControllerScript.chatDisableImg = getObject ("UICanvas/UIRect/Player2/ChatDisableImg").GetComponent<Image>();
        // chatMaxTime is 5 and chatMsgMaxTime is 3. Both are plain integers, and this method sets
        // no unit for them.
        gameChatControllerScript.chatMaxTime = 5;
        gameChatControllerScript.chatMsgMaxTime = 3;
        // Both VipEmo rect transforms come from Player2's Image1 and Image2. The same
        // Player2/Image1 object is also given to the game controller as playerBg2, and both images
        // get the ui_djbf_area_2 sprite further down.
        gameChatControllerScript.VipEmo1 = getObject ("UICanvas/UIRect/Player2/Image1").GetComponent<RectTransform>();
        gameChatControllerScript.VipEmo2 = getObject ("UICanvas/UIRect/Player2/Image2").GetComponent<RectTransform>();
        gameChatControllerScript.enabled = true;

		// The first of eight mode dispatch chains. Each branch adds the GameBroadcastController
		// subclass for the current mode to "GameController", and the result is stored in the
		// base-typed local. Every subclass must derive from GameBroadcastController for this
		// assignment to compile. The fields set after the chain are base-class fields, so they
		// apply whichever subclass was chosen.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastController>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerNine>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerWatch>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerWatchSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerWatchNine>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerVideo>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerVideoSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
		{
			gameBroadcastController = getObject("GameController").AddComponent<GameBroadcastControllerVideoNine>();
		}

        // Table effect tips are parented under UICanvas. The broadcast controller then gets one
        // prefab per tip kind: up and down, one and two, perfect, consecutive-shot counts 2
        // through 7, combo, SNK link score and bonus link combo. Every path is cast to GameObject,
        // so each must name a prefab.
        gameBroadcastController.tableEffectTipsParent = getObject ("UICanvas");
        gameBroadcastController.tableEffectTips = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_@tmp.prefab");
        gameBroadcastController.potedTips_up_Prefabs = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_up_@tmp.prefab");
        // The asset name ends in "dowm" rather than "down". The string must match the project path
        // exactly as spelled, or the lookup fails.
        gameBroadcastController.potedTips_down_Prefabs = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_dowm_@tmp.prefab");
        gameBroadcastController.potedTips_one_Prefabs = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_one_@tmp.prefab");
        gameBroadcastController.potedTips_two_Prefabs = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_two_@tmp.prefab");
        gameBroadcastController.potedTips_perfect_Prefabs = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_Perfect_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot2 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_2_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot3 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_3_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot4 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_4_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot5 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_5_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot6 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_6_@tmp.prefab");
        gameBroadcastController.potedTips_continueshot7 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_7_@tmp.prefab");
        gameBroadcastController.potedTips_continueshotCom = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_combo_@tmp.prefab");
        gameBroadcastController.potedTips_snk_linkScore = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_linkscore_@tmp.prefab");
        gameBroadcastController.potedTips_bonus_linkCombo = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/TableEffectTips_bonus_@tmp.prefab");
        // Starts the controller with no effect playing and with handleQue set to true. The two
        // MessageBubble texts are wired here, and their bubble sprite is assigned further down.
        gameBroadcastController.FXIsPlaying = false;
        gameBroadcastController.messageBubbleText = getObject ("UICanvas/MessageBubble/BubbleText").GetComponent<Text>();
        gameBroadcastController.messageBubbleText1 = getObject ("UICanvas/MessageBubble/BubbleText1").GetComponent<Text>();
        gameBroadcastController.handleQue = true;
        gameBroadcastController.enabled = true;

		// The second dispatch chain adds the GameControllerScript subclass for the mode, on the
		// same "GameController" object that already carries the broadcast controller. That object
		// ends up holding one of each.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			gameControllerScript = getObject("GameController").AddComponent<GameControllerScript>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            gameControllerScript = getObject("GameController").AddComponent<GameControllerScriptVideoNine>();
        }
        gameControllerScript.menuObject = getObject ("UICanvas/UIRect/UIMenu");
        // tableDefault is the scene object literally named "300002". The string is looked up as it
        // stands.
        gameControllerScript.tableDefault = getObject ("300002");
        // playerTime is set to 10. cueController here is the "WhiteBall" GameObject, which gets
        // its CueController component only much later in this method. Any code that reads the
        // component through this field must run after init has finished.
        gameControllerScript.playerTime = 10;
        gameControllerScript.cueController = getObject ("WhiteBall");
        gameControllerScript.shotPowerObject = getObject ("ShotPower/ShotBackground");
        // Two sprites for the experience bar, named expBarBule and expBarRed, and two menu arrow
        // sprites, all from the battle atlas. ui_djn_djssj is also loaded below as a loose png for
        // the clock images.
        gameControllerScript.expBarBule = ResourceManager.Instance.getSpriteFromAtlas("ui_djn_djssj", BallAtlasID.battle);
        gameControllerScript.expBarRed = ResourceManager.Instance.getSpriteFromAtlas("ui_djn_djssj_1", BallAtlasID.battle);
        gameControllerScript.menu_down = ResourceManager.Instance.getSpriteFromAtlas("ui_btn_xl_s", BallAtlasID.battle);
        gameControllerScript.menu_left = ResourceManager.Instance.getSpriteFromAtlas("ui_btn_xl_n", BallAtlasID.battle);
        gameControllerScript.canClick = true;
        // playerBg1, the Let and GiveUp buttons, and later several cue controller fields are set
        // to null on purpose, so they hold no reference after init. Only playerBg2 among the
        // player backgrounds is wired.
        gameControllerScript.playerBg1 = null;
        gameControllerScript.playerBg2 = getObject ("UICanvas/UIRect/Player2/Image1");
        gameControllerScript.LetBtnSelf = null;
        gameControllerScript.LetBtnOpponent = null;
        gameControllerScript.GiveUpBtnSelf = null;
        gameControllerScript.GiveUpBtnOpponent = null;
        // subCamera is the Camera child of MainCameraAnimation, and MainCamera is the same object
        // that got CameraAdjustSize earlier.
        gameControllerScript.subCamera = getObject ("MainCameraAnimation/Camera");
        gameControllerScript.MainCamera = getObject ("MainCamera");
        gameControllerScript.enabled = true;

        // All fifteen poted-ball spot images, "BallUISpot" and "BallUISpot (1)" to "(14)", get the
        // same ballUISpot.png sprite. getAsset runs once per line. The same fifteen objects are
        // placed into spotArrs below.
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (3)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (4)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (5)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (6)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (7)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (8)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (9)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (10)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (11)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (12)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (13)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/PotedBallsGUI/BallUISpot (14)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");

        // The third chain picks the PotedBallsGUIController subclass for the current mode and adds
        // it to the PotedBallsGUI object that holds the spots.
        obj = getObject ("UICanvas/PotedBallsGUI");
		
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			potedBallsGUIController = obj.AddComponent<PotedBallsGUIController>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            potedBallsGUIController = obj.AddComponent<PotedBallsGUIControllerVideoNine>();
        }

        // The ball row prefab is loaded first. sprite is then sized to 15, one slot per numbered
        // ball sprite.
        potedBallsGUIController.prefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/ballsUIPrefab_@tmp.prefab");
        potedBallsGUIController.sprite = new Sprite[15];
        // curPb1 is only a shorter name for the same component reference. Writes through it change
        // potedBallsGUIController itself.
        var curPb1 = potedBallsGUIController;
        // Index i holds the sprite whose name ends in i + 1. For example, sprite[7] is
        // ui_xiaoqiu_8 and sprite[14] is ui_xiaoqiu_15. All fifteen come from the battleTable
        // atlas.
        curPb1.sprite[0] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_1", BallAtlasID.battleTable);
        curPb1.sprite[1] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_2", BallAtlasID.battleTable);
        curPb1.sprite[2] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_3", BallAtlasID.battleTable);
        curPb1.sprite[3] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_4", BallAtlasID.battleTable);
        curPb1.sprite[4] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_5", BallAtlasID.battleTable);
        curPb1.sprite[5] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_6", BallAtlasID.battleTable);
        curPb1.sprite[6] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_7", BallAtlasID.battleTable);
        curPb1.sprite[7] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_8", BallAtlasID.battleTable);
        curPb1.sprite[8] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_9", BallAtlasID.battleTable);
        curPb1.sprite[9] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_10", BallAtlasID.battleTable);
        curPb1.sprite[10] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_11", BallAtlasID.battleTable);
        curPb1.sprite[11] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_12", BallAtlasID.battleTable);
        curPb1.sprite[12] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_13", BallAtlasID.battleTable);
        curPb1.sprite[13] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_14", BallAtlasID.battleTable);
        curPb1.sprite[14] = ResourceManager.Instance.getSpriteFromAtlas("ui_xiaoqiu_15", BallAtlasID.battleTable);
        // The ball type message object also gets a ChangeBallsMessageText component further down.
        curPb1.ballsTypeMessage = getObject ("UICanvas/ImageBallTypeMessage");
        curPb1.spotPrefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/BallUISpot_@tmp.prefab");
        // spotArrs[0] is the unsuffixed "BallUISpot", and spotArrs[k] for k from 1 to 14 is
        // "BallUISpot (k)". The array index therefore matches the suffix number, and the array
        // holds 15 entries.
        curPb1.spotArrs = new GameObject[15];
        curPb1.spotArrs [0] = getObject ("UICanvas/PotedBallsGUI/BallUISpot");
        curPb1.spotArrs [1] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (1)");
        curPb1.spotArrs [2] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (2)");
        curPb1.spotArrs [3] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (3)");
        curPb1.spotArrs [4] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (4)");
        curPb1.spotArrs [5] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (5)");
        curPb1.spotArrs [6] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (6)");
        curPb1.spotArrs [7] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (7)");
        curPb1.spotArrs [8] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (8)");
        curPb1.spotArrs [9] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (9)");
        curPb1.spotArrs [10] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (10)");
        curPb1.spotArrs [11] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (11)");
        curPb1.spotArrs [12] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (12)");
        curPb1.spotArrs [13] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (13)");
        curPb1.spotArrs [14] = getObject ("UICanvas/PotedBallsGUI/BallUISpot (14)");
        // Starts with three empty removed-ball lists: solids, stripes and all, with nothing poted
        // yet. potedBallsVisible starts as false.
        curPb1.removedBallsSolid = new List<int>();
        curPb1.removedBallsStriped = new List<int>();
        curPb1.removedBalls = new List<int>();
        curPb1.potedBallsVisible = false;
        // snkSprite has 9 slots. Slot 0 is the ballUISpot sprite from the battleTable atlas, and
        // slots 1 to 8 hold ui_snk_1 to ui_snk_8, so slot n for n ≥ 1 holds ui_snk_n.
        curPb1.snkSprite = new Sprite[9];
        curPb1.snkSprite [0] = ResourceManager.Instance.getSpriteFromAtlas("ballUISpot", BallAtlasID.battleTable);
        curPb1.snkSprite [1] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_1", BallAtlasID.battleTable);
        curPb1.snkSprite [2] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_2", BallAtlasID.battleTable);
        curPb1.snkSprite [3] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_3", BallAtlasID.battleTable);
        curPb1.snkSprite [4] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_4", BallAtlasID.battleTable);
        curPb1.snkSprite [5] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_5", BallAtlasID.battleTable);
        curPb1.snkSprite [6] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_6", BallAtlasID.battleTable);
        curPb1.snkSprite [7] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_7", BallAtlasID.battleTable);
        curPb1.snkSprite [8] = ResourceManager.Instance.getSpriteFromAtlas("ui_snk_8", BallAtlasID.battleTable);

        curPb1.enabled = true;

        // From here to the next AddComponent, existing widgets under UpUIAnim only get fonts and
        // sprites. Each named object must carry a Text or Image component, as its line expects, or
        // that line fails on the component lookup. Reused assets such as AGENCYB.TTF are fetched
        // again on each line.
        getObject ("UICanvas/UpUIAnim/tool_btn/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UpUIAnim/tool_btn/add_img").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_topmenu_add_1.png");
        getObject ("UICanvas/UpUIAnim/tool_btn").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_gsjj_djd_1.png");
        getObject ("UICanvas/UpUIAnim/BtnResetOne/Selected").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_zyq_s.png");
        getObject ("UICanvas/UpUIAnim/BtnResetOne").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/resetOneBall.png");
        getObject ("UICanvas/UpUIAnim/BtnReset").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/resetBalls.png");
        getObject ("UICanvas/UpUIAnim/PrizeImage/PrizeText").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UpUIAnim/PrizeImage").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dt_yzjgd.png");
        getObject ("UICanvas/UpUIAnim/Score1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djbf_area_1.png");
        getObject ("UICanvas/UpUIAnim/Score2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djbf_area_1.png");
        getObject ("UICanvas/UpUIAnim/VsImage").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tb_xiao_vs2.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/bg_dj_bifen_lan.png");
        // The four LuckyShot reward entries repeat one pattern: the entry image takes ui_xyyj_jlhx
        // and its "image (2)" child takes the ui_icon_jiantou arrow.
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xuyj_jlsm.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (1)/image (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_icon_jiantou.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xyyj_jlhx.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (2)/image (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_icon_jiantou.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xyyj_jlhx.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (3)/image (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_icon_jiantou.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (3)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xyyj_jlhx.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (4)/image (2)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_icon_jiantou.png");
        getObject ("UICanvas/UpUIAnim/LuckyShot/Rewards/image (4)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xyyj_jlhx.png");
        getObject ("UICanvas/UpUIAnim/teachBg_img").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/bg_dj_bifen_lan.png");
        getObject ("UICanvas/UpUIAnim/infiniteImg/score_txt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UpUIAnim/infiniteImg/scoreAni_txt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UpUIAnim/infiniteImg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djbf_area_1.png");
        // The preview cue label uses the FZZZHUNHJW font, while most numeric texts in this block
        // use AGENCYB.
        getObject ("UICanvas/UpUIAnim/PreviewCueImg/TextPreviewCue").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        getObject ("UICanvas/UpUIAnim/PreviewCueImg/CueSelectItem/BtnSelect").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dt_yzjgd.png");
        getObject ("UICanvas/UpUIAnim/PreviewCueImg/CueSelectItem/Selected").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dt_yzjgd_1.png");
        getObject ("UICanvas/PotedBallsGUIBeforeHaveTypes").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jdtips.png");
        // Both SnkMessageBubble texts use simhei, and both bubble backgrounds, SNK and normal,
        // share the ui_djn_jdtips sprite with the PotedBallsGUIBeforeHaveTypes tip.
        getObject ("UICanvas/SnkMessageBubble/BubbleText").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/SnkMessageBubble/BubbleText1").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/SnkMessageBubble").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jdtips.png");
        getObject ("UICanvas/MessageBubble").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jdtips.png");

        // The ball type banner gets ChangeBallsMessageText with the atlas sprite
        // ballsTypeMessage_1 as other and two effect prefabs. The Image's own starting sprite is
        // set just after to ballsTypeMessage_0.png. The _0 and _1 sprites form a pair.
        obj = getObject("UICanvas/ImageBallTypeMessage");
        changeBallsMessageText = obj.AddComponent<ChangeBallsMessageText>();
        changeBallsMessageText.other = ResourceManager.Instance.getSpriteFromAtlas("ballsTypeMessage_1", BallAtlasID.battle);
        changeBallsMessageText.effect1 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/ImageBallTypeMessage_ef1_@tmp.prefab");
        changeBallsMessageText.effect2 = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/ImageBallTypeMessage_ef2_@tmp.prefab");
        changeBallsMessageText.enabled = true;

        getObject ("UICanvas/ImageBallTypeMessage").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballsTypeMessage_0.png");

        // The win banner follows the same pattern: other is you_win_message_1 from the atlas, and
        // the Image starts with you_win_message_0.png. role is null and lightInstance is the scene
        // "Light". Separate win and lose effect prefabs are given to it.
        obj = getObject("UICanvas/YouWinMessage");
        youWinMessageChangeSprite = obj.AddComponent<YouWinMessageChangeSprite>();
        youWinMessageChangeSprite.other = ResourceManager.Instance.getSpriteFromAtlas("you_win_message_1", BallAtlasID.battle);
        youWinMessageChangeSprite.role = null;
        // "UICanvas/YouWinMessage" is also handed to both LockZPosition components and to the cue
        // controller as youWonMessage.
        youWinMessageChangeSprite.lightInstance = getObject ("Light");
        youWinMessageChangeSprite.effectWinPrefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/YouWinMessage_ef_@tmp.prefab");
        youWinMessageChangeSprite.effectLosePrefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/YouLoseMessage_ef_@tmp.prefab");
        youWinMessageChangeSprite.enabled = true;

        getObject ("UICanvas/YouWinMessage").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/you_win_message_0.png");

        // One object, CueSpin/BackgroundAlpha, receives three components:
        // CueSpinBackgroundController, SpinController and SpinController2. Each is enabled as soon
        // as it is added.
        obj = getObject("UICanvas/CueSpin/BackgroundAlpha");
        cueSpinBackgroundController = obj.AddComponent<CueSpinBackgroundController>();
        cueSpinBackgroundController.enabled = true;
        spinController = obj.AddComponent<SpinController>();
        // circle1 is the circle on the large CueSpin_1 spin ball, and circle2 is the circle on the
        // small BtnCueSpin button. blackRect points back to BackgroundAlpha, the same object this
        // component sits on.
        spinController.circle1 = getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg/cueSpinBallBig/cueSpinCircle");
        spinController.circle2 = getObject ("BtnCueSpin/cueSpinCircle");
        spinController.bigCueSpin = getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg");
        spinController.blackRect = getObject ("UICanvas/CueSpin/BackgroundAlpha");
        spinController.enabled = true;
        spinController2 = obj.AddComponent<SpinController2>();
        // Same large and small pairing for the hit angle: lineBig belongs to the CueSpin_2 panel
        // and lineSmall to BtnCueSpin. txtAngle and the scene WhiteBall are also wired.
        spinController2.big = getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2");
        spinController2.lineBig = getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2/cueSpinBallBig2/hitAngle2");
        spinController2.lineSmall = getObject ("BtnCueSpin/hitAngle");
        spinController2.txtAngle = getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2/textAngle");
        spinController2.whiteBall = getObject ("WhiteBall");
        spinController2.enabled = true;

        // Art for both spin panels, CueSpin_1 and CueSpin_2. The two panel backgrounds share
        // ui_djntjd_base, and textAngle uses the simhei font.
        getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg/cueSpinBallBig/cueSpinCircle").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tzxz_2.png");
        getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg/cueSpinBallBig").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tzxz_1.png");
        getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djntjd_base.png");
        getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2/cueSpinBallBig2/hitAngle2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tgjd_qg.png");
        getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2/cueSpinBallBig2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tgjd.png");
        getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2/textAngle").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/CueSpin/CueSpin_2/cueSpinBallBg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djntjd_base.png");
        getObject ("UICanvas/BtnChat").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/message_button.png");
        // The bet panel background and arrow reuse ui_lt_dk and ui_lt_dksj, the same pair used for
        // the chat bubbles below. The OK and cancel labels use FZZZHUNHJW.
        getObject ("UICanvas/betPanel/ImageBetPanel").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/betPanel/ImageArray").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/betPanel/BtnOk/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        getObject ("UICanvas/betPanel/Button/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        getObject ("UICanvas/LuckyTip/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_loading_qiu_1.png");
        getObject ("UICanvas/LuckyTip/BtnBuy").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_yellow_n.png");
        getObject ("UICanvas/LuckyTip").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_fg_tips.png");
        // The tooltip texts get their fonts before ToolTipsInScene is added and wired to them.
        getObject ("UICanvas/ToolDesTip/des_parent/toolName_txt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/ToolDesTip/des_parent/toolDes_txt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/ToolDesTip/des_parent").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_tips_base.png");
        // ToolTipsInScene goes on the ToolDesTip root. It is given the bg_img button as CloseTips
        // and the des_parent rect with its name, description, frame and icon widgets.
        toolTipsInScene = getObject("UICanvas/ToolDesTip").AddComponent<ToolTipsInScene>();
        toolTipsInScene.CloseTips = getObject ("UICanvas/ToolDesTip/bg_img").GetComponent<Button>();
        toolTipsInScene.TipsParent = getObject ("UICanvas/ToolDesTip/des_parent").GetComponent<RectTransform>();
        toolTipsInScene.ToolName = getObject ("UICanvas/ToolDesTip/des_parent/toolName_txt").GetComponent<Text>();
        toolTipsInScene.ToolDes = getObject ("UICanvas/ToolDesTip/des_parent/toolDes_txt").GetComponent<Text>();
        toolTipsInScene.ToolBgFrame = getObject ("UICanvas/ToolDesTip/des_parent/toolImgbg_img").GetComponent<Image>();
        toolTipsInScene.ToolIcon = getObject ("UICanvas/ToolDesTip/des_parent/toolImgbg_img/toolImg_img").GetComponent<Image>();
        toolTipsInScene.enabled = true;
        // Player1 seat art: clock dial and two clock light sprites, clock font, chat bubbles,
        // table and follow messages, SNK score and nine-ball spots, and the coin counter.
        getObject ("UICanvas/UIRect/Player1/bg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dt_yzjgd_2.png");
        getObject ("UICanvas/UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_djssj.png");
        getObject ("UICanvas/UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dj_djsd_2.png");
        getObject ("UICanvas/UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dj_djsd_3.png");
        getObject ("UICanvas/UIRect/Player1/AvatarClock1/ImageClockBg1/TextClock1").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/Player1/AvatarClock1/ImageClockBg1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_djsd.png");
        // Each bubble pairs a body and an arrow from ui_lt_dk and ui_lt_dksj. Which one a node
        // gets depends on the node: MsgArr1 under Chat1 gets ui_lt_dksj, but MsgArr1 inside
        // TableMsg1 gets ui_lt_dk. Keep the pairing line by line.
        getObject ("UICanvas/UIRect/Player1/Chat1/MsgArr1/Msg1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/MsgArr1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/Emo1/EmoArr1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/Emo1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/TableMsg1/MsgArr1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/TableMsg1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/Follow1Msg1/MsgArr1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player1/Chat1/Follow1Msg1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player1/snk1/BallUISpot").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/UIRect/Player1/snk1/image/snk1Score").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/Player1/snk1/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_snk_xbf.png");
        getObject ("UICanvas/UIRect/Player1/nine1/BallUISpot").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/UIRect/Player1/NewGoalBallShowList").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jdtips.png");
        getObject ("UICanvas/UIRect/Player1/Coin1/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_currency_coin.png");
        getObject ("UICanvas/UIRect/Player1/Coin1/CoinNum1").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/Player1/Coin1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jbd.png");
        // Player2 seat art mirrors Player1. It also covers the disable-message button, the
        // ConnLost icon, which the cue controller later receives as connLostIcon, the extra
        // FollowMsg2 bubble and ChatDisableImg.
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/BtnDisMsg/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_fy_wz.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/BtnDisMsg/DisMsg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_jy.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/BtnDisMsg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_fy_wz.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClock2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_djssj.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dj_djsd_2.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dj_djsd_3.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ImageClockBg2/TextClock2").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ImageClockBg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_djsd.png");
        getObject ("UICanvas/UIRect/Player2/AvatarClock2/ConnLost").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/connection_lost.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/MsgArr2/Msg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/MsgArr2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        // The Player2 emoji arrow object is named "EmoArr1 (1)". The path string uses that name as
        // it stands.
        getObject ("UICanvas/UIRect/Player2/Chat2/Emo2/EmoArr1 (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/Emo2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/TableMsg2/MsgArr2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/TableMsg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/Follow1Msg2/MsgArr2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/Follow1Msg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/FollowMsg2/MsgArr2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/Player2/Chat2/FollowMsg2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dksj.png");
        getObject ("UICanvas/UIRect/Player2/ChatDisableImg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/bg_dj_lt_pbw.png");
        getObject ("UICanvas/UIRect/Player2/Image2").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djbf_area_2.png");
        getObject ("UICanvas/UIRect/Player2/Image1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djbf_area_2.png");
        getObject ("UICanvas/UIRect/Player2/snk2/BallUISpot").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        getObject ("UICanvas/UIRect/Player2/snk2/image/snk2Score").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/Player2/snk2/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_snk_xbf.png");
        getObject ("UICanvas/UIRect/Player2/nine2/BallUISpot").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ballUISpot.png");
        // Room display, menu button, tool button, PVE goal panel, red envelope widgets and coin
        // bank. pveRed and RedEnvelopes1/red load a sprite from the Hall atlas folder rather than
        // the 8Ball one.
        getObject ("UICanvas/UIRect/RoomShow/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/charge_coin2.png");
        getObject ("UICanvas/UIRect/RoomShow/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/RoomShow").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_dt_yzjgd.png");
        getObject ("UICanvas/UIRect/BtnMenu").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_xl_s.png");
        getObject ("UICanvas/UIRect/tool_btn/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject ("UICanvas/UIRect/tool_btn/add_img").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_topmenu_add_1.png");
        getObject ("UICanvas/UIRect/tool_btn").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_gsjj_djd_1.png");
        getObject ("UICanvas/UIRect/pveparent/pveRed").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/Hall/atlas/verticalLobby/ui_zjm_icon_hb.png");
        getObject ("UICanvas/UIRect/pveparent/PveGoalBallShowList").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jdtips.png");
        getObject ("UICanvas/UIRect/pveparent/pveFrame/image/bg/PveTips").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/UIRect/pveparent/pveFrame/image/bg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xsyd_djnyd_1.png");
        getObject ("UICanvas/UIRect/pveparent/pveFrame/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xsyd_djnyd_2.png");
        getObject ("UICanvas/UIRect/pveparent/pveFrame").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_xsyd_xzk.png");
        getObject ("UICanvas/UIRect/redparent/BtnRedEnvelopes/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_jbd.png");
        getObject ("UICanvas/UIRect/redparent/BtnRedEnvelopes/image (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hb.png");
        getObject ("UICanvas/UIRect/redparent/BtnRedEnvelopes/Text").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/UIRect/redparent/BtnRedEnvelopes").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hb.png");
        // UIMenu, already given to the game controller as menuObject, gets its background, button
        // sprites and three separator lines.
        getObject ("UICanvas/UIRect/UIMenu/UIMenuBg").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/SettingButton").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_setting_n.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/imageLine1/imageLine1 (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_bbtc_fgx.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/RuleButton").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_rules_n.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/imageLine2/imageLine1 (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_bbtc_fgx.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/PveRestartButton").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_replay_n.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/imageLine3/imageLine1 (1)").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_bbtc_fgx.png");
        getObject ("UICanvas/UIRect/UIMenu/GameObject/LeaveButton").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_btn_quit_n.png");
        getObject ("UICanvas/UIRect/UIMenu").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_lt_dk.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesBar/Sliding Area/Handle").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hbjdt.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesBar").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hbjdtd.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesBtn").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_zjm_tx.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesTxt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/UIRect/RedEnvelopes1/image").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hb1.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/red").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/Hall/atlas/verticalLobby/ui_zjm_icon_hb.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1/AddTxt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        // The asset file name contains a space, "ui_image_redpoint 1.png", and the path must keep
        // it.
        getObject ("UICanvas/UIRect/RedEnvelopes1/RedEnvelopesRed").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_image_redpoint 1.png");
        getObject ("UICanvas/UIRect/RedEnvelopes1").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_djn_hb1.png");
        getObject ("UICanvas/UIRect/BtnCoinBank/AddTxt").GetComponent<Text>().font = (Font)getAsset ("Assets/UI/Common/fonts/simhei.ttf");
        getObject ("UICanvas/UIRect/BtnCoinBank").GetComponent<Image>().sprite = (Sprite)getAsset ("Assets/UI/8Ball/atlas/extra/ui_zjm_hbcqg.png");

        // The small spin button gets CueSpinShow, whose blackRect is the same BackgroundAlpha
        // overlay that carries the spin controllers.
        obj = getObject("BtnCueSpin");
        cueSpinShow = obj.AddComponent<CueSpinShow>();
        cueSpinShow.blackRect = getObject ("UICanvas/CueSpin/BackgroundAlpha");
        cueSpinShow.enabled = true;

        obj = getObject("BtnChangeCue");
        cueOwnPop = obj.AddComponent<CueOwnPop>();
        cueOwnPop.enabled = true;
        // TrimFixController sits on the trim background and gets two angle objects under
        // TrimFixMask in trimArr.
        obj = getObject("TrimFixGui/TrimFixbg");
        trimFixController = obj.AddComponent<TrimFixController>();
        // 1 << 12 is 4096, so the mask contains layer 12 only. The cue controller's layerMask
        // below leaves layer 12 out.
        trimFixController.layerMask.value = 1 << 12;
        trimFixController.trimArr = new GameObject[2];
        trimFixController.trimArr [0] = getObject ("TrimFixGui/TrimFixMask/TrimFixAngle");
        trimFixController.trimArr [1] = getObject ("TrimFixGui/TrimFixMask/TrimFixAngle (1)");
        trimFixController.enabled = true;
        obj = getObject("ballHandBg");
        ballHandBgController = obj.AddComponent<BallHandBgController>();
        ballHandBgController.enabled = true;
        // The colour indicator arrow sprite is built by hand instead of loaded as a Sprite. The
        // texture is cut at rect (0, 0, 52, 45), pivoted at its center (0.5, 0.5), set to 100
        // pixels per unit with no extrusion, given a tight mesh and a zero border. The rect must
        // lie within the texture's size.
        obj = getObject("ShotPower/ShotBackground/ColorIndicator/ColorIndicatorArr");
        colorIndicatorArr = obj.AddComponent<ColorIndicatorArr>();
        colorIndicatorArr.spriteArr = Sprite.Create((Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Tex/shot_controller_jiantou.png"), new Rect(0, 0, 52, 45), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        // A sprite made with Sprite.Create has no asset name, so one is assigned here. The cue
        // controller's two limit sprites below follow the same pattern.
        colorIndicatorArr.spriteArr.name = "shot_controller_jiantou";
        colorIndicatorArr.enabled = true;
        obj = getObject("ShotPower/ShotBackground");
        
        
		// Fourth chain: the ShotPowerScript subclass for the mode goes on ShotBackground, the
		// object already referenced as shotPowerObject by several components.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			shotPowerScript = obj.AddComponent<ShotPowerScript>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			shotPowerScript = obj.AddComponent<ShotPowerScriptSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			shotPowerScript = obj.AddComponent<ShotPowerScriptNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            shotPowerScript = obj.AddComponent<ShotPowerScriptVideoNine>();
        }
        // Links the power bar to its parts: colour indicator and mask, end position, the cue power
        // indicator and its move-to target, the scene "Cue" and its PositionDetector, the power
        // text, TrimFixGui and the ShotPower root.
        shotPowerScript.shotColorIndicator = getObject ("ShotPower/ShotBackground/ColorIndicator");
        shotPowerScript.posEnd = getObject ("ShotPower/ShotBackground/EndPosition");
        // The script starts idle: mouseDown and isInMove are false, anim is null, and
        // isLeaveControl is true.
        shotPowerScript.mouseDown = false;
        shotPowerScript.moveTo = getObject ("ShotPower/ShotBackground/CuePowerIndicatorMask/CuePowerIndicator/CuePowerMoveTo");
        shotPowerScript.cue = getObject ("ShotPower/ShotBackground/CuePowerIndicatorMask/CuePowerIndicator");
        shotPowerScript.cueMain = getObject ("Cue");
        shotPowerScript.cueMainMoveTo = getObject ("Cue/PositionDetector");
        shotPowerScript.textPower = getObject ("ShotPower/ShotBackground/textPower");
        shotPowerScript.trimFixGui = getObject ("TrimFixGui");
        shotPowerScript.colorIndicatorMask = getObject ("ShotPower/ShotBackground/ColorIndicator/ColorIndicatorMask");
        shotPowerScript.mainObject = getObject ("ShotPower");
        shotPowerScript.anim = null;
        shotPowerScript.isInMove = false;
        shotPowerScript.colorIndicatorArr = getObject ("ShotPower/ShotBackground/ColorIndicator/ColorIndicatorArr");
        shotPowerScript.isLeaveControl = true;
        shotPowerScript.enabled = true;
        // The scene "Ball" object gets a full physics and visual set: DontGoThroughtThings,
        // DragBallController, a mode-specific FakeShadowController and a mode-specific
        // LockZPosition. The same set is added again to "WhiteBall" below.
        obj = getObject("Ball");
        dontGoThroughtThings = obj.AddComponent<DontGoThroughtThings>();
        dontGoThroughtThings.sendTriggerMessage = false;
        // A mask value of -1 has every bit set, so every layer is included. skinWidth is 0.1.
        dontGoThroughtThings.layerMask.value = -1;
        dontGoThroughtThings.skinWidth = 0.1f;
        // This component and DragBallController are left disabled. Unity will not call their
        // Update, and will not call Start until other code enables them. Awake has already run
        // inside AddComponent.
        dontGoThroughtThings.enabled = false;
        dragBallController = obj.AddComponent<DragBallController>();
        dragBallController.enabled = false;
        
		// Fifth chain: the shadow component for the mode. Its fields, the shadow prefab and the
		// light-cycle prefab, are base-class fields set after the chain.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			fakeShadowController = obj.AddComponent<FakeShadowController>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			fakeShadowController = obj.AddComponent<FakeShadowControllerSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			fakeShadowController = obj.AddComponent<FakeShadowControllerNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideoNine>();
        }
        fakeShadowController.prefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/FakeShadow_@tmp.prefab");
        fakeShadowController.lightCycle = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/LightCycle_@tmp.prefab");
        fakeShadowController.enabled = true;
        
		// Sixth chain: the LockZPosition subclass for the mode, added to the same "Ball" object.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			lockZPosition = obj.AddComponent<LockZPosition>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			lockZPosition = obj.AddComponent<LockZPositionSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			lockZPosition = obj.AddComponent<LockZPositionNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideoNine>();
        }
        // Starting state: ballId 0, not poted, potedNum -1 (no pocket yet), and every hit counter
        // at 0. firstTouchType starts at E_TOUCH_TYPE_NULL.
        lockZPosition.ballId = 0;
        lockZPosition.poted = false;
        lockZPosition.potedNum = -1;
        // minVelocity is 0.05 and minAngularVelocity is 0.25. material is the poted ball physic
        // material, and origenMaterial is the normal one.
        lockZPosition.minVelocity = 0.05f;
        lockZPosition.minAngularVelocity = 0.25f;
        lockZPosition.material = (PhysicMaterial)getAsset ("Assets/UI/8Ball/Materials/BallPotedMaterial.physicMaterial");
        lockZPosition.origenMaterial = (PhysicMaterial)getAsset ("Assets/UI/8Ball/Materials/BallMaterial.physicMaterial");
        lockZPosition.youWonMessage = getObject ("UICanvas/YouWinMessage");
        lockZPosition.hitAdgeCount = 0;
        lockZPosition.hitOtherBallCount = 0;
        lockZPosition.hitPotsAdgeCount = 0;
        lockZPosition.test = null;
        lockZPosition.firstTouchType = GameManager.E_TOUCH_TYPE.E_TOUCH_TYPE_NULL;
        // BonusForceOffset is 1, FirstHitForceOffset is 3 with FirstHitForce off, and
        // BonusHitSound is on. isWhitePot and isSetShow both start as false.
        lockZPosition.BonusForceOffset = 1f;
        lockZPosition.BonusHitSound = true;
        lockZPosition.FirstHitForce = false;
        lockZPosition.FirstHitForceOffset = 3f;
        lockZPosition.isWhitePot = false;
        lockZPosition.isSetShow = false;
        lockZPosition.enabled = true;
        
        // From here obj is "WhiteBall". It first gets a mode-specific cue controller, then a
        // second copy of the Ball component set, then ShowCase.
        obj = getObject("WhiteBall");
		// Seventh chain: the CueController subclass for the mode. It is added before the other
		// WhiteBall components, so its Awake runs before theirs do.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			cueController = obj.AddComponent<CueController>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			cueController = obj.AddComponent<CueControllerSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			cueController = obj.AddComponent<CueControllerNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            cueController = obj.AddComponent<CueControllerWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            cueController = obj.AddComponent<CueControllerWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            cueController = obj.AddComponent<CueControllerWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            cueController = obj.AddComponent<CueControllerVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            cueController = obj.AddComponent<CueControllerVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            cueController = obj.AddComponent<CueControllerVideoNine>();
        }
        // The cue controller gets the scene cue and its position detector, the shot power
        // background, and the TargetLine root with its circle and three lines. It is the same set
        // of objects configured at the start of init.
        cueController.cue = getObject ("Cue");
        cueController.posDetector = getObject ("Cue/PositionDetector");
        cueController.text = null;
        cueController.isServer = false;
        cueController.ShotPowerInd = getObject ("ShotPower/ShotBackground");
        cueController.ShotPowerIndicator = null;
        cueController.targetLine = getObject ("TargetLine");
        cueController.circle = getObject ("TargetLine/Circle");
        cueController.line_1 = getObject ("TargetLine/Line_1");
        cueController.line_2 = getObject ("TargetLine/Line_2");
        cueController.line_3 = getObject ("TargetLine/Line_3");
        // -47672 is the complement of 47671. The mask therefore contains every layer except 0, 1,
        // 2, 4, 5, 9, 11, 12, 13 and 15.
        cueController.layerMask.value = -47672;
        // 9216 is 8192 + 1024, so layerPotsMask contains exactly layers 10 and 13.
        cueController.layerPotsMask.value = 9216;
        // Numeric state starts at zero, and every shot flag starts as false: shouldShot,
        // startShoot, dataSent, ballsInMovement and canRun.
        cueController.radius = 0f;
        cueController.steps = 0f;
        cueController.shouldShot = false;
        cueController.fixedCounter = 0;
        cueController.startShoot = false;
        cueController.dataSent = false;
        cueController.ballsInMovement = false;
        cueController.canRun = false;
        // The two multiplayer lists start empty and untyped (ArrayList). trickShotAdd starts as
        // the zero vector.
        cueController.multiplayerDataArray = new ArrayList ();
        cueController.multiplayerBallActive = new ArrayList ();
        cueController.trickShotAdd = new Vector3 (0, 0, 0);
        cueController.spinShowed = false;
        cueController.cueShowed = false;
        // cueSpinObject is the BackgroundAlpha overlay carrying the spin controllers. The opponent
        // and turn flags that follow all start as false.
        cueController.cueSpinObject = getObject ("UICanvas/CueSpin/BackgroundAlpha");
        cueController.opponentShotStart = false;
        cueController.opponentBallsStoped = false;
        cueController.shotMyTurnDone = false;
        // The cue controller reaches the game controller through the "GameController" GameObject,
        // not a component reference. Both controller components live on that object.
        cueController.gameControllerObject = getObject ("GameController");
        cueController.whiteBallLimits = getObject ("Table/whiteBallLimits");
        cueController.ballHand = getObject ("ballHand");
        cueController.ballHandBg = getObject ("ballHandBg");
        cueController.youWonMessage = getObject ("UICanvas/YouWinMessage");
        // potedBallsGUI, whiteBallTrigger, audioController, invitiationDialog, text and
        // ShotPowerIndicator are set to null here on purpose.
        cueController.potedBallsGUI = null;
        cueController.whiteBallTrigger = null;
        // callPocketsButtons uses the pots order: UpRight, DownRight, UpLeft, UpCenter, DownLeft,
        // DownCenter. For example, index 1 is the DownRight button, whose potNumber is 6.
        cueController.callPocketsButtons = new GameObject[6];
        cueController.callPocketsButtons [0] = getObject ("Table/Pots/potUpRight/CallPocket");
        cueController.callPocketsButtons [1] = getObject ("Table/Pots/potDownRight/CallPocket");
        cueController.callPocketsButtons [2] = getObject ("Table/Pots/potUpLeft/CallPocket");
        cueController.callPocketsButtons [3] = getObject ("Table/Pots/potUpCenter/CallPocket");
        cueController.callPocketsButtons [4] = getObject ("Table/Pots/potDownLeft/CallPocket");
        cueController.callPocketsButtons [5] = getObject ("Table/Pots/potDownCenter/CallPocket");
        // The "_1" select sprites are given only to the cue controller. The "_2" and "_3" sure
        // sprites reappear below as opponentSurePocketFull and opponentSurePocketHalf.
        cueController.selfSelectPocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_jf_1", BallAtlasID.battle);
        cueController.opponentSelectPocket = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_1", BallAtlasID.battle);
        // calledPockets uses the button potNumber order instead: index i is the pocket whose
        // potNumber is i + 1. So calledPockets[1] is UpCenter (potNumber 2), while
        // callPocketsButtons[1] is DownRight. Keep each array's order as it stands.
        cueController.calledPockets = new GameObject[6];
        cueController.calledPockets [0] = getObject ("Table/Pots/potUpRight/CalledPocket");
        cueController.calledPockets [1] = getObject ("Table/Pots/potUpCenter/CalledPocket");
        cueController.calledPockets [2] = getObject ("Table/Pots/potUpLeft/CalledPocket");
        cueController.calledPockets [3] = getObject ("Table/Pots/potDownLeft/CalledPocket");
        cueController.calledPockets [4] = getObject ("Table/Pots/potDownCenter/CalledPocket");
        cueController.calledPockets [5] = getObject ("Table/Pots/potDownRight/CalledPocket");
        cueController.opponentSurePocketFull = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.battle);
        cueController.opponentSurePocketHalf = ResourceManager.Instance.getSpriteFromAtlas("ui_dingdai_df_3", BallAtlasID.battle);
        // Both arrays are created with six slots that stay null, because init never fills them.
        cueController.infiniteScore = new GameObject[6];
        cueController.infiniteDoubleGoal = new GameObject[6];
        cueController.shouldCallPockets = false;
        cueController.CanShowControllers = true;
        // The prize text object here is the same one whose Text the bet controller uses as
        // chipTxt.
        cueController.prizeText = getObject ("UICanvas/UpUIAnim/PrizeImage/PrizeText");
        cueController.audioController = null;
        cueController.invitiationDialog = null;
        cueController.wrongBall = getObject ("TargetLine/Circle/WrongBall");
        cueController.opponentResumed = false;
        cueController.trimFixBg = getObject ("TrimFixGui/TrimFixbg");
        cueController.testLine = getObject ("testLine");
        cueController.connLostIcon = getObject ("UICanvas/UIRect/Player2/AvatarClock2/ConnLost");
        // pots and potsList share the pots order. pots takes the visual pocket objects under
        // Table/Pots, and potsList takes their counterparts under Table/checkPots, whose root is
        // also given as checkPots.
        cueController.pots = new GameObject[6];
        cueController.pots [0] = getObject ("Table/Pots/potUpRight");
        cueController.pots [1] = getObject ("Table/Pots/potDownRight");
        cueController.pots [2] = getObject ("Table/Pots/potUpLeft");
        cueController.pots [3] = getObject ("Table/Pots/potUpCenter");
        cueController.pots [4] = getObject ("Table/Pots/potDownLeft");
        cueController.pots [5] = getObject ("Table/Pots/potDownCenter");
        cueController.checkPots = getObject ("Table/checkPots");
        cueController.cueId = 0;
        // The two white-ball limit sprites are built like the colour indicator arrow. The
        // eight-ball one cuts 263 × 513 pixels and the SNK one 256 × 512, each centered, at 100
        // pixels per unit, and each is named after its file.
        cueController.EightBallLimite = Sprite.Create((Texture2D)getAsset ("Assets/UI/8Ball/Sprites/DontEdit/whiteBallLimits.png"), new Rect(0, 0, 263, 513), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        cueController.EightBallLimite.name = "whiteBallLimits";
        cueController.SnkBallLimite = Sprite.Create((Texture2D)getAsset ("Assets/UI/8Ball/Sprites/DontEdit/SNKwhiteBallLimits.png"), new Rect(0, 0, 256, 512), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        cueController.SnkBallLimite.name = "SNKwhiteBallLimits";
        cueController.isPressMouse = false;
        cueController.potsList = new GameObject[6];
        cueController.potsList [0] = getObject ("Table/checkPots/potUpRight");
        cueController.potsList [1] = getObject ("Table/checkPots/potDownRight");
        cueController.potsList [2] = getObject ("Table/checkPots/potUpLeft");
        cueController.potsList [3] = getObject ("Table/checkPots/potUpCenter");
        cueController.potsList [4] = getObject ("Table/checkPots/potDownLeft");
        cueController.potsList [5] = getObject ("Table/checkPots/potDownCenter");

        // The cue controller is enabled here, before the second physics and visual set is added to
        // WhiteBall.
        cueController.enabled = true;
        // WhiteBall gets the same DontGoThroughtThings and DragBallController setup as "Ball",
        // with an all-layers mask, skinWidth 0.1, and both components disabled. Reassigning the
        // locals does not remove the components already on "Ball".
        dontGoThroughtThings = obj.AddComponent<DontGoThroughtThings>();
        dontGoThroughtThings.sendTriggerMessage = false;
        dontGoThroughtThings.layerMask.value = -1;
        dontGoThroughtThings.skinWidth = 0.1f;
        dontGoThroughtThings.enabled = false;
        dragBallController = obj.AddComponent<DragBallController>();
        dragBallController.enabled = false;
        
		// The shadow chain is repeated for WhiteBall, with the same prefabs.
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			fakeShadowController = obj.AddComponent<FakeShadowController>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			fakeShadowController = obj.AddComponent<FakeShadowControllerSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			fakeShadowController = obj.AddComponent<FakeShadowControllerNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            fakeShadowController = obj.AddComponent<FakeShadowControllerVideoNine>();
        }
        fakeShadowController.prefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/FakeShadow_@tmp.prefab");
        fakeShadowController.lightCycle = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/LightCycle_@tmp.prefab");
        fakeShadowController.enabled = true;
        
		// The LockZPosition chain and its values are repeated for WhiteBall. ballId is again 0,
		// the same as on "Ball".
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			lockZPosition = obj.AddComponent<LockZPosition>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			lockZPosition = obj.AddComponent<LockZPositionSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			lockZPosition = obj.AddComponent<LockZPositionNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            lockZPosition = obj.AddComponent<LockZPositionWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            lockZPosition = obj.AddComponent<LockZPositionVideoNine>();
        }
        lockZPosition.ballId = 0;
        lockZPosition.poted = false;
        lockZPosition.potedNum = -1;
        lockZPosition.minVelocity = 0.05f;
        lockZPosition.minAngularVelocity = 0.25f;
        lockZPosition.material = (PhysicMaterial)getAsset ("Assets/UI/8Ball/Materials/BallPotedMaterial.physicMaterial");
        lockZPosition.origenMaterial = (PhysicMaterial)getAsset ("Assets/UI/8Ball/Materials/BallMaterial.physicMaterial");
        lockZPosition.youWonMessage = getObject ("UICanvas/YouWinMessage");
        lockZPosition.hitAdgeCount = 0;
        lockZPosition.hitOtherBallCount = 0;
        lockZPosition.hitPotsAdgeCount = 0;
        lockZPosition.test = null;
        lockZPosition.firstTouchType = GameManager.E_TOUCH_TYPE.E_TOUCH_TYPE_NULL;
        lockZPosition.BonusForceOffset = 1f;
        lockZPosition.BonusHitSound = true;
        lockZPosition.FirstHitForce = false;
        lockZPosition.FirstHitForceOffset = 3f;
        lockZPosition.isWhitePot = false;
        lockZPosition.isSetShow = false;
        lockZPosition.enabled = true;

        // ShowCase gets the henggang sprite from the battle atlas and is left disabled, so its
        // Start is deferred until other code enables it.
        showCase = obj.AddComponent<ShowCase>();
        showCase.texture = ResourceManager.Instance.getSpriteFromAtlas("henggang", BallAtlasID.battle);
        showCase.enabled = false;
        
		// The eighth and last chain adds the SpawnBallsScript subclass for the mode to
		// "SpawnBalls".
		if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE)
		{
			spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScript>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_SNK)
		{
			spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptSnk>();
		}
		else if(GameManager.Instance.GameMode == GameModeType.EMGT_ONLINE_NINE)
		{
			spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptNine>();
		}
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_SNK)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_WATCH_NINE)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_SNK)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.EMGT_VIDEO_NINE)
        {
            spawnBallsScript = getObject("SpawnBalls").AddComponent<SpawnBallsScriptVideoNine>();
        }
        // The spawner gets the ball prefab asset, the scene WhiteBall as whiteBallPrefab, the big
        // spin ball image, and an empty balls list.
        spawnBallsScript.ballPrefab = (GameObject)getAsset ("Assets/UI/8Ball/Prefabs/Game/Ball_@tmp.prefab");
        spawnBallsScript.whiteBallPrefab = getObject ("WhiteBall");
        spawnBallsScript.cueSpinBallBig = getObject ("UICanvas/CueSpin/CueSpin_1/cueSpinBallBg/cueSpinBallBig");
        spawnBallsScript.balls = new List<GameObject>();
        // texturesArray has 22 slots. Indices 0 to 14 hold ballTexture1 to ballTexture15, so index
        // i holds ballTexture(i + 1); for example, index 7 is ballTexture8.
        spawnBallsScript.texturesArray = new Texture[22];
        var curPb2 = spawnBallsScript;
        curPb2.texturesArray [0] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture1.png");
        curPb2.texturesArray [1] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture2.png");
        curPb2.texturesArray [2] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture3.png");
        curPb2.texturesArray [3] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture4.png");
        curPb2.texturesArray [4] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture5.png");
        curPb2.texturesArray [5] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture6.png");
        curPb2.texturesArray [6] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture7.png");
        curPb2.texturesArray [7] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture8.png");
        curPb2.texturesArray [8] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture9.png");
        curPb2.texturesArray [9] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture10.png");
        curPb2.texturesArray [10] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture11.png");
        curPb2.texturesArray [11] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture12.png");
        curPb2.texturesArray [12] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture13.png");
        curPb2.texturesArray [13] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture14.png");
        curPb2.texturesArray [14] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture15.png");
        // Indices 15 to 21 hold the SNK textures in the file order 1, 3, 4, 7, 2, 5, 6, not in
        // numeric order. For example, index 16 is ballSNK3 and index 19 is ballSNK2.
        curPb2.texturesArray [15] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK1.png");
        curPb2.texturesArray [16] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK3.png");
        curPb2.texturesArray [17] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK4.png");
        curPb2.texturesArray [18] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK7.png");
        curPb2.texturesArray [19] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK2.png");
        curPb2.texturesArray [20] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK5.png");
        curPb2.texturesArray [21] = (Texture2D)getAsset ("Assets/UI/8Ball/Sprites/Edit/Balls/ballSNK6.png");
        // The ball-setting animation root and its Bone001 under "shou+" are wired, and
        // isSetBallAni starts as false.
        curPb2.setBallsAniNode = getObject ("SetBallsAni");
        curPb2.jiaziBone = getObject ("SetBallsAni/shou+/Bone001");
        curPb2.isSetBallAni = false;
        // firstBallsState starts as an empty list of ballState, and lastAllStoped starts as true.
        curPb2.firstBallsState = new List<ballState> ();
        curPb2.lastAllStoped = true;
        // The spawner is the last component enabled. init then returns to Init, which goes on to
        // run GameSceneEventInit.
        curPb2.enabled = true;
    }
}
