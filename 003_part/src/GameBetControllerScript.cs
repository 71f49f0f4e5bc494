/*
 * Drives the table's raise-the-stake ("add chip") exchange between this player and the opponent,
 * and keeps the chip label current. Table events received in OnEvent, the panel-opening methods
 * and the OK/Cancel handlers share the flags isAskingOther, isOtherAsking and type. These decide
 * whether a click sends a new request, accepts or rejects the opponent's request, or is refused. A
 * repeating Invoke counts down the time left to answer an incoming request and rejects it
 * automatically at zero. In AI mode a delayed Invoke stands in for the opponent's refusal.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;
using GameMain;
using DG.Tweening;

public class GameBetControllerScript : MonoBehaviour
{

	public Text chipTxt;

	public Button betBtn;
	public Text betStateText;
	public GameObject betPanel;
	public Text msgTxt;//显示文字
	public Text okTxt;
	public Text cancelTxt;
	public Button okBtn;

	public GameObject upUiAnim;
	/// <summary>
	/// Starts at -1 because updateRejectTimeText increments before comparing, so the first tick
	/// reads 0 and shows the full time.
	/// </summary>
	private int nowRejectTime = -1;
	private int maxRejectTime = 30;

	public GameObject arr;

	private int type = 0;//0 是我发起加注 1是对方发起加注

	private bool isOtherAsking = false;//对方是否正在请求加注

	/// <summary>
	/// Set when this player sends a raise request and cleared by a reply event or the robot
	/// refusal; while set, onOkClick will not send a second request.
	/// </summary>
	private bool isAskingOther = false;

	#region MonoBehaviour方法
	void Start()
	{
		// Each listener added here is removed in OnDestroy with the same handler, so a destroyed
		// controller gets no more table events.
		Singleton<EventEngine>.Instance.AddEventListener(EventID.EVENT_TABLE_REQ_ADD_CHIP, OnEvent);
		Singleton<EventEngine>.Instance.AddEventListener(EventID.EVENT_TABLE_UPDATE_CHIP, OnEvent);
		Singleton<EventEngine>.Instance.AddEventListener(EventID.EVENT_TABLE_REP_ADD_CHIP, OnEvent);

		if (betPanel)
		{
			betPanel.SetActive(false);
			GameManager.Instance.IsClickBetPanel = false;
		}

		updateChip();

		//当前是否可以发动加注
		if (Singleton<TableData>.Instance.getOpponentRejectAddChip() == true)
		{
			// State 2 hides the raise button because TableData says the opponent has already
			// refused a raise.
			setBetState(2);
		}
		else
		{
			setBetState(0);
		}
		
	}

	void OnDestroy()
	{
		// Stops both the answer countdown and any pending robot refusal, so neither fires on a
		// destroyed object.
		CancelInvoke();
		Singleton<EventEngine>.Instance.RemoveEventListener(EventID.EVENT_TABLE_REQ_ADD_CHIP, OnEvent);
		Singleton<EventEngine>.Instance.RemoveEventListener(EventID.EVENT_TABLE_UPDATE_CHIP, OnEvent);
		Singleton<EventEngine>.Instance.RemoveEventListener(EventID.EVENT_TABLE_REP_ADD_CHIP, OnEvent);
	}

	
	void OnEvent(object nEventID, object content)
	{
		EventID eventID = (EventID)nEventID;

		switch (eventID)
		{
			case EventID.EVENT_TABLE_REQ_ADD_CHIP: 
				{
					game_add_chip_req_toc res = (game_add_chip_req_toc)content;
					if (res.Result == e_error_code.SUCCESS)
					{
						//加注请求回复
						isAskingOther = false;
						// A successful request from the other user opens the accept panel; this
						// player's own successful request only clears isAskingOther.
						if (res.Userid != Singleton<PlayerModule>.Instance.PlayerId)
						{
							showAcceptBet(res.Chip);
						}


					}
					else if (res.Result == e_error_code.TableOpponentRejectAddChip)
					{
						//对方拒绝加注
						setBetState(0);
						isAskingOther = false;
					}
					else if (res.Result == e_error_code.TableIsShowCards)
					{
						Singleton<UIManager>.Instance.ShowPanel(PanelID.InfoPanel, "请等待对方接受加注！");
					}
					else
					{
						isAskingOther = false;
					}
				}
				break;
			case EventID.EVENT_TABLE_UPDATE_CHIP: 
				{
					//更新金币
					updateChip();
				}
				break;
			case EventID.EVENT_TABLE_REP_ADD_CHIP: 
				{
					//回复加注
					game_add_chip_decide_toc res = (game_add_chip_decide_toc)content;
					// On agreement the gold effect plays and the button comes back; a refusal from
					// the other user switches to state 2.
					if (res.Agree == true)
					{
						playBetGoldMoveAni();
						setBetState(0);
					}
					else
					{
						//不同意加注
						if (res.Userid != Singleton<PlayerModule>.Instance.PlayerId)
						{
							//加注请求被拒绝
							setBetState(2);
						}
						
					}

					if (res.Userid != Singleton<PlayerModule>.Instance.PlayerId)
					{
						isAskingOther = false;
					}
				}
				break;
		}

	}

	/// <summary>
	/// 0 shows the raise button; 1 and 2 hide it and show the status text with the waiting or
	/// refused message. Any other value hides the button and leaves the text unchanged.
	/// </summary>
	private void setBetState(int value)
	{
		if (value == 0)
		{
			betBtn.gameObject.SetActive(true);
			betStateText.gameObject.SetActive(false);
		}
		else
		{
			betBtn.gameObject.SetActive(false);
			betStateText.gameObject.SetActive(true);

			if (value == 1)
			{
				betStateText.text = "等待答复";
			}
			else if (value == 2)
			{
				betStateText.text = "拒绝加注";
			}
		}
	}

	/// <summary>
	/// 刷新金币值
	/// </summary>
	private void updateChip()
	{
		if (chipTxt)
		{
			//自带的金币值
			int carryChip = 0;

			//如果有房间配置，则加上奖励值
			if (Singleton<TableData>.Instance.CurRoomConfig != null)
			{
				carryChip = Singleton<TableData>.Instance.CurRoomConfig.RewardMoney;
			}
			
			// The label shows the game chips plus the room reward, e.g. Chip 100 and RewardMoney
			// 20 display "120"; without a room config only the chips show.
			chipTxt.text = (GameManager.Instance.Chip+carryChip).ToString();
		}
	}

	//显示加注面板
	public void showAddBet()
	{
		//练习牌局不显示
		if (GameManager.Instance.GameMode == GameModel.PRIMARY_GENERAL || GameManager.Instance.GameMode == GameModel.INTERMEDIATE_GENERAL ||
			   GameManager.Instance.GameMode == GameModel.SENIOR_GENERAL || GameManager.Instance.GameMode == GameModel.PRIMARY_FRIENDS_EXERCISE ||
			   GameManager.Instance.GameMode == GameModel.INTERMEDIATE_FRIENDS_EXERCISE || GameManager.Instance.GameMode == GameModel.SENIOR_FRIENDS_EXERCISE)
		{
			return;
		}


		if(Singleton<GuideManager>.Instance.IsGuide == true && Singleton<GuideManager>.Instance.TableCueBtn == false){
			return;
		}

        AudioManager.PlayEffect(SoundID.Sound98);
        // The checks run in order: an unanswered incoming request is handled first, then an
        // earlier refusal. The panel opens in send mode (type 0) only when both pass.
        if (isOtherAsking == true)
        {
            Singleton<UIManager>.Instance.ShowPanel(PanelID.InfoPanel, "请先反馈对方的加注请求！");
            return;
        }

        //对方是否拒绝加注
        if (Singleton<TableData>.Instance.getOpponentRejectAddChip() == true)
        {
            Singleton<UIManager>.Instance.ShowPanel(PanelID.InfoPanel, "对方拒绝加注");
            return;
        }
		
        if (betPanel)
        {
            betPanel.SetActive(true);
			GameManager.Instance.IsClickBetPanel = false;

            //设置字体和图片
            Util.GetChildComponent<Text>(betPanel.transform, "Text").font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font").GetFont();
            Util.GetChildComponent<Image>(betPanel.transform, "BtnOk").sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_yellow_n", CommonAtlasID.CommonSkin);
            Util.GetChildComponent<Image>(betPanel.transform, "Button").sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.CommonSkin);


            //加注价格
            int price = 0;
            if (Singleton<TableData>.Instance.CurRoomConfig != null)
            {
                price = Singleton<TableData>.Instance.CurRoomConfig.GamblePrice;
            }

            //确定加注
            string str = "确定发起加注：金币x{0}？";
            str = string.Format(str, price);
            msgTxt.text = str;
            // The panel and its arrow go to fixed positions here; showAcceptBet moves them
            // elsewhere for the incoming-request layout.
            betPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -183.6f);

            Vector3 fixLocV = arr.GetComponent<RectTransform>().localPosition;
            fixLocV.x = 0;
            arr.GetComponent<RectTransform>().localPosition = fixLocV;

            okTxt.text = "确 定";
            cancelTxt.text = "取 消";
            setOkBtnEnabled(true);
            type = 0;
        }
	}

    public void playBetGoldMoveAni()
    {
        //播放移动动画
        GameObject go = Singleton<ResourceManager>.Instance.GetUIEffect("jiazhu_ef", upUiAnim.transform, new Vector3(0, 0, 20));
		// At 0.8s the sequence dispatches EVENT_TABLE_UPDATE_CHIP, which this class also handles
		// by refreshing the label. The effect object is released 2s later, at 2.8s.
		Sequence mySequence0 = DOTween.Sequence();
		mySequence0.AppendInterval(0.8f);
		mySequence0.AppendCallback(() =>
		{
            //加完注后上UI金币变化
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.EVENT_TABLE_UPDATE_CHIP);
        });

        //播放特效时间有多长
        float duration = 2f;
        mySequence0.AppendInterval(duration);

        mySequence0.AppendCallback(() =>
        {
            if (go)
            {
                //移除移动动画
                Singleton<ResourceManager>.Instance.ReleaseGameObject(go);      
            }
        });
        mySequence0.Play();
    }

    /// <summary>
    /// 显示请求加注界面
    /// </summary>
    /// <param name="chip"></param>
    void showAcceptBet(int chip)
	{
		if (betPanel)
		{
            // Marks an incoming request as pending so showAddBet refuses to open the send panel
            // until OK or Cancel clears it.
            isOtherAsking = true;
            betPanel.SetActive(true);
			GameManager.Instance.IsClickBetPanel = false;

            //设置按钮图片
            Util.GetChildComponent<Image>(betPanel.transform, "BtnOk").sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_yellow_n", CommonAtlasID.CommonSkin);
            Util.GetChildComponent<Image>(betPanel.transform, "Button").sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.CommonSkin);


            string str = "对方请求加注:金币x{0}";

			str = string.Format(str, chip);


			msgTxt.text = str;
			betPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(234, -183.6f);

			okTxt.text = "接 受";

			Vector3 fixLocV = arr.GetComponent<RectTransform>().localPosition;
			fixLocV.x = -103.5f;
			arr.GetComponent<RectTransform>().localPosition = fixLocV;



			type = 1;

			//判断平台币是否足够
			if (Singleton<PlayerModule>.Instance.Coin >= chip)
			{
				maxRejectTime = 30;
				setOkBtnEnabled(true);
			}
			else
			{
				maxRejectTime = 5;
				setOkBtnEnabled(false);
			}
				
			startRejectTime();
		}
		
	}

	/// <summary>
	/// 设置ok button的状态
	/// </summary>
	/// <param name="value"></param>
	void setOkBtnEnabled(bool value)
	{
		Image img = okBtn.GetComponent<Image>();
		okBtn.enabled = value;
		CommonFun.SetImgGreyState(img, !value);
	}

	void startRejectTime()
	{
		nowRejectTime = -1;
		CancelInvoke("updateRejectTimeText");
		// Any running countdown is cancelled first so restarting never doubles the tick rate; the
		// first tick runs at once, then one runs every second.
		InvokeRepeating("updateRejectTimeText",0,1);
	}
	void updateRejectTimeText()
	{
		nowRejectTime++;
		// With maxRejectTime 30 the labels read 30, 29, … 1, and the tick at nowRejectTime 30
		// stops the timer and rejects. The label ends at 0 because the value is clamped before the
		// text is set.
		if (nowRejectTime >= maxRejectTime)
		{
			CancelInvoke("updateRejectTimeText");
			nowRejectTime = maxRejectTime;

			onCancelClick();
		}

		cancelTxt.text = "拒绝(" + (maxRejectTime - nowRejectTime) + "S)";
	}

	#endregion

	#region 面板逻辑
	//隐藏加注面板
	public void hideBet()
	{
		if (betPanel) {
			betPanel.SetActive (false);
			// The flag is reset 0.05s later rather than here, so IsClickBetPanel, set true by the
			// button handlers, stays true briefly after the panel closes.
			Invoke ("ResetData", 0.05f);
		}
	}

	void ResetData()
	{
		GameManager.Instance.IsClickBetPanel = false;
	}

	//确认加注
	public void onOkClick()
	{
		// type 0 means the panel was opened to send a request, and type 1 means it answers the
		// opponent's request.
		GameManager.Instance.IsClickBetPanel = true;
		if (type == 0)
		{
            if (isAskingOther == true)
            {
                Singleton<UIManager>.Instance.ShowPanel(PanelID.InfoPanel, "请等待对方接受加注！");
                hideBet();
                return;
            }
			//发起加注
			//判断平台币是否足够
			if (Singleton<TableData>.Instance.CurRoomConfig != null && Singleton<PlayerModule>.Instance.Coin < Singleton<TableData>.Instance.CurRoomConfig.GamblePrice)
			{
				hideBet();
				return;
			}
            AudioManager.PlayEffect(SoundID.Sound53);
			isAskingOther = true;
			setBetState(1);
			//发送请求加注请求
			if (GameManager.Instance.AIMode == false)
			{
				NetService.Instance.Send(new game_add_chip_req_tos(), true);
			}
			else
			{
				//机器人模式
				CancelInvoke("robotRejectBet");
				Invoke("robotRejectBet",3);
				
			}
			
		}
		else
		{
            AudioManager.PlayEffect(SoundID.Sound53);
            //接受加注
            //1.隐藏倒计时
            isOtherAsking = false;
			CancelInvoke("updateRejectTimeText");

			//发送接受请求
			game_add_chip_decide_tos req = new game_add_chip_decide_tos ();
			req.Agree = true;
			NetService.Instance.Send (req,true);
		}

		hideBet();
	}

	//机器人不接受加注
	void robotRejectBet()
	{
		isAskingOther = false;
		Singleton<UIManager>.Instance.ShowPanel(PanelID.InfoPanel, "对方拒绝加注");
		// Recording the refusal in TableData makes later showAddBet calls stop at the refused
		// check.
		Singleton<TableData>.Instance.setOpponentRejectAddChip(true);
		setBetState(2);
		
	}

	//取消加注
	public void onCancelClick()
	{
		GameManager.Instance.IsClickBetPanel = true;

        AudioManager.PlayEffect(SoundID.Sound98);

        // Only an incoming request (type 1) sends a refusal to the server; in send mode Cancel
        // just closes the panel. The countdown also calls this handler when time runs out.
        if (type == 1)
		{
			//拒绝加注
            isOtherAsking = false;
			CancelInvoke("updateRejectTimeText");
			game_add_chip_decide_tos req = new game_add_chip_decide_tos ();
			req.Agree = false;
			NetService.Instance.Send (req,true);
		}
		hideBet();
		
	}
	#endregion

}
