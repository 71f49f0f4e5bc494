using System;
using System.Collections.Generic;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 声音：按 SoundID 或声音文件路径播放，交给 IAudio 的实现 AudioPlayer
    /// </summary>
    public static class AudioManager
    {
        static readonly AudioPlayer mAudio = new AudioPlayer();

        public static AudioPlayer Audio
        {
            get { return mAudio; }
        }

        /// <summary>SoundID 的声音文件</summary>
        static string GetPath(SoundID id)
        {
            return "packres/sound/" + id + ".mp3";
        }

        public static void PlayEffect(SoundID id, Action callback = null, float volume = 1f)
        {
            mAudio.PlayUIEffect(GetPath(id), callback, volume);
        }

        public static void PlayEffect(string path, Action callback = null, float volume = 1f)
        {
            mAudio.PlayUIEffect(path, callback, volume);
        }

        public static void StopUIEffect(SoundID id)
        {
            mAudio.StopUIEffect(GetPath(id));
        }

        public static void PlayMusic(SoundID id)
        {
            mAudio.PlayMusic(GetPath(id));
        }
    }

    /// <summary>
    /// IAudio 的实现。没有音频设备也没有声音文件，什么都不出声，只记状态：
    /// 当前音乐（静音时照样切换，取消静音后就是它）、在播的 UI 音效（开始了还没停的，
    /// 倒计时这类循环音效由调用者 StopUIEffect）、静音开关。
    /// 音效没有长度，回调在开始时立即调用；效果静音时音效不开始，回调照样调用。
    /// </summary>
    public class AudioPlayer : IAudio
    {
        AudioListener mListener;
        string mMusic;
        readonly HashSet<string> mEffects = new HashSet<string>();
        bool mMuteMusic;
        bool mMuteEffect;

        public string CurrentMusic
        {
            get { return mMusic; }
        }

        public bool IsMusicMuted
        {
            get { return mMuteMusic; }
        }

        public bool IsEffectMuted
        {
            get { return mMuteEffect; }
        }

        public bool IsEffectPlaying(string strEffect)
        {
            return mEffects.Contains(strEffect);
        }

        public void SetListener(AudioListener listener)
        {
            mListener = listener;
        }

        public void PlayMusic(string strMusic)
        {
            mMusic = strMusic;
        }

        public void PlayUIEffect(string strEffect, Action callback, float volume = 1)
        {
            if (!mMuteEffect)
            {
                mEffects.Add(strEffect);
            }
            if (callback != null)
            {
                callback();
            }
        }

        public void StopAllEffect()
        {
            mEffects.Clear();
        }

        public void StopMusic()
        {
            mMusic = null;
        }

        public void StopUIEffect(string strEffect)
        {
            mEffects.Remove(strEffect);
        }

        public void Mute(bool mute)
        {
            MuteMusic(mute);
            MuteEffect(mute);
        }

        public void MuteMusic(bool mute)
        {
            mMuteMusic = mute;
        }

        public void MuteEffect(bool mute)
        {
            mMuteEffect = mute;
        }
    }
}
