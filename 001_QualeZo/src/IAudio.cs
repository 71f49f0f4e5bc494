using UnityEngine;
namespace QualeZo
{
    /// <summary>
    /// Music and effects have separate play, stop and mute calls, and Mute covers both together. UI
    /// effects are addressed by the same name string in PlayUIEffect and StopUIEffect. volume
    /// defaults to 1.
    /// </summary>
    public interface IAudio
    {
        /// <summary>
        /// 设置监听
        /// </summary>
        /// <param name="listener"></param>
        void SetListener(AudioListener listener);

        /// <summary>
        /// 播放音乐
        /// </summary>
        /// <param name="strMusic"></param>
        void PlayMusic(string strMusic);

        /// <summary>
        /// 播放UI音效
        /// </summary>
        /// <param name="strEffect"></param>
        /// <param name="callback"></param>
        /// <param name="volume"></param>
        void PlayUIEffect(string strEffect,System.Action callback,float volume=1);

        /// <summary>
        /// 停止所有音效
        /// </summary>
        void StopAllEffect();

        /// <summary>
        /// 停止音乐
        /// </summary>
        void StopMusic();

        /// <summary>
        /// 停止UI播放
        /// </summary>
        /// <param name="strEffect"></param>
        void StopUIEffect(string strEffect);

        /// <summary>
        /// 全部静音
        /// </summary>
        /// <param name="mute"></param>
        void Mute(bool mute);

        /// <summary>
        /// 音乐静音
        /// </summary>
        /// <param name="mute"></param>
        void MuteMusic(bool mute);

        /// <summary>
        /// 音效静音
        /// </summary>
        /// <param name="mute"></param>
        void MuteEffect(bool mute);
    }
}
