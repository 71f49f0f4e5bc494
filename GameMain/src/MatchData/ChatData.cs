using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 聊天面板的页签
    /// </summary>
    public enum ChatTabType
    {
        /// <summary>没有选页签</summary>
        ChatTabType_Type_Non = 0,
    }

    /// <summary>
    /// 桌上的一条聊天：msgType 决定 msg 的意思（快捷语 id、表情 id、99 为玩家自己写的字），
    /// isMy 为自己发的
    /// </summary>
    public class ChatMsgToC
    {
        public int msgType;
        public string msg;
        public bool isMy;
    }

    /// <summary>
    /// 聊天状态：发送冷却中、聊天面板当前的页签
    /// </summary>
    public class ChatData
    {
        public static ChatData Instance
        {
            get { return Singleton<ChatData>.Instance; }
        }

        /// <summary>发送冷却中，冷却完前不能再发</summary>
        public bool ChatCD;
        public ChatTabType CurChatType;
    }
}
