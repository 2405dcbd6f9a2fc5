/*
 * Records when the app pauses and, when it resumes after a long enough pause, logs an analytics
 * event and shows an interstitial ad.
 */
using System;
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
    double pauseTime;

    public virtual void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            pauseTime = GetCurrentTime();
        }
        else
        {
            // A zero pauseTime means no pause was recorded. Resuming after 60 seconds or more runs
            // the action half a second later.
            if (pauseTime != 0 && (GetCurrentTime() - pauseTime) >= 60)
            {
                StartCoroutine(DelayToInvoke.DelayToInvokeDo(delegate()
                {
                    Umeng.Analytics.Event("60");
                    Ads.instance.showInterstitial();
                }, 0.5f));
            }
        }
    }

    private double GetCurrentTime()
    {
        //1970年1月1日UTC时间为基准点
        TimeSpan ts = DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
        return ts.TotalSeconds;
    }

    private static Action sf;
}
