using System.IO;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 大厅选模式的替身：本项目没有大厅界面。启动流程走完后（第一次 UpdateGameMain）读一次
    /// persistentDataPath/hall.txt 里的模式名（Player 按设置写入），交给 GameManager.SetMode，
    /// 再像大厅那样派发 EventID.GameModeChanged，TableInit 收到后进对局。没有这个文件就不开局。
    /// </summary>
    public class HallStandIn
    {
        bool mDone;

        /// <summary>每帧调用，只在第一次做事</summary>
        public void Tick()
        {
            if (mDone)
            {
                return;
            }
            mDone = true;
            string path = Application.persistentDataPath + "/hall.txt";
            if (!File.Exists(path))
            {
                return;
            }
            string modeName = File.ReadAllText(path).Trim();
            if (!GameManager.Instance.SetMode(modeName))
            {
                Log.Error("HallStandIn: unknown mode " + modeName);
                return;
            }
            Log.Info("HallStandIn: mode " + modeName + " on table " + GameManager.Instance.GameMode);
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.GameModeChanged, GameManager.Instance.GameMode);
        }
    }
}
