/*
 * Builds the in-match HUD for whichever game mode GameManager.Instance reports, all inside the
 * single method _setUI. It first caches sprites and controller components and fixes the canvas
 * height for tall screens. It then applies shared visibility rules, followed by one branch of an
 * else-if chain chosen by the first mode flag that is true. Preview mode, guide-in-PVE mode and
 * the pause-menu layout are applied in later passes that can override the earlier toggles. The
 * method reads mode flags, singletons and scene objects by hierarchy path, so those paths and the
 * flag order decide the result.
 */
using System;
using System.Collections.Generic;
using Config;
using DG.Tweening;
using Google.Protobuf.Collections;
using GameMain;
using QualeZo;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class GameControllerScript : MonoBehaviour
{
	/// <summary>
	/// Sets up the HUD from the current mode flags; the sections run in a fixed order, and later
	/// sections overwrite what earlier ones set on the same objects (for example Player1,
	/// PotedBallsGUI, BtnReset and the menu size). Moving a block changes which rule wins.
	/// </summary>
	private void _setUI()
	{
		// The total-cash panel is placed in one of two local positions, depending only on pveMode.
		TotalRedpackatesParent.localPosition = (GameManager.Instance.pveMode ? new Vector2(-117f, 40f) : new Vector2(199f, -20f));
		// The ticket count is scaled by 0.0001 and shown with two decimals, for example 25000
		// becomes 2.5 and is shown as "2.50" followed by the literal suffix.
		float cashAmount = (float)Singleton<CashHandleData>.Instance.CurCashTicketCount * 0.0001f;
		Util.GetChildComponent<Text>(TotalRedpackatesParent, "Text").text = cashAmount.ToString("0.00") + "元";
		// The four star and heart sprites are fetched from the same atlas and stored in fields;
		// within this method only starH is applied, to the three PVE star images further down.
		starL = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_icon_star_1", HallAtlasID.ui_atlas_5);
		starH = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_icon_star_2", HallAtlasID.ui_atlas_5);
		heartL = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_cgjn_heart_2", HallAtlasID.ui_atlas_5);
		heartH = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_cgjn_heart_1", HallAtlasID.ui_atlas_5);
		// shotPowerObject and cueController must already be assigned, because GetComponent is
		// called on them directly; the lookups below only cover a missing component, not a missing
		// object.
		shotPowerScript = shotPowerObject.GetComponent<ShotPowerScript>();
		cueControllerScript = cueController.GetComponent<CueController>();
		if (shotPowerScript == null)
		{
			// Fallback: if the assigned object has no ShotPowerScript, the first active instance
			// anywhere in the scene is used instead.
			shotPowerScript = UnityEngine.Object.FindObjectOfType<ShotPowerScript>();
		}
		if (cueControllerScript == null)
		{
			cueControllerScript = UnityEngine.Object.FindObjectOfType<CueController>();
		}
		RectTransform uiRect = Util.FindTransform(uiCanvas, "UIRect").GetComponent<RectTransform>();
		// screenAspect is width over height; referenceAspect is the 9:16 portrait ratio, 0.5625,
		// and aspectScale is their ratio.
		float screenAspect = (float)Screen.width * 1f / (float)Screen.height;
		float referenceAspect = 9f / 16f;
		float aspectScale = screenAspect / referenceAspect;
		// This is the same test as screenAspect < referenceAspect, so only screens narrower than
		// 9:16 are resized; wider screens keep the authored UIRect height.
		if ((float)Screen.width * 1f / (float)Screen.height < 0.5625f)
		{
			// The height grows in inverse proportion to the aspect, with a 5% margin. For a
			// 1080x2340 screen, the aspect is 0.4615 and aspectScale is 0.8205, so the height is
			// 1280 / 0.8205 * 0.95, about 1482. The width stays unchanged.
			uiRect.GetComponent<RectTransform>().sizeDelta = new Vector2(uiRect.GetComponent<RectTransform>().sizeDelta.x, 1280f / aspectScale * 0.95f);
		}
		// The same font asset is loaded with high priority and applied to each spin-indicator
		// label; every line resolves it again through ResourceManager.
		Util.GetChildComponent<Text>(uiCanvas, "CueSpin/CueSpin_2/cueSpinBallBg2/Text (1)").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		Util.GetChildComponent<Text>(uiCanvas, "CueSpin/CueSpin_2/cueSpinBallBg2/Text").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		Util.GetChildComponent<Text>(uiCanvas, "CueSpin/CueSpin_1/cueSpinBallBg/Text (1)").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		Util.GetChildComponent<Text>(uiCanvas, "CueSpin/CueSpin_1/cueSpinBallBg/Text").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		Util.GetChildComponent<Text>(uiCanvas, "CueSpin/CueSpin_2/cueSpinBallBg2/textAngle").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		// GameObject.Find only returns active objects, and the countdown is deactivated right
		// after it is found. The null guard keeps the cached reference so that a later call does
		// not search for an object that can no longer be found.
		if (timeCountDown == null)
		{
			timeCountDown = GameObject.Find("TimeCountDown");
			timeCountDownMesh = timeCountDown.GetComponent<TextMesh>();
			timeCountDown.SetActive(value: false);
		}
		setGameTypeUI();
		// The message button on Player2's avatar shows only in PVP, AI or Friend mode. It is then
		// placed by world position, not local position, at (110, 17, 0).
		Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/BtnDisMsg").gameObject.SetActive(GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode);
		Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/BtnDisMsg").position = new Vector3(110f, 17f, 0f);
		Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/BtnDisMsg/DisMsg").gameObject.SetActive(value: false);
		scoreLeft = Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/Score1/TextScore1");
		scoreRight = Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/Score2/TextScore2");
		btnCloseMenuMask = Util.FindTransform(uiCanvas, "UIRect/UIMenu/BtnCloseMenuMask").gameObject;
		btnCloseMenuMask.SetActive(value: false);
		// Player1's panel and the potted-balls bar are hidden in Infinite mode; Player1 is also
		// hidden in PVE. Later mode branches and the preview block can hide them again.
		Util.FindTransform(uiCanvas, "UIRect/Player1").gameObject.SetActive(!GameManager.Instance.InfiniteMode && !GameManager.Instance.pveMode);
		Util.FindTransform(uiCanvas, "PotedBallsGUI").gameObject.SetActive(!GameManager.Instance.InfiniteMode);
		// The cue preview strip is visible only in PreviewMode; its items are built in the preview
		// block near the end.
		Util.FindTransform(uiCanvas, "UpUIAnim/PreviewCueImg").gameObject.SetActive(GameManager.Instance.PreviewMode);
		// CueSpin, the menu button and the menu container are forced active here, and chat bubbles
		// start hidden. This resets leftovers from a previous match before the mode rules apply.
		Util.FindTransform(uiCanvas, "CueSpin").gameObject.SetActive(value: true);
		Util.FindTransform(uiCanvas, "UIRect/BtnMenu").gameObject.SetActive(value: true);
		Util.FindTransform(uiCanvas, "UIRect/UIMenu").gameObject.SetActive(value: true);
		Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/Follow1Msg1").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/Follow1Msg2").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/FollowMsg2").gameObject.SetActive(value: false);
		RectTransform starTypeParent = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Pve_StarTypeParent");
		// The star panel shows for PVE or PVE-AI outside the guide. The branches below then
		// reposition it, and for pveAIMode they force it on even during the guide.
		starTypeParent.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide && (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode));
		// Both modes anchor the panel to the top centre, offset (-13, -68). Only pveMode keeps the
		// guide check.
		if (GameManager.Instance.pveAIMode)
		{
			starTypeParent.anchorMax = new Vector2(0.5f, 1f);
			starTypeParent.anchorMin = new Vector2(0.5f, 1f);
			starTypeParent.anchoredPosition = new Vector2(-13f, -68f);
			starTypeParent.gameObject.SetActive(value: true);
		}
		else if (GameManager.Instance.pveMode)
		{
			starTypeParent.anchorMax = new Vector2(0.5f, 1f);
			starTypeParent.anchorMin = new Vector2(0.5f, 1f);
			starTypeParent.anchoredPosition = new Vector2(-13f, -68f);
			starTypeParent.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide);
		}
		// The PVE goal list, its parent, the heart icon and the tool panel appear only in pveMode
		// and never during the guide. Because pveparent is the parent, hiding it also hides its
		// children.
		Util.FindTransform(uiCanvas, "UIRect/pveparent/PveGoalBallShowList").gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.pveMode);
		Util.FindTransform(uiCanvas, "UIRect/pveparent").gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.pveMode);
		Util.FindTransform(uiCanvas, "UIRect/pveparent/heart_Img").gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.pveMode);
		Util.FindTransform(uiCanvas, "UIRect/tool_btn").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UIRect/Pve_ToolsParent").gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.pveMode);
		PveRed.SetActive(value: false);
		// The red-packet panel is always shown outside PVE; inside PVE it is hidden while the
		// guide runs.
		if (GameManager.Instance.pveMode)
		{
			RedpackatesParent.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsGuide);
		}
		else
		{
			RedpackatesParent.gameObject.SetActive(value: true);
		}
		// Both buttons are looked up by name once and cached, so they must be active in the scene
		// on the first call.
		if (btnChangeCue == null)
		{
			btnChangeCue = GameObject.Find("BtnChangeCue");
			btnCueSpin = GameObject.Find("BtnCueSpin").gameObject;
		}
		// Spin control is removed in PVE and PVE-bonus. The ball-in-hand background starts at the
		// table's dividing line for other modes, or at the origin for those two; each mode branch
		// below sets it again.
		btnCueSpin.SetActive(!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode);
		cueControllerScript.ballHandBg.transform.position = ((!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode) ? new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f) : Vector3.zero);
		// Same find-then-deactivate pattern as the countdown: the lucky-shot target is cached
		// once, and only LuckyMode turns it back on, through this cached field.
		if (imgLuckyShotTarget == null)
		{
			imgLuckyShotTarget = GameObject.Find("ImgLuckyShotTarget");
			Util.FindTransform(uiCanvas, "UpUIAnim/LuckyShot").gameObject.SetActive(value: false);
			imgLuckyShotTarget.SetActive(value: false);
		}
		Util.FindTransform(uiCanvas, "UpUIAnim/maskTool_img").gameObject.SetActive(value: false);
		Util.FindTransform(uiCanvas, "UpUIAnim/maskTool_img").localPosition = new Vector3(380f, 0f, 0f);
		potedBallsGUI = uiCanvas.transform.Find("PotedBallsGUI").GetComponent<PotedBallsGUIController>();
		// potedBallsGUI ends up holding the PotedBallsGUIController on the PotedBallsGUI child of
		// the canvas.
		potedBallsGUI = Util.GetChildComponent<PotedBallsGUIController>(uiCanvas, "PotedBallsGUI");
		Util.FindTransform(uiCanvas, "LuckyTip").gameObject.SetActive(value: false);
		// Only the first true flag in this chain is applied, in the order pve, pveBonus, Friend,
		// PVP, AI, Practice, Teach, Lucky, pveAI, Infinite. When none is set, nothing in the chain
		// runs and the shared defaults above stay in effect.
		if (GameManager.Instance.pveMode)
		{
			// PVE is single-player, so opponent, chat, reset and score widgets are hidden. The
			// turn clock image is disabled rather than hidden, and the ball-in-hand background is
			// moved to the origin.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = false;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = Vector3.zero;
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "Player1").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.pveBonusMode)
		{
			// PVE-bonus hides the same opponent and chat widgets as PVE and also both player
			// panels, but it leaves the clock image and score objects as they were.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "Player1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.FriendMode)
		{
			// Friend mode shows the VS banner, the opponent panel, the message bubble and chat,
			// and keeps the turn clock enabled.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "Player2").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = true;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.PVPMode)
		{
			// A room with no stake (GamblePrice <= 0) shows the VS banner. When CurRoomConfig is
			// null, the else branch runs, so both the prize and VS images are hidden.
			if (Singleton<TableData>.Instance.CurRoomConfig != null && Singleton<TableData>.Instance.CurRoomConfig.GamblePrice<=0)
			{
				Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
				Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: true);
			}
			else
			{
				// For staked rooms the prize texts get the shared font, but the prize image itself
				// still starts hidden here.
				Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/PrizeImage/betStateText").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
				Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/PrizeImage/BtnAddChip/btn_txt").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
				Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
				Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			}
			Util.FindTransform(uiCanvas, "UIRect/RoomShow").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = true;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			// PriceTye is read from the Config.Room row for the current room, or 0 when no room
			// config is set; the row must exist, because its field is read without a check.
			int priceTye = (Singleton<TableData>.Instance.CurRoomConfig != null) ? TableManager.Instance.GetTableItem<Config.Room>(Singleton<TableData>.Instance.CurRoomConfig.RoomId).PriceTye : 0;
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.AIMode)
		{
			// AI mode mirrors the PVP layout; the stake rule is the same as in the PVP branch.
			if (Singleton<TableData>.Instance.CurRoomConfig != null && Singleton<TableData>.Instance.CurRoomConfig.GamblePrice <= 0)
			{
				Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
				Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: true);
			}
			else
			{
				Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/PrizeImage/betStateText").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
				Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/PrizeImage/BtnAddChip/btn_txt").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
				Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
				Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			}
			Util.FindTransform(uiCanvas, "UIRect/RoomShow").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = true;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			// setOnlineReward runs only when a room config exists and its table row has a nonzero
			// PriceTye.
			if (Singleton<TableData>.Instance.CurRoomConfig != null && TableManager.Instance.GetTableItem<Config.Room>(Singleton<TableData>.Instance.CurRoomConfig.RoomId).PriceTye != 0)
			{
				setOnlineReward();
			}
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
			// Outside replays and the six listed Multiplayer modes, Random.Range(0, 10) gives an
			// integer from 0 to 9, so values 0, 1 and 2 give a 3-in-10 chance. In that case
			// _aiSendMsg runs 5.2 seconds later through Unity's Invoke, which finds the method by
			// its string name, so renaming that method breaks this call without a compile error.
			if (!GameManager.Instance.isReplay && GameManager.Instance.GameMode != GameModeEnum.Multiplayer1001 && GameManager.Instance.GameMode != GameModeEnum.Multiplayer2001 && GameManager.Instance.GameMode != GameModeEnum.Multiplayer1003 && GameManager.Instance.GameMode != GameModeEnum.Multiplayer1002 && GameManager.Instance.GameMode != GameModeEnum.Multiplayer2003 && GameManager.Instance.GameMode != GameModeEnum.Multiplayer2002 && UnityEngine.Random.Range(0, 10) < 3)
			{
				Invoke("_aiSendMsg", 5.2f);
			}
		}
		else if (GameManager.Instance.PracticeMode)
		{
			// Practice shows both reset buttons and the second player panel, with no VS banner or
			// chat.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = true;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.TeachMode)
		{
			// Teach mode shows the teaching background and hides the opponent, chat and clock. The
			// clock image is disabled, and its background object is deactivated as well.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: true);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = false;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = Vector3.zero;
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.LuckyMode)
		{
			// Lucky mode turns on the cached lucky-shot target and its label, and hides both
			// player panels and the potted-balls bar.
			imgLuckyShotTarget.SetActive(value: true);
			Util.FindTransform(uiCanvas, "UpUIAnim/LuckyShot").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "PotedBallsGUI").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = false;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = Vector3.zero;
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.pveAIMode)
		{
			// PVE-AI keeps the opponent panel and clock but hides chat and the VS banner. The star
			// panel was already handled above.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: true);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = true;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: false);
		}
		else if (GameManager.Instance.InfiniteMode)
		{
			// Infinite mode shows infiniteImg, the only branch that does so, and applies the
			// shared font to its two labels.
			Util.FindTransform(uiCanvas, "UpUIAnim/PrizeImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/VsImage").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "MessageBubble").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/teachBg_img").gameObject.SetActive(value: false);
			Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1").enabled = false;
			Util.FindTransform(uiCanvas, "UpUIAnim/Score1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/Score2").gameObject.SetActive(value: false);
			cueControllerScript.ballHandBg.transform.position = new Vector3(GameUtils.tabledMidX, GameUtils.tableDividinglineY, -0.13f);
			Util.FindTransform(uiCanvas, "UpUIAnim/tool_btn").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg").gameObject.SetActive(value: true);
			Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/heartT_txt").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
			Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreT_txt").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.HIGHT).GetFont();
		}
		// Each PVE round starts with all three stars set to the starH sprite at a fixed 23x23
		// size.
		if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode)
		{
			star1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Pve_StarTypeParent/star1_txt/image");
			star2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Pve_StarTypeParent/star2_txt/image");
			star3 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Pve_StarTypeParent/star3_txt/image");
			star1.sprite = starH;
			star2.sprite = starH;
			star3.sprite = starH;
			star1.rectTransform.sizeDelta = new Vector2(23f, 23f);
			star2.rectTransform.sizeDelta = new Vector2(23f, 23f);
			star3.rectTransform.sizeDelta = new Vector2(23f, 23f);
		}
		RectTransform menuContent;
		// Preview only builds its selector when there is at least one cue. It hides the play
		// widgets that earlier sections may have shown and sets playerTime to 999.
		if (GameManager.Instance.PreviewMode && GameManager.Instance.PracticeCueList.Count > 0)
		{
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UpUIAnim/BtnReset").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player1").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/Player2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "PotedBallsGUI").gameObject.SetActive(value: false);
			GameManager.Instance.playerTime = 999f;
			// CueSelectItem is the authored template: entry 0 reuses it, and each later entry is a
			// clone under the same parent.
			Transform cueLvlSelect = Util.FindTransform(uiCanvas, "UpUIAnim/PreviewCueImg/CueSelectItem");
			List<Transform> cueLvlSelectList = new List<Transform>();
			for (int i = 0; i < GameManager.Instance.PracticeCueList.Count; i++)
			{
				// A per-iteration copy of i is taken because the click lambdas capture it;
				// capturing the for variable itself would leave every button reading the final
				// value of i.
				int index = i;
				if (index == 0)
				{
					// Clicking an entry stores that cue's Id, dispatches RequestSelectCue with it,
					// and lights the "Selected" marker only on the clicked item. cueLvlSelectList
					// is read at click time, so it already holds every entry by then.
					Util.GetChildComponent<Button>(cueLvlSelect, "BtnSelect").onClick.AddListener(delegate
					{
						GameManager.Instance.PracticeCueId = GameManager.Instance.PracticeCueList[index].Id;
						Singleton<EventEngine>.Instance.DispatchEvent(EventID.RequestSelectCue, GameManager.Instance.PracticeCueId);
						foreach (Transform selectItem in cueLvlSelectList)
						{
							Util.GetChildComponent<Image>(selectItem, "Selected").gameObject.SetActive(selectItem == cueLvlSelect);
						}
						AudioManager.PlayEffect(SoundID.ClickButtonSmall);
					});
					Util.GetChildComponent<Image>(cueLvlSelect, "Text").sprite = getQualitySprite(GameManager.Instance.PracticeCueList[index].Quality);
					Util.GetChildComponent<Image>(cueLvlSelect, "Text").SetNativeSize();
					// Initially the marker shows on the last entry only (index == Count - 1), not
					// on the clicked or first one.
					Util.GetChildComponent<Image>(cueLvlSelect, "Selected").gameObject.SetActive(index == GameManager.Instance.PracticeCueList.Count - 1);
					cueLvlSelectList.Add(cueLvlSelect);
					continue;
				}
				// Each clone is shifted 130 units right per index from the template. For example,
				// index 2 sits at the template x + 260 with the same y, and z is reset to 0.
				Transform cueLvlSelectClone = UnityEngine.Object.Instantiate(cueLvlSelect);
				cueLvlSelectClone.SetParent(cueLvlSelect.transform.parent);
				cueLvlSelectClone.localScale = cueLvlSelect.localScale;
				cueLvlSelectClone.localPosition = new Vector3(cueLvlSelectClone.localPosition.x, cueLvlSelectClone.localPosition.y, 0f);
				cueLvlSelectClone.GetComponent<RectTransform>().anchoredPosition = new Vector2(cueLvlSelect.GetComponent<RectTransform>().anchoredPosition.x + (float)index * 130f, cueLvlSelect.GetComponent<RectTransform>().anchoredPosition.y);
				Util.GetChildComponent<Button>(cueLvlSelectClone, "BtnSelect").onClick.AddListener(delegate
				{
					GameManager.Instance.PracticeCueId = GameManager.Instance.PracticeCueList[index].Id;
					Singleton<EventEngine>.Instance.DispatchEvent(EventID.RequestSelectCue, GameManager.Instance.PracticeCueId);
					foreach (Transform selectItem in cueLvlSelectList)
					{
						Util.GetChildComponent<Image>(selectItem, "Selected").gameObject.SetActive(selectItem == cueLvlSelectClone);
					}
					AudioManager.PlayEffect(SoundID.ClickButtonSmall);
				});
				Util.GetChildComponent<Image>(cueLvlSelectClone, "Text").sprite = getQualitySprite(GameManager.Instance.PracticeCueList[index].Quality);
				Util.GetChildComponent<Image>(cueLvlSelectClone, "Text").SetNativeSize();
				Util.GetChildComponent<Image>(cueLvlSelectClone, "Selected").gameObject.SetActive(index == GameManager.Instance.PracticeCueList.Count - 1);
				cueLvlSelectList.Add(cueLvlSelectClone);
			}
		}
		// The coin bank is enabled by default and then hidden again only in the guide-in-PVE case
		// below.
		Util.FindTransform(uiCanvas, "UIRect/BtnCoinBank").gameObject.SetActive(value: true);
		// In the PVE guide, extra HUD elements are hidden, the sub camera's parent is switched
		// off, and the main camera, cue and aim line are switched on.
		if (Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.pveMode)
		{
			Util.FindTransform(uiCanvas, "UIRect/BtnCoinBank").gameObject.SetActive(value: false);
			TotalRedpackatesParent.gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "PotedBallsGUI").gameObject.SetActive(value: false);
			subCamera.transform.parent.gameObject.SetActive(value: false);
			MainCamera.SetActive(value: true);
			cueControllerScript.cue.SetActive(value: true);
			cueControllerScript.targetLine.SetActive(value: true);
			// EnterPvpGame is dispatched 0.2 seconds later through an auto-killed DOTween sequence
			// rather than immediately.
			DOTween.Sequence().SetAutoKill().AppendInterval(0.2f)
				.AppendCallback(delegate
				{
					Singleton<EventEngine>.Instance.DispatchEvent(EventID.EnterPvpGame, null);
				});
			btnChangeCue.SetActive(value: false);
			Util.FindTransform(uiCanvas, "BtnChat").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/BtnMenu").gameObject.SetActive(value: true);
			if (GameManager.Instance.pveMode)
			{
				// During the guide, the menu button appears only when the current PVE config's
				// OrderId is greater than 1002.
				Util.FindTransform(uiCanvas, "UIRect/BtnMenu").gameObject.SetActive(Singleton<PveData>.Instance.CurrConfig.OrderId > 1002);
			}
		}
		UIMenuTran = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/UIMenu");
		menuContent = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/UIMenu/GameObject");
		// The pause menu is resized to match the entries left visible, with the y offset equal to
		// the height. Hiding restart and rules gives 126, while the default keeps rules and gives
		// 164.
		if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode)
		{
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/PveRestartButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine3").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/RuleButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine2").gameObject.SetActive(value: false);
			UIMenuTran.sizeDelta = new Vector2(123f, 126f);
			menuContent.sizeDelta = new Vector2(123f, 126f);
			UIMenuTran.anchoredPosition = new Vector2(84f, 126f);
		}
		else if (GameManager.Instance.LuckyMode)
		{
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/PveRestartButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine3").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/RuleButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine2").gameObject.SetActive(value: false);
			UIMenuTran.sizeDelta = new Vector2(123f, 126f);
			menuContent.sizeDelta = new Vector2(123f, 126f);
			UIMenuTran.anchoredPosition = new Vector2(84f, 126f);
		}
		else
		{
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/PveRestartButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine3").gameObject.SetActive(value: false);
			UIMenuTran.sizeDelta = new Vector2(123f, 164f);
			menuContent.sizeDelta = new Vector2(123f, 164f);
			UIMenuTran.anchoredPosition = new Vector2(84f, 164f);
		}
		// This check runs after the chain above, so the six Multiplayer modes always get the
		// smallest menu, 55 high with settings and rules hidden, whatever branch ran before.
		if (GameManager.Instance.GameMode == GameModeEnum.Multiplayer1001 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer1003 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer1002 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer2001 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer2003 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer2002)
		{
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/PveRestartButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine3").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/RuleButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine2").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/SettingButton").gameObject.SetActive(value: false);
			Util.FindTransform(uiCanvas, "UIRect/UIMenu/GameObject/imageLine1").gameObject.SetActive(value: false);
			UIMenuTran.sizeDelta = new Vector2(123f, 55f);
			menuContent.sizeDelta = new Vector2(123f, 55f);
			UIMenuTran.anchoredPosition = new Vector2(84f, 55f);
		}
	}
}
