/*
 * Works out the weekly opening windows of two timed dungeons from config and reports how long the
 * current window stays open, or which window opens next. Each TimedInterval converts a weekday, a
 * start hour and a duration into seconds counted from the start of the week. DungeonUtils compares
 * these values against the local clock measured the same way. The lazily created singleton reads
 * both config lists once, on the first access to Instance.
 */
using System;
using System.Collections.Generic;
using Common.Linq;
using Common;
using System.Collections;

public class TimedInterval
{
    public TimedInterval(DayOfWeek day, float start, float duration)
    {
        Day = day;
        StartFromDay = start;
        Duration = duration;

        // Fractional hours are truncated. For example, Tuesday at hour 20 with duration 2 gives a
        // SecFrom of 2 * SecondsPerDay + 72000 and a SecTo 7200 seconds later.
        SecFrom = (int)day * Constants.SecondsPerDay + (int)start * 3600;
        SecTo = SecFrom + (int)duration * 3600;
    }

    public DayOfWeek Day { get; private set; }
    public float StartFromDay { get; private set; }
    public float Duration { get; private set; }

    public int SecFrom { get; private set; }
    public int SecTo { get; private set; }

    // On the time interval
    public int SecondsRemainFromNow
    {
        get
        {
            int nowSec = DungeonUtils.Instance.GetCurrentSecsInWeek();

            // Both ends of the window are inclusive: at exactly SecTo this returns 0, and outside
            // the window it returns -1.
            if (nowSec < SecFrom || nowSec > SecTo)
            {
                return -1;
            }

            return SecTo - nowSec;
        }
    }
}

public class DungeonUtils
{
    static DungeonUtils _instance;

    private List<TimedInterval> _gpOpeningTimes, _sspOpeningTimes;

    public static DungeonUtils Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new DungeonUtils();
                _instance.Init();
            }

            return _instance;
        }
    }

    void Init()
    {
        _gpOpeningTimes = new List<TimedInterval>();
        var gpTimes = Common.ConfigUtil.GetConfig<List<object>>("main/limitedTimeGoldCopyDuration");

        foreach (IDictionary timeEntry in gpTimes)
        {
            DayOfWeek day = (DayOfWeek)timeEntry.GetValue<int>("week");
            int hour = timeEntry.GetValue<int>("hour");
            int duration = timeEntry.GetValue<int>("duration");
            _gpOpeningTimes.Add(new TimedInterval(day, hour, duration));
        }

        _sspOpeningTimes = new List<TimedInterval>();
        var sspTimes = Common.ConfigUtil.GetConfig<List<object>>("main/limitedTimeNethgulCopyDuration");

        foreach (IDictionary timeEntry in sspTimes)
        {
            DayOfWeek day = (DayOfWeek)timeEntry.GetValue<int>("week");
            int hour = timeEntry.GetValue<int>("hour");
            int duration = timeEntry.GetValue<int>("duration");
            _sspOpeningTimes.Add(new TimedInterval(day, hour, duration));
        }
    }

    // Get the current time to seconds in a week
    public int GetCurrentSecsInWeek()
    {
        var now = DateTime.Now;
        // Counts from Sunday, which is 0 in DayOfWeek. Monday 10:30:15 gives SecondsPerDay +
        // 37815.
        return (int)now.DayOfWeek * Constants.SecondsPerDay + now.Hour * 3600 +
                now.Minute * 60 + now.Second;
    }

    public int SecondsRemainForType(TimedDungeonCtrl.TimedDungeonType type)
    {
        // Picks an interval that is still open with more than 0 seconds left, so a window at its
        // final second counts as closed.
        TimedInterval interval = 
            type == TimedDungeonCtrl.TimedDungeonType.GoldParadise ?
            _gpOpeningTimes.SingleOrDefault(p => p.SecondsRemainFromNow > 0) :
            _sspOpeningTimes.SingleOrDefault(p => p.SecondsRemainFromNow > 0);

        return interval == null ? -1 : interval.SecondsRemainFromNow;
    }

    public TimedInterval GetNextOpenTime(TimedDungeonCtrl.TimedDungeonType type)
    {
        var intervals = type == TimedDungeonCtrl.TimedDungeonType.GoldParadise ?
            _gpOpeningTimes : _sspOpeningTimes;
        // Takes the first interval, in config order, that starts later this week. If there is
        // none, it wraps around to the list's first entry.
        var next = intervals.FirstOrDefault(p => GetCurrentSecsInWeek() < p.SecFrom);

        return next == null ? intervals.First() : next;
    }
}
