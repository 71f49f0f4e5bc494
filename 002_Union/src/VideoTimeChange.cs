/*
 * Lets a UI slider scrub a video: dragging pauses playback if it was running, seeks to the
 * slider's fraction of the clip length and updates the time label, and ending the drag resumes
 * playback.
 */
using GameMain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
public class VideoTimeChange : MonoBehaviour, IDragHandler,IEndDragHandler
{
    Slider videoSlider;
    Text videoTimeText;
    VideoPlayer videoPlayer;
    bool isInPlaye = false;
    private void Awake()
    {
        videoSlider = transform.GetComponent<Slider>();
        // Expects sibling TextVideoTime and grandparent-child VideoPlayer objects; a missing one
        // makes Awake throw.
        videoTimeText=transform.parent.Find("TextVideoTime").GetComponent<Text>();
        videoPlayer=transform.parent.parent.Find("VideoPlayer").GetComponent<VideoPlayer>();
    }
    void Update()
    {
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (videoPlayer.isPlaying)
        {
            // Later drag events find the video paused, so this flag keeps the resume decision
            // until OnEndDrag.
            isInPlaye = true;
            videoPlayer.Pause();
        }
        SetVideoTime();
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (isInPlaye)
        {
            videoPlayer.Play();
        }
        isInPlaye = false;
    }
    void SetVideoTime()
    {
        // The slider value acts as a fraction: 0.5 on a 120-second clip seeks to 60 seconds.
        videoPlayer.time=videoSlider.value*videoPlayer.length;
        videoTimeText.text = CommonFun.ConvertTimeFormat(((int)(videoSlider.value * videoPlayer.length)).ToString(), CommonFun.TimeFormatType.HourMinuteSecond);
    }
}
