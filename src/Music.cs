/*
 * Runs the music toggle button. On Start it sets the icon from the stored music state. It hooks
 * the click to flip that state, log an analytics event, play a click sound and refresh the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class Music : BaseBtnControl
{
    private bool hasMusic = true;
    public bool isHome = false;

    private void Start()
    {
        init();
    }

    private void Update()
    {

    }
    void init()
    {
        //验证是否有音乐，有一个关变音乐
        refreshMusicState();

        transform.gameObject.GetComponent<Button>().onClick.AddListener(() => { onClick(); });
    }

    void toggleMusic()
    {
        hasMusic = ShareUtils.getMusicState();

        if (hasMusic)
        {
            ShareUtils.setMusicState(ShareUtils.NO);
        }
        else
        {
            ShareUtils.setMusicState(ShareUtils.YES);
        }
        Dictionary <string,string> map = new Dictionary<string, string>();
        // hasMusic still holds the state from before the toggle, so the logged value is the new
        // state: if music was on, it logs open=false.
        map.Add("open", hasMusic ? "false" : "true");
        Umeng.Analytics.Event(isHome?"17":"25",map);

        AudioManager.Instance.PlayClick();
        refreshMusicState();
    }
    void refreshMusicState()
    {
        hasMusic = ShareUtils.getMusicState();

        if (hasMusic)
        {
            // setIcon looks the button up by name, so this only works if the scene object is
            // called btn_music.
            setIcon("btn_music", "Image/m_music_on");
        }
        else
        {
            setIcon("btn_music", "Image/m_music_off");
        }
    }

    private void onClick()
    {
        toggleMusic();
    }
}
