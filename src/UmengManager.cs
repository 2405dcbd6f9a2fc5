/*
 * Keeps the analytics session in step with the app lifecycle. The object persists across scenes,
 * pauses and resumes the session, and reports process exit.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }


    void OnApplicationPause(bool isPause)
    {
        if (isPause)//应用进入后台，保存累计数据，结束session
        {
            Umeng.Analytics.onPause();
        }
        else//应用切换到前台，重新开启session
        {
            Umeng.Analytics.onResume();
        }
    }


    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
