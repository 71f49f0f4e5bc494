/*
 * Checks that dragging the video slider pauses the player, seeks to the slider's fraction of the
 * length and shows that time, then resumes when the drag ends. The slider and time text share Bar,
 * and the player sits beside Bar under Panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace GameTests
{
    public class VideoTimeChangeTests
    {
        [Fact]
        public void DraggingTheSliderPausesSeeksShowsTheTimeAndResumes()
        {
            Engine.Reset();
            GameObject panel = new GameObject("Panel");
            GameObject bar = new GameObject("Bar");
            bar.transform.SetParent(panel.transform);
            GameObject sliderGo = new GameObject("Slider", typeof(Slider));
            sliderGo.transform.SetParent(bar.transform);
            Text time = new GameObject("TextVideoTime", typeof(Text)).GetComponent<Text>();
            time.transform.SetParent(bar.transform);
            VideoPlayer player = new GameObject("VideoPlayer").AddComponent<VideoPlayer>();
            player.transform.SetParent(panel.transform);
            player.length = 4000;
            player.Play();
            VideoTimeChange change = sliderGo.AddComponent<VideoTimeChange>();
            sliderGo.GetComponent<Slider>().value = 0.5f;
            change.OnDrag(null);
            Assert.False(player.isPlaying);
            // 0.5 of a 4000-second length gives 2000 seconds, shown as 00:33:20 (33 × 60 + 20 =
            // 2000).
            Assert.Equal(2000, player.time);
            Assert.Equal("00:33:20", time.text);
            // A second drag while already paused must still leave playback to resume on end drag.
            change.OnDrag(null);
            change.OnEndDrag(null);
            Assert.True(player.isPlaying);
        }
    }
}
