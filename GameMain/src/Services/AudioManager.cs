/*
 * Sends sound requests, given as a SoundID or a file path, to one shared AudioPlayer whose methods
 * make no sound. As a result, an effect callback runs synchronously inside the PlayEffect call.
 */
using System;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 声音：按 SoundID 或声音文件路径播放，交给 IAudio 的实现 AudioPlayer
    /// </summary>
    public static class AudioManager
    {
        /// <summary>
        /// A single static player shared by every caller, created together with the class.
        /// </summary>
        static readonly AudioPlayer mAudio = new AudioPlayer();

        /// <summary>SoundID 的声音文件</summary>
        static string GetPath(SoundID id)
        {
            // The enum member's name becomes the file name, so renaming a SoundID member changes
            // the path it plays.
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
    /// IAudio 的实现。没有音频设备也没有声音文件，什么都不出声；
    /// 音效没有长度，回调在开始时立即调用。
    /// </summary>
    public class AudioPlayer : IAudio
    {
        public void SetListener(AudioListener listener)
        {
        }

        public void PlayMusic(string strMusic)
        {
        }

        public void PlayUIEffect(string strEffect, Action callback, float volume = 1)
        {
            if (callback != null)
            {
                // Invoked before PlayUIEffect returns, on the calling thread, so work chained on
                // the callback runs at once.
                callback();
            }
        }

        public void StopAllEffect()
        {
        }

        public void StopMusic()
        {
        }

        public void StopUIEffect(string strEffect)
        {
        }

        public void Mute(bool mute)
        {
        }

        public void MuteMusic(bool mute)
        {
        }

        public void MuteEffect(bool mute)
        {
        }
    }
}
