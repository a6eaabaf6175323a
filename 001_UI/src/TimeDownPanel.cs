/*
 * A countdown that ticks once a second through InvokeRepeating and writes mm:ss into the first
 * UILabel found under this object. When the count passes zero, it sends FunctionName to
 * MessageTarget and then either restarts from MaxSecond or stops, depending on RepeatCount.
 */
using UnityEngine;

public class TimeDownPanel:MonoBehaviour
{
	private bool _isStart = false;
	private UILabel _timeDownLabel;

    public GameObject MessageTarget;
    public string FunctionName;
    /// <summary>
    /// Zero or less means the countdown restarts forever; otherwise this is the number of
    /// countdowns run before stopping.
    /// </summary>
    public int RepeatCount = 0;

    public int MaxSecond = 600;
    public int CurrSecond = 600;
    public bool AutoStart = true;

    private int _innerRepeatCount = 1;

    public void TimeStart()
    {
        if (!_isStart)
        {
            _isStart = true;
            // The first tick runs at once, and _isStart keeps a second call from scheduling a
            // second repeat.
            InvokeRepeating ("UpdateTimeDisplay", 0.0F, 1.0F);
        }
    }

    public void TimeStop()
    {
        if (_isStart) {
		    CancelInvoke ("UpdateTimeDisplay");
		    _isStart = false;
        }
    }

    public void TimeReset()
    {
        CurrSecond = MaxSecond;

        if (_isStart) {
            // While running, the new value is drawn at once; this tick also decrements, so the
            // next scheduled tick shows MaxSecond - 1.
            UpdateTimeDisplay ();
        } else {
            TimeStart ();
        }
    }

    private void UpdateTimeDisplay()
    {
        // While the object is inactive the tick is skipped without decrementing, which pauses the
        // count.
        if (!gameObject.activeInHierarchy) {
            return;
        }

        // The value 0 is still shown as 00:00 before expiry, so a MaxSecond of 600 gives 601
        // ticks. With RepeatCount 2, the first expiry restarts and raises the counter to 2, and
        // the second expiry stops; the message is sent both times.
        if(CurrSecond < 0) {
            if(MessageTarget != null && MessageTarget.activeInHierarchy) {
                MessageTarget.SendMessage(FunctionName, gameObject);

            }

            if(RepeatCount < 1 || _innerRepeatCount < RepeatCount) {
                CurrSecond = MaxSecond;
                _innerRepeatCount++;
            }
            else {
                TimeStop();
                return;
            }
        }

        // 75 seconds shows as "01:15", and 600 shows as "10:00".
        TimeDownLabel.text = string.Format("{0:D2}:{1:D2}", CurrSecond / 60, CurrSecond % 60);
        CurrSecond--;
    }

	private UILabel TimeDownLabel
    {
        get
		{
            if(_timeDownLabel == null) {
                _timeDownLabel = gameObject.GetComponentInChildren<UILabel>();
            }
            return _timeDownLabel;
        }
    }

    void Start()
    {
        if (AutoStart) {
            TimeStart();
        }
    }
    void Update () {
	}
}
