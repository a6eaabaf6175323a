/*
 * Rebuilds the device's scheduled local notifications from the "notification" config. It clears
 * all pending ones, schedules each message by its type, then saves. "timing" messages fire a
 * configured number of hours after the trimmed server date and repeat daily. "fullEnergy" fires
 * when energy is expected to refill. "random" messages are shuffled and spread over configured
 * hours on each configured day offset. Every fire time becomes a delay in seconds from the current
 * server time.
 */
using Common;
using Common.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//local notification
public class NotificationUtils
{
  
    public static void CancelAllLocalNotifications()
    {
        AndroidUtil.Instance.LocalNotification.RemoveAll();
    }

    #region private api    

    private static System.Collections.IDictionary Config
    {
        get
        {
            // The config is read once and cached for the rest of the process.
            if (_config == null)
            {               
                _config = ConfigUtil.GetConfig<IDictionary>("notification");
            }
            return _config;
        }
    }
    #endregion


    public static void AddLocalNotification()
    {
        CancelAllLocalNotifications();
        IList<IDictionary> nList = new List<IDictionary>();
        IList msgs = Config.GetValue<IList>("msgs");
        foreach (IDictionary msg in msgs)
        {
            string title = msg.GetValue<string>("title");
            string body = msg.GetValue<string>("body");
            string type = msg.GetValue<string>("type");
            if (type == "timing")
            {
                DateTime dt = GlobalUtils.GetServerTrimDate();
                int t = msg.GetValue<int>("time");
                dt = dt.AddHours(t);
                GenerateLocalNotification(title, body, dt, true);
            }
            else if (type == "fullEnergy")
            {
                int currentE = 0;
                if (GlobalData.Player != null)
                {
                    currentE = GlobalData.Player.Afp;
                }
                if (Constants.MaxAfp > currentE)
                {
                    // Each missing point takes one cooldown. For example, MaxAfp 100, Afp 97 and a
                    // cooldown of 300 give 900 seconds.
                    int s = (Constants.MaxAfp - currentE) * Constants.ENERGY_CD_TIME;
                    s = Mathf.Max(s, Constants.ENERGY_CD_TIME);
                    DateTime dt = GlobalUtils.GetServerDateTime().AddSeconds(s);
                    //check fire time
                    if (dt.Hour < 9 || dt.Hour > 22)
                    {
                        dt = dt.AddHours(3);
                        dt = dt.Date;
                        dt = dt.AddHours(9);
                    }
                    GenerateLocalNotification(title, body, dt);
                }
            }
            else if (type == "random")
            {
                // Random messages are only collected here and scheduled after the loop.
                nList.Add(msg);
            }
        }
        IDictionary s1 = Config.GetValue<IDictionary>("setting");
        IList days = s1.GetValue<IList>("days");
        DateTime sdt = GlobalUtils.GetServerTrimDate();
        foreach (var d in days)
        {
            // Day offsets come from the config as values whose text is parsed to int.
            AddLocalRandomNotification(nList, sdt.AddDays(int.Parse(d.ToString())));
        }
        AndroidUtil.Instance.LocalNotification.Save();
    }

    private static void GenerateLocalNotification(string title, string body, DateTime fireDt, bool repeatByDay = false)
    {
        DateTime current = GlobalUtils.GetServerDateTime();
        // The delay is negative when fireDt is already in the past.
        AndroidUtil.Instance.LocalNotification.Add(title, body, (int)((fireDt - current).TotalSeconds));
        if (repeatByDay)
        {
            // Adds 20 more daily copies, 21 notifications in all.
            for (int i = 0; i < 20; i++)
            {
                fireDt = fireDt.AddDays(1);
                AndroidUtil.Instance.LocalNotification.Add(title, body, (int)((fireDt - current).TotalSeconds));
            }
        }
    }

    private static void AddLocalRandomNotification(IList<IDictionary> nList, DateTime dt)
    {
        dt = dt.Date;
        System.Random rnd = new System.Random();
        // Shuffles by sorting on random keys.
        IList<IDictionary> list = nList.OrderBy(o => rnd.Next()).ToList();
        IDictionary setting = Config.GetValue<IDictionary>("setting");
        IList hours = setting.GetValue<IList>("hours");
        // The i-th shuffled message goes with the i-th hour, so any extra messages or hours are
        // left unused.
        int count = Mathf.Min(list.Count, hours.Count);
        for (int i = 0; i < count; i++)
        {
            int h = int.Parse(hours[i].ToString());
            string title = list[i].GetValue<string>("title");
            string body = list[i].GetValue<string>("body");
            GenerateLocalNotification(title, body, dt.AddHours(h));
        }
    }

    #region private vars
    private static IDictionary _config;


    #endregion
}
