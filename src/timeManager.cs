/*
 * Reports whether more than a given number of hours have passed since an hour stamp stored under
 * the id. The first call only stores the current hour and returns false. A true result also resets
 * the stamp to now.
 */
using UnityEngine;
using System;

public class timeManager : MonoBehaviour
{
    public static bool isTimePast(float hours,string id)
    {
        if(PlayerPrefs.GetInt(new PrefKeys().saved_time+id,-1)==-1)
        {
            PlayerPrefs.SetInt(new PrefKeys().saved_time+id,(int)(DateTime.Now.Ticks/TimeSpan.TicksPerHour));
            return false;
        }
        else
        {
            int now=(int)(DateTime.Now.Ticks/TimeSpan.TicksPerHour);
            // The comparison is strict: with a stamp of 100 and hours of 24, hour 124 returns
            // false and hour 125 returns true.
            if(PlayerPrefs.GetInt(new PrefKeys().saved_time+id)+(double)hours<now)
            {
                PlayerPrefs.SetInt(new PrefKeys().saved_time+id,now);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
