/*
 * Drives two in-game chat bubbles: seat 1 for the local player and seat 2 for everyone else. Start
 * subscribes OnEvent to three EventEngine events, and OnDestroy removes them. A DispatchChatMsg
 * payload is routed by msgType to preset text, raw text or an expression animation. Each is shown
 * for chatMsgMaxTime seconds through Invoke timers and then scaled away. Sending one's own message
 * starts a chatMaxTime cooldown, kept in ChatData.ChatCD and counted down once per second in
 * textChatTime. AI messages arrive through SendAIMsg and are re-dispatched as opponent messages,
 * so they follow the same display path.
 */
using System.Collections;
using System.Collections.Generic;
using Config;
using DG.Tweening;
using GameMain;
using QualeZo;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GameChatControllerScript : MonoBehaviour
{
    public GameObject btnChat;
    public Text textChatTime;
    public Image chatEmo1;
    public Image chatEmo2;
    public Image emoImg1;
    public Image emoImg2;
    public Image chatMsg1;
    public Image chatMsg2;
    public Text chatText1;
    public Text chatText2;
    public Image chatDisableImg;
    /// <summary>
    /// Seconds elapsed in the current cooldown. Each updateChatLeftTimeText tick adds one, and the
    /// value is clamped to chatMaxTime when the cooldown ends.
    /// </summary>
    private float nowChatDisableTime;
    /// <summary>
    /// Cooldown length in seconds after the local player sends. It is also how long destoryObj
    /// waits before destroying an expression prefab.
    /// </summary>
    public int chatMaxTime = 3;
    /// <summary>
    /// Seconds a text or custom-expression bubble stays up before its delayed hide method runs.
    /// </summary>
    public int chatMsgMaxTime = 3;

    /// <summary>
    /// Anchors for non-custom expression animations on seat 1 and seat 2. No bubble timer hides
    /// these, so their prefabs disappear only through destoryObj.
    /// </summary>
    public Transform VipEmo1;
    public Transform VipEmo2;

    private SkeletonGraphic skeletonGraphic;

    void Start()
    {
        Singleton<EventEngine>.Instance.AddEventListener(EventID.DispatchChatMsg, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.disableOtherChat, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.SendAIMsg, OnEvent);

        // Clears the cooldown flag in the shared ChatData singleton so this view starts with chat
        // available.
        Singleton<ChatData>.Instance.ChatCD = false;

        setBtnChatEnaled(true);

        // hideChat also hides PanelID.Chat, so the chat panel starts closed.
        hideChat();

        // Shows the current mute-other-chat state before any disableOtherChat event arrives.
        setChatDisableImgActive(GameManager.Instance.IsDiableOtherChat);

        textChatTime.gameObject.SetActive(false);

    }

    private void OnDestroy()
    {
        // With no arguments, CancelInvoke stops every pending Invoke and InvokeRepeating on this
        // component, including the countdown, the bubble hide timers and resetIndex.
        CancelInvoke();
        // The listeners must be removed so the singleton EventEngine stops calling OnEvent on this
        // destroyed component.
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.DispatchChatMsg, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.disableOtherChat, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.SendAIMsg, OnEvent);
    }

    /// <summary>
    /// 隐藏聊天内容
    /// </summary>
    private void hideChat()
    {
        hideChatEmo(1);
        hideChatEmo(2);

        hideChatTxt(1);
        hideChatTxt(2);

        Singleton<UIManager>.Instance.HidePanel(PanelID.Chat);
    }

    /// <summary>
    /// 消息管理器
    /// </summary>
    /// <param name="nEventID"></param>
    /// <param name="content"></param>
    private void OnEvent(object nEventID, object content)
    {
        EventID eventID = (EventID)nEventID;
        switch (eventID)
        {
            case EventID.DispatchChatMsg:
                ChatMsgToC data = (ChatMsgToC)content;
                // isMy picks the bubble: seat 1 for the local player and seat 2 for any other
                // sender.
                int seatIndex = data.isMy ? 1 : 2;

                if (data.isMy)
                {
                    // Only the local player's own messages start the cooldown; opponent and AI
                    // messages do not.
                    startChatTime();
                }

                showChatMsg(seatIndex, data);
                break;
            case EventID.disableOtherChat:
                setChatDisableImgActive((bool)content);
                break;
            case EventID.SendAIMsg:
                // The payload is an object array of {type, message}. args[0] is unboxed as an int
                // and args[1] is turned into text with ToString. A null or shorter array is
                // ignored.
                var args = (object[])content;
                if (args != null && args.Length >= 2)
                {
                    _AISendMsg((int)args[0], args[1].ToString());
                    // Two seconds after each AI message, resetIndex clears
                    // GameManager.IsPlayAIMsg2.
                    Invoke(nameof(resetIndex), 2.0f);
                }
                break;
            default:
                break;
        }
    }
    //重置Ai发送表情的索引
    private void resetIndex()
    {
        GameManager.Instance.IsPlayAIMsg2 = false;
    }

    private void setChatDisableImgActive(bool value)
    {
        // The null guard lets the component run without a mute image assigned; Start and the
        // disableOtherChat event both come through here.
        if (chatDisableImg != null)
        {
            chatDisableImg.gameObject.SetActive(value);
        }
    }

    private void startChatTime()
    {
        Singleton<ChatData>.Instance.ChatCD = true;

        textChatTime.text = chatMaxTime + "S";

        setBtnChatEnaled(false);

        nowChatDisableTime = 0f;

        // Cancelling first keeps a single countdown when a message is sent mid-cooldown. Otherwise
        // two repeats would each add a second per tick.
        CancelInvoke("updateChatLeftTimeText");
        // The first tick comes after one second and then every second. With chatMaxTime 3 the
        // label reads 3S, then 2S, 1S and 0S, and the cooldown clears on the third tick.
        InvokeRepeating("updateChatLeftTimeText", 1f, 1f);
    }

    private void updateChatLeftTimeText()
    {
        nowChatDisableTime++;

        // At the limit the flag is cleared, the repeat stops and the value is clamped. With
        // chatMaxTime 0 the first tick would reach 1, and without the clamp the label would read
        // -1S.
        if (nowChatDisableTime >= chatMaxTime)
        {
            Singleton<ChatData>.Instance.ChatCD = false;

            CancelInvoke("updateChatLeftTimeText");

            nowChatDisableTime = chatMaxTime;

            setBtnChatEnaled(true);
        }

        textChatTime.text = (chatMaxTime - nowChatDisableTime) + "S";
    }

    /// <summary>
    /// 全局消息管理器
    /// </summary>
    /// <param name="seatIndex"></param>
    /// <param name="data"></param>
    private void showChatMsg(int seatIndex, ChatMsgToC data)
    {
        // Collapses the container above chatEmo1 at once so new content pops in with the scale-up
        // at the end. An early return below leaves it at scale 0 until the next message.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(0, 0);
        // When IsCanShowMsg is false, opponent messages are filtered. msgType 99 is always
        // dropped; other types are dropped only when the numeric id is in the 100s, for example
        // 105 / 100 = 1.
        if (data.msgType == 99)
        {
            if (GameManager.Instance.IsCanShowMsg == false && seatIndex == 2)
            {
                return;
            }
        }
        else
        {
            if (GameManager.Instance.IsCanShowMsg == false && seatIndex == 2)
            {
                if ((int.Parse(data.msg) / 100 == 1)
                    || (int.Parse(data.msg) / 100 == 1))
                {
                    return;
                }
            }
        }
        // msgType 0 is a ChatText id shown as preset text, 99 is shown as raw text, and any other
        // type is a ChatExpression id.
        if (data.msgType == 0)
        {
            showChatTxt(seatIndex, data.msg);
        }
        else if (data.msgType == 99)
        {
            showChatPlayerText(seatIndex, data.msg);
        }
        else
        {
            TableManager.Instance.GetTableItem<ChatExpression>(uint.Parse(data.msg));
            // Expression ids 300 to 399 (for example 312 / 100 = 3) use repeated playback instead
            // of a single showChatEmo call.
            if ((int.Parse(data.msg) / 100 == 3))
            {
                PlayAnimX10(seatIndex, data);
            }
            else
            {
                showChatEmo(seatIndex, data);
            }
        }
        // Scales the container back to 1 over 0.3 s; the hide methods shrink the same transform to
        // 0 before deactivating a bubble.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(1, 0.3f);
    }
    private void PlayAnimX10(int seatIndex, ChatMsgToC data)
    {
        // The sequence calls showChatEmo, waits 10 * 0.01 = 0.1 s and loops 10 times. The prefab
        // is therefore created ten times about 0.1 s apart, each copy with its own destoryObj
        // timer.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            showChatEmo(seatIndex, data);
        });
        sequence.AppendInterval(10 * 0.01f);
        sequence.SetLoops(10);
    }
    /// <summary>
    /// 表情消息管理器
    /// </summary>
    /// <param name="seatIndex"></param>
    /// <param name="data"></param>
    private void showChatEmo(int seatIndex, ChatMsgToC data)
    {
        // Unknown ids return before any prefab is loaded or sound is played.
        ChatExpression item = TableManager.Instance.GetTableItem<ChatExpression>(uint.Parse(data.msg));
        if (item == null)
        {
            return;
        }
        GameObject obj = null;
        string pictureName = item.Icon;
        // The prefab path comes from item.Icon; for example, Icon abc gives
        // common/prefab/chatanimations/abc.prefab.
        string path = "common/prefab/chatanimations/" + pictureName + ".prefab";
        obj = Singleton<ResourceManager>.Instance.createPrefab(path);
        // Voice strings of length 0 or 1 are skipped; longer ones name an mp3 under
        // packres/sound/chat.
        if (item.Voice.Length > 1)
        {
            AudioManager.PlayEffect("packres/sound/chat/" + item.Voice + ".mp3");
        }

        if (seatIndex == 1)
        {
            // msgType 1 loops the animation inside the seat's bubble and schedules the bubble to
            // hide. Other types play it once on the VipEmo anchor and leave the bubble alone.
            if (data.msgType == 1)
            {
                //自定义表情
                chatEmo1.transform.GetComponent<RectTransform>().localScale = Vector3.one;

                chatEmo1.gameObject.SetActive(true);

                CancelInvoke("hideChatEmo1");
                Invoke("hideChatEmo1", chatMsgMaxTime);

                // The static emoImg1 placeholder stays hidden while the animation plays;
                // hideChatEmo1 shows it again.
                emoImg1.gameObject.SetActive(false);

                obj.transform.SetParent(chatEmo1.transform);
                obj.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;

                obj.gameObject.SetActive(true);
                SkeletonGraphic skeletonGraphic = obj.GetComponent<SkeletonGraphic>();

                // Initialize(true) prepares the Spine graphic on this freshly created instance
                // before the animation track is set on track 0.
                skeletonGraphic.Initialize(true);
                var animationName = "animation";
                skeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
                skeletonGraphic.AnimationState.TimeScale = 1f;
                // The prefab is destroyed after chatMaxTime seconds, whenever the bubble itself
                // hides after chatMsgMaxTime.
                StartCoroutine(destoryObj(obj));
                skeletonGraphic.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                obj.transform.SetParent(VipEmo1);

                obj.transform.GetComponent<RectTransform>().localScale = new Vector3(0.85f, 0.85f, 1);
                obj.transform.GetComponent<RectTransform>().localPosition = Vector3.zero;
                obj.transform.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 0);

                obj.gameObject.SetActive(true);
                var skeletonGraphic = obj.GetComponent<SkeletonGraphic>();
                skeletonGraphic.Initialize(true);
                var animationName = "animation";
                skeletonGraphic.AnimationState.SetAnimation(0, animationName, false);
                skeletonGraphic.AnimationState.TimeScale = 1f;
                StartCoroutine(destoryObj(obj));
                skeletonGraphic.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
            }
        }
        else
        {
            if (data.msgType == 1)
            {
                //自定义表情
                chatEmo2.transform.GetComponent<RectTransform>().localScale = Vector3.one;

                chatEmo2.gameObject.SetActive(true);

                CancelInvoke("hideChatEmo2");
                Invoke("hideChatEmo2", chatMsgMaxTime);

                emoImg2.gameObject.SetActive(false);

                obj.transform.SetParent(chatEmo2.transform);
                obj.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;

                obj.gameObject.SetActive(true);

                SkeletonGraphic skeletonGraphic = obj.GetComponent<SkeletonGraphic>();

                skeletonGraphic.Initialize(true);
                var animationName = "animation";
                skeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
                skeletonGraphic.AnimationState.TimeScale = 1f;
                StartCoroutine(destoryObj(obj));
                skeletonGraphic.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                obj.transform.SetParent(VipEmo2);
                // The negative X scale mirrors the opponent's animation horizontally, which the
                // seat 1 branch does not do.
                obj.transform.GetComponent<RectTransform>().localScale = new Vector3(-0.85f, 0.85f, 1);
                obj.transform.GetComponent<RectTransform>().localPosition = Vector3.zero;

                obj.gameObject.SetActive(true);
                var skeletonGraphic = obj.GetComponent<SkeletonGraphic>();
                skeletonGraphic.Initialize(true);
                var animationName = "animation";
                obj.transform.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 0);
                skeletonGraphic.AnimationState.SetAnimation(0, animationName, false);
                skeletonGraphic.AnimationState.TimeScale = 1f;       
                StartCoroutine(destoryObj(obj));
                skeletonGraphic.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Waits chatMaxTime seconds and then destroys the given object at once. The parameter shadows
    /// the component's own gameObject property, so only the passed object is destroyed.
    /// </summary>
    public IEnumerator destoryObj(GameObject gameObject)
    {
        yield return new WaitForSeconds(chatMaxTime);
        GameObject.DestroyImmediate(gameObject);
    }

    private void hideChatEmo1()
    {
        // Invoked from showChatEmo: it shrinks the container over 0.3 s and only then hides bubble
        // 1 and restores emoImg1.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(()=> {
            Debug.Log("隐藏表情1");

            hideChatEmo(1);
            emoImg1.gameObject.SetActive(true);
        });
    }

    private void hideChatEmo2()
    {
        // Runs the same shrink-then-hide sequence for seat 2 and then restores emoImg2.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() => {

            Debug.Log("隐藏表情2");

            hideChatEmo(2);
            emoImg2.gameObject.SetActive(true);
        });
    }

    private void hideChatEmo(int seatIndex)
    {
        GameObject chatEmo = null;
        if (seatIndex == 1)
        {
            // Unity's overloaded bool check makes an unassigned or destroyed Image skip the hide.
            if (chatEmo1)
            {
                chatEmo = chatEmo1.gameObject;
            }
        }
        else
        {
            if (chatEmo2)
            {
                chatEmo = chatEmo2.gameObject;
            }
        }

        if (chatEmo)
        {
            chatEmo.SetActive(false);
        }
    }

    private void showChatPlayerText(int seatIndex, string msg)
    {
        Image chatMsg;
        Text chatText;
        // Restarting the named Invoke keeps one hide timer per seat, so a newer message gets the
        // full chatMsgMaxTime from its arrival.
        if (seatIndex == 1)
        {
            chatMsg = chatMsg1;
            chatText = chatText1;
            CancelInvoke("hideChatTxt1");
            Invoke("hideChatTxt1", chatMsgMaxTime);
        }
        else
        {
            chatMsg = chatMsg2;
            chatText = chatText2;
            CancelInvoke("hideChatTxt2");
            Invoke("hideChatTxt2", chatMsgMaxTime);
        }

        if (chatMsg)
        {
            chatMsg.gameObject.SetActive(true);

            string showTxt = msg;

            chatText.text = "";

            // Wraps raw text by width units: characters above 127 count 2, others count 1. A
            // newline is added once the count reaches singleLength, so 14 wide characters or 28
            // ASCII letters fill a line.
            int length = 0;
            foreach (var item in showTxt)
            {
                if (item > 127)
                {
                    length = length + 2;
                }
                else
                {
                    length = length + 1;
                }
                strLists.Add(item.ToString());
                if (length >= singleLength)
                {
                    length = 0;
                    strLists.Add("\n");
                }
            }

            foreach (var item in strLists)
            {
                chatText.text += item;
            }
            // Clearing the field-level list keeps the next message from repeating this one's
            // characters.
            strLists.Clear();

            RectTransform rectTransform = chatText.GetComponent<RectTransform>();

            // Forcing a layout rebuild makes rect.size and preferredWidth reflect the new text in
            // this same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            Vector2 size = rectTransform.rect.size;
            float preferVal = chatText.preferredWidth;
            // Width is the preferred width plus 15, with a floor of 100: preferred 60 gives 100,
            // and preferred 200 gives 215. Height is set back to the rebuilt height.
            preferVal += 15;
            if (preferVal < 100)
            {
                preferVal = 100;
            }
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferVal);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }
    }

    /// <summary>
    /// Scratch buffer for showChatPlayerText, filled and cleared within one call.
    /// </summary>
    List<string> strLists = new List<string>();

    /// <summary>
    /// Width units per line before showChatPlayerText inserts a newline.
    /// </summary>
    private int singleLength = 28;

    /// <summary>
    /// 消息管理器
    /// </summary>
    /// <param name="seatIndex"></param>
    /// <param name="msg"></param>
    private void showChatTxt(int seatIndex, string msg)
    {
        // msg must parse as a uint ChatText id. An unknown id returns before any hide timer
        // starts, so the current bubble keeps its old schedule.
        ChatText item = TableManager.Instance.GetTableItem<ChatText>(uint.Parse(msg));
        if (item == null)
        {
            return;
        }
        Image chatMsg;
        Text chatText;
        if (seatIndex == 1)
        {
            chatMsg = chatMsg1;
            chatText = chatText1;
            CancelInvoke("hideChatTxt1");
            Invoke("hideChatTxt1", chatMsgMaxTime);
        }
        else
        {
            chatMsg = chatMsg2;
            chatText = chatText2;
            CancelInvoke("hideChatTxt2");
            Invoke("hideChatTxt2", chatMsgMaxTime);
        }

        if (chatMsg)
        {
            chatMsg.gameObject.SetActive(true);

            if (item.Voice.Length > 1)
            {
                AudioManager.PlayEffect("packres/sound/chat/" + item.Voice + ".mp3");
            }

            // The shown string comes from the table row's Name through ReturnTxt, not from msg.
            chatText.text = item.Name.ReturnTxt();

            RectTransform rectTransform = chatText.GetComponent<RectTransform>();

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            Vector2 size = rectTransform.rect.size;
            float preferVal = chatText.preferredWidth;
            // Uses the same sizing rule as raw text: preferred width plus 15, never below 100.
            preferVal += 15;
            if (preferVal < 100)
            {
                preferVal = 100;
            }
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferVal);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }
    }

    private void hideChatTxt1()
    {
        // Shrinks the container above chatEmo1 over 0.3 s and hides text bubble 1 only in the
        // completion callback.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() => {
            hideChatTxt(1);
        });
    }

    private void hideChatTxt2()
    {
        // Same shrink-then-hide sequence for text bubble 2.
        chatEmo1.gameObject.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() => {
            hideChatTxt(2);
        });
    }

    private void hideChatTxt(int seatIndex)
    {
        GameObject txt = null;
        if (seatIndex == 1)
        {
            if (chatMsg1)
            {
                txt = chatMsg1.gameObject;
            }
        }
        else
        {
            if (chatMsg2)
            {
                txt = chatMsg2.gameObject;
            }
        }

        if (txt != null)
        {
            txt.SetActive(false);
        }
    }

    /// <summary>
    /// 设置聊天按钮是否可用
    /// </summary>
    /// <param name="value"></param>
    private void setBtnChatEnaled(bool value)
    {
    }

    /// <summary>
    /// 显示聊天面板
    /// </summary>
    public void showChatPanel()
    {
        // PVE and video modes never open the chat panel, and neither does an active guide; the
        // click sound plays only when the panel actually opens.
        if (GameManager.Instance.GameMode == GameMode.SnkPve ||
            GameManager.Instance.GameMode == GameMode.FiveFlowerPve ||
            GameManager.Instance.GameMode == GameMode.NinePve ||
            GameManager.Instance.GameMode == GameMode.SnkVideo ||
            GameManager.Instance.GameMode == GameMode.FiveFlowerVideo ||
            GameManager.Instance.GameMode == GameMode.NineVideo)
        {
            return;
        }
        if (Singleton<GuideManager>.Instance.IsGuide)
        {
            return;
        }
        AudioManager.PlayEffect(SoundID.ButtonClick);

        Singleton<UIManager>.Instance.ShowPanel(PanelID.Chat);
    }

    /// <summary>
    /// AI给对面发送消息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="msg"></param>
    private void _AISendMsg(int type, string msg)
    {
        // Unity's null check skips dispatch once this object is destroyed. The message goes out
        // with isMy false, so OnEvent shows it on seat 2 without starting the cooldown.
        if (gameObject)
        {
            Singleton<UIManager>.Instance.HidePanel(PanelID.Chat);
            ChatMsgToC data = new ChatMsgToC();
            data.msgType = type;
            data.msg = msg;
            data.isMy = false;

            Singleton<EventEngine>.Instance.DispatchEvent(EventID.DispatchChatMsg, data);
        }
    }

    void Update()
    {
    }
}
