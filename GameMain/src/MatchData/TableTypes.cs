/*
 * Defines a record for one pottable angle found by shot search, and a MonoBehaviour that shows or
 * hides a power bar, plays its animation and moves the cue back to where it stood at Awake.
 */
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// AI 找到的一个能打进的角度：袋口号、白球要到的位置、瞄准线与球到袋口方向的夹角
    /// </summary>
    public struct STHitInfo
    {
        public int hitPotNum;
        public Vector3 desPos;
        public float ang;
    }

    /// <summary>
    /// 旧的出杆力度条（对局用 ShotPowerScript；GameSceneInit 把 CueController.ShotPowerIndicator 设为 null）。
    /// 显示、收起，播放力度动画，杆回到原位。
    /// </summary>
    public class ShotPowerIndicator : MonoBehaviour
    {
        /// <summary>
        /// Captured once in Awake, before any drag moves the object. resetCue writes it back.
        /// </summary>
        Vector3 mStartPos;

        void Awake()
        {
            mStartPos = transform.localPosition;
        }

        public void playMakeVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        /// <summary>播放对手出杆的力度动画</summary>
        public void playShotPowerAnimation()
        {
            // Needs an Animation component on the same object that holds a clip named ShotPower.
            GetComponent<Animation>().Play("ShotPower");
        }

        /// <summary>松手：出杆后力度条收起</summary>
        public void MouseUp()
        {
            gameObject.SetActive(false);
        }

        public void deactivate()
        {
            gameObject.SetActive(false);
        }

        /// <summary>拉开的杆回到原位</summary>
        public void resetCue()
        {
            transform.localPosition = mStartPos;
        }
    }
}
