/*
 * Tracks tutorial (guide) state. ShowTargetGuide looks up a step row by id in the GuideTarget
 * table, stores it as the current step and dispatches it as an event. A missing row ends the guide
 * through CloseGuide, which resets the step state. The public operation flags below are read by
 * other code to decide what is open; CloseGuide leaves them unchanged.
 */
using System.Collections.Generic;
using Config;
using QualeZo;

namespace GameMain
{
    /// <summary>
    /// 新手引导：默认关闭，桌台在需要时打开（IsGuide）。引导的每一步是 GuideTarget 表的一行，
    /// 显示一步时发 EVENT_RIZHONG_TIPS_ADD_TARGET（内容为这一行）；表里没有的下一步即引导结束。
    /// 不在引导里时，各项操作都开放。
    /// </summary>
    public class GuideManager
    {
        public static GuideManager Instance
        {
            get { return Singleton<GuideManager>.Instance; }
        }

        /// <summary>正在新手引导</summary>
        public bool IsGuide;
        /// <summary>不是真的引导，但按引导的流程显示</summary>
        public bool isFakeGuide;
        /// <summary>当前一步的 Id</summary>
        public int GuideID;
        /// <summary>当前一步，没有为 null</summary>
        public GuideTarget CurrGuideConfig;
        /// <summary>第 14 步（球的界面）还要等的出杆次数</summary>
        public int IsShowBallUINext;

        // 引导中开放的操作
        /// <summary>计时</summary>
        public bool TableTime = true;
        /// <summary>点台面瞄准</summary>
        public bool IsAimTable = true;
        /// <summary>微调</summary>
        public bool IsTrimTable = true;
        /// <summary>桌台上的按钮（头像、加注）</summary>
        public bool TableCueBtn = true;
        /// <summary>出杆后进入下一步</summary>
        public bool IfNextTarget = true;
        /// <summary>显示球杆时用引导的角度</summary>
        public bool IsBestAngle;
        /// <summary>显示球杆时转向目标</summary>
        public bool IsAutoAngle = true;

        /// <summary>引导的球上点一下后球杆转到的角度（z 轴）</summary>
        public float BestAngle = 90f;
        /// <summary>八球引导里瞄准的一步：分完球色时还没到这步就进到下一步</summary>
        public int PvpAimTargetID = 14;
        /// <summary>闯关引导里把球杆放平的一步</summary>
        public int PveCueParallelTargetID = 3;
        /// <summary>显示后过 PveDelayTime 秒自己进到下一步的步</summary>
        public List<int> PveDelayIDList = new List<int>();
        public float PveDelayTime = 2f;

        /// <summary>显示第 id 步；表里没有这一步则引导结束</summary>
        public void ShowTargetGuide(int id)
        {
            GuideTarget target = TableManager.Instance.GetTableItem<GuideTarget>((uint)id);
            // A null row means there is no such step, so the guide closes instead of showing
            // anything and GuideID becomes 0.
            if (target == null)
            {
                CloseGuide();
                return;
            }
            GuideID = id;
            CurrGuideConfig = target;
            // Listeners receive the GuideTarget row itself as the event content.
            EventEngine.Instance.DispatchEvent(EventID.EVENT_RIZHONG_TIPS_ADD_TARGET, target);
        }

        /// <summary>id 大于 0 时从第 id 步开始，否则显示当前一步的下一步</summary>
        public void ShowNextTargetGuide(int id = 0)
        {
            // Example: with GuideID 5 and no argument this shows step 6, while
            // ShowNextTargetGuide(3) jumps to step 3 whatever the current step is. After
            // CloseGuide, GuideID is 0, so the next call without an argument starts at step 1.
            ShowTargetGuide(id > 0 ? id : GuideID + 1);
        }

        /// <summary>结束引导</summary>
        public void CloseGuide()
        {
            // Only the step state is reset; operation flags such as TableTime, IsAimTable and
            // IsBestAngle keep whatever values they had.
            IsGuide = false;
            isFakeGuide = false;
            GuideID = 0;
            CurrGuideConfig = null;
            IsShowBallUINext = 0;
        }
    }
}
