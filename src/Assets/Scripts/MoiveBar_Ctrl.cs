/*
 * Each frame sets this object's Slider to PlayingPlayer's time over its duration, e.g. 30000 of
 * 120000 ms gives 0.25; a zero duration leaves the slider unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

//影片進度條: 顯示播放時間佔影片長度的比例
public class MoiveBar_Ctrl : MonoBehaviour
{
    public MediaPlayer PlayingPlayer;   //播放中的影片

    void Update()
    {
        if (PlayingPlayer != null && PlayingPlayer.Info.GetDurationMs() > 0)
        {
            GetComponent<Slider>().value = PlayingPlayer.Control.GetCurrentTimeMs() / PlayingPlayer.Info.GetDurationMs();
        }
    }
}
