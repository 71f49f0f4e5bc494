/*
 * Holds the PvE level configuration types and the runtime state of the current chapter and level,
 * plus helpers that turn config values into display text. Pot numbers 1–6 are real pockets and 7–8
 * name pocket groups; mPotNames and mSpecialPots are indexed by that number, with index 0 unused.
 * ReturnToBallPosData splits a level's BallPos string into ball numbers and leaves each position
 * as raw "x,y" text.
 */
using System.Collections.Generic;
using QualeZo;
using UnityEngine.UI;

namespace Config
{
    /// <summary>
    /// 闯关（教学）的一关。位置写成 "x,y"；BallPos 为 "球号:x,y" 以 ";" 隔开（球号 0 是白球）；
    /// StarType 为三颗星的条件类型 "a,b,c"，StarSpecific2/3 为第二、三颗星的参数 "参数1" 或 "参数1:参数2"
    /// </summary>
    public class PveLevel : TableItem
    {
        /// <summary>关卡序号</summary>
        public int OrderId;
        /// <summary>0 普通关，3 彩金关</summary>
        public int PveMode;
        /// <summary>1：自己打全色球</summary>
        public int GoalBall;
        public string BallPos;
        public string RedPos;
        /// <summary>开局白球位置，"null" 或空为不指定</summary>
        public string StartShotPos;
        public string StarType;
        public string StarSpecific2;
        public string StarSpecific3;
        /// <summary>可用的道具 id，以 "," 隔开</summary>
        public string ToolsID;
        /// <summary>试用的球杆，0 为不试用</summary>
        public int CueID;
    }

    /// <summary>闯关的一章</summary>
    public class PveSection : TableItem
    {
    }
}

namespace GameMain
{
    /// <summary>
    /// 关卡配置里一颗球的摆放：球号和位置 "x,y"
    /// </summary>
    public class BallPosData
    {
        public int ballIndex;
        public string pos;
    }

    /// <summary>
    /// 闯关数据：当前的章、关、彩金关，关卡条件文字里的数字和袋口。
    /// 袋口号同球桌的 Pot1..Pot6：1 左上、2 左下、3 右上、4 上中、5 右下、6 下中；
    /// 特殊袋口 7 为中袋（4、6）、8 为角袋（1、2、3、5）。
    /// </summary>
    public class PveData
    {
        public static PveData Instance
        {
            get { return Singleton<PveData>.Instance; }
        }

        static readonly string[] mPotNames = { "", "左上袋", "左下袋", "右上袋", "上中袋", "右下袋", "下中袋", "中袋", "角袋" };
        static readonly string[] mSpecialPots = { "", "", "", "", "", "", "", "4,6", "1,2,3,5" };
        static readonly string[] mDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        public Config.PveSection CurrSection;
        public Config.PveLevel CurrConfig;
        public Config.Bonus CurrBonusConfg;

        /// <summary>这一关剩下的出杆次数（红心）</summary>
        public int HeartNum;
        /// <summary>从结算面板回到选关</summary>
        public bool IsInToPveSelectByEndPanel;

        /// <summary>各关（按 OrderId）已得的星数</summary>
        public readonly Dictionary<int, int> LevelStars = new Dictionary<int, int>();

        /// <summary>当前关已得的星数，没打过为 0</summary>
        public int GetCurCofigStar()
        {
            int star;
            // A level missing from LevelStars leaves star at its default 0; CurrConfig must be set
            // before calling.
            LevelStars.TryGetValue(CurrConfig.OrderId, out star);
            return star;
        }

        /// <summary>0 到 99 的数字写成中文，如 "3" 为 "三"，"12" 为 "十二"，"20" 为 "二十"</summary>
        public string PveChinesNum(string num)
        {
            // num must parse as an integer from 0 to 99, since the digit lookups index mDigits
            // directly.
            int n = int.Parse(num);
            if (n < 10)
            {
                return mDigits[n];
            }
            // A tens digit of 1 is dropped and a zero units digit is omitted: 12 gives "十"+"二", 20
            // gives "二"+"十", 35 gives "三十五".
            return (n / 10 == 1 ? "" : mDigits[n / 10]) + "十" + (n % 10 == 0 ? "" : mDigits[n % 10]);
        }

        /// <summary>袋口（或特殊袋口）的名字，不认识的号为 ""</summary>
        public string SetPointTxt(int pot)
        {
            // Index 0 and numbers past 8 give "", while 7 and 8 return the group names rather than
            // a single pocket.
            return pot >= 1 && pot < mPotNames.Length ? mPotNames[pot] : "";
        }

        /// <summary>袋口（或特殊袋口）的图标</summary>
        public void SetPointSprite(Image image, int pot)
        {
            // The sprite is looked up by a name built from the number, so pot 3 uses "icon_dai_3".
            image.sprite = ResourceManager.Instance.getSpriteFromAtlas("icon_dai_" + pot);
        }

        /// <summary>配置里写成字符串的袋口的名字</summary>
        public string PveSpecialBag(string pot)
        {
            return SetPointTxt(int.Parse(pot));
        }

        /// <summary>特殊袋口换成它包含的袋口号，以 "," 隔开，如 "7" 为 "4,6"；普通袋口原样</summary>
        public string PveSpecialPacket2Normal(string pot)
        {
            int n;
            // Only 7 and 8 have non-empty entries; 1–6, out-of-range numbers and text that is not
            // a number all come back unchanged.
            if (int.TryParse(pot, out n) && n >= 0 && n < mSpecialPots.Length && mSpecialPots[n] != "")
            {
                return mSpecialPots[n];
            }
            return pot;
        }

        /// <summary>读关卡的 BallPos："0:-2.8,-1.2;3:1.5,0.4" 为白球和 3 号球的位置</summary>
        public List<BallPosData> ReturnToBallPosData(string ballPos)
        {
            List<BallPosData> list = new List<BallPosData>();
            // Empty entries are dropped, so a trailing ";" is harmless; each remaining entry must
            // contain a colon.
            foreach (string entry in ballPos.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = entry.IndexOf(':');
                BallPosData data = new BallPosData();
                // For "3:1.5,0.4" the colon is at index 1, giving ballIndex 3 and pos "1.5,0.4".
                data.ballIndex = int.Parse(entry.Substring(0, colon));
                data.pos = entry.Substring(colon + 1);
                list.Add(data);
            }
            return list;
        }
    }
}
