namespace Config
{
    // 配置表的行。文字列写成 "中文|English"，由 CommonFun.ReturnTxt 按语言取一段。
    // Type、ModeType 是逗号分隔的玩法编号，"0" 为全部（见 GameBroadcastController.isShowBroadcastByType）。

    /// <summary>击球播报（进球特效），Id 即 EBroadcastEffect</summary>
    public class PotFeedback : TableItem
    {
        public string NamePot;
        /// <summary>"effect_&lt;n&gt;"，n 是特效图与成就图标的编号</summary>
        public string Effect;
        /// <summary>"组1|组2"，组内逗号分隔随机取一个；第一组的 "0" 为不放音效</summary>
        public string Sound;
        /// <summary>同时出现时 Order 大的优先</summary>
        public int Order;
        public string Type;
        public string ModeType;
        /// <summary>成就加的经验</summary>
        public int ExpAdd;
    }

    /// <summary>弹窗提示，Id 即 EBroadcastWarnTip；文字里的 "@$@" 换成参数</summary>
    public class Broadcast1 : TableItem
    {
        public string BroadcastName;
        public int Order;
        public string Type;
        public string ModeType;
    }

    /// <summary>右下角气泡消息，Id 即 EBroadcastMessage；文字里的 "@$@" 换成参数</summary>
    public class Broadcast2 : TableItem
    {
        public string BroadcastName;
        public string Type;
        public string ModeType;
    }

    /// <summary>道具</summary>
    public class Item : TableItem
    {
        public string Name;
        public string Des;
    }

    /// <summary>球杆；EffectId 逗号分隔，第二段是拖尾特效名，空为没有拖尾</summary>
    public class Cue : TableItem
    {
        public string EffectId;
        /// <summary>1：高级瞄准，瞄准时不画目标球的走向线</summary>
        public int LevelAim;
    }

    /// <summary>彩金关卡，Id 即闯关关卡的 OrderId</summary>
    public class Bonus : TableItem
    {
        /// <summary>开局的出杆次数（红心）</summary>
        public int InitialShot;
        /// <summary>奖励的道具 Id</summary>
        public int Award;
    }

    /// <summary>房间</summary>
    public class Room : TableItem
    {
        /// <summary>加注一次的金币</summary>
        public int GamblePrice;
        /// <summary>赢一局的奖励金币</summary>
        public int RewardMoney;
        /// <summary>1：退出房间后检查是否提示补充金币</summary>
        public int AddCoin;
        /// <summary>0 为免费场，1 为金币场</summary>
        public int PriceTye;

        public uint RoomId
        {
            get { return (uint)Id; }
        }
    }

    /// <summary>新手引导的一步：指向名为 Widget 的物体；EventId 为 1 的一步要等事件完成，重进时再显示这一步</summary>
    public class GuideTarget : TableItem
    {
        public string Widget;
        public int EventId;

        public int TargetId
        {
            get { return Id; }
        }
    }

    /// <summary>聊天快捷语；Voice 为语音名，一个字符以下为没有语音</summary>
    public class ChatText : TableItem
    {
        public string Name;
        public string Voice;
    }

    /// <summary>聊天表情；Icon 为表情动画预制体名，Voice 同 ChatText</summary>
    public class ChatExpression : TableItem
    {
        public string Icon;
        public string Voice;
    }
}
