/*
 * Runs a seasonal shake-for-reward balloon. Five seconds after Start it reads config. If the event
 * is open and the server hour is inside the configured window, it shows the balloon and loads how
 * many shakes are already used. Each frame outside the guide, CheckShake turns strong
 * accelerometer readings into shake requests and CheckCut draws a blade streak for each mouse
 * stroke. A successful shake plays a burst, then opens a reward dialog. _inShaking blocks new
 * requests from the moment a request is sent until that dialog closes.
 */
using System;
using Battle;
using Common;
using DataObj;
using PopupWindows;
using RemoteService;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UI.Activity
{
public class ChristmasBalloonMainController : MonoBehaviour
{
    public GameObject Ball;
    public GameObject Blowup;
    public UILabel ShakeLabel;
    public GameObject KnifeRay;
    public TweenPosition TP;

    private GameObject _knifeRayGo;
    private Vector3 _firstPoint;

    private int _shakeCount;
    private int _hasShakedCount;
    private int _quota;
    private string _startDt, _endDt;
    private IDictionary _config;
    private bool _inShaking;
    private UISpriteAnimation _uiani;
    private GameObject _blowupGo;
    private bool _isTouched;
    private bool _isOpen = true;

    private System.Random _random = new System.Random();
    /// <summary>
    /// Half the screen height in pixels. IsInScreen compares it with the balloon's local y to
    /// decide whether the balloon is in view.
    /// </summary>
    float _height = Screen.height * 0.5f;
    // Use this for initialization
    void Start()
    {
        Invoke("init", 5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GlobalData.InStatus(GlobalData.GameStatus.InGuide))
        {
            CheckShake();
            CheckCut();
        }
    }

    void Awake()
    {
    }

    void OnDisable()
    {
    }

    private void DeactiveBall()
    {
        Ball.SetActive(false);
        TP.Reset();
    }

    private void init()
    {
        DeactiveBall();
        _config = ConfigUtil.GetConfig<IDictionary>("main/christmasBalloon");
        if (_config == null) return;

        _isOpen = _config.GetValue<bool>("isOpen");
        GameLog.Log("_isCanShake: " + _isOpen);
        if (_isOpen)
        {
            _startDt = _config.GetValue<string>("startDt");
            _endDt = _config.GetValue<string>("endDt");
            _quota = _config.GetValue<int>("quota");

            DateTime serverTime = GlobalUtils.GetServerDateTime();
            string currTime = serverTime.ToString("yyyyMMddHH");
            int start = Convert.ToInt32(_startDt);
            int end = Convert.ToInt32(_endDt);
            int curr = Convert.ToInt32(currTime);
            // Times are compared as yyyyMMddHH integers, so the window is hour-based: the start
            // hour is included and the end hour is excluded.
            if (curr >= start && curr < end)
            {
                _isOpen = true;
            }
            else
            {
                _isOpen = false;
                return;
            }

            // Shows the quota straight away with zero shakes used, then refreshes once the server
            // reports the real count.
            UpdateUI();

            RemoteClient.Instance.GetChristmasBalloonInfo((result) =>
            {
                if (result.IsSuccess &&
                    result.Data is IDictionary)
                {
                    IDictionary dict = result.Data as IDictionary;
                    _hasShakedCount = dict.GetValue<int>("shakeTimes");

                    UpdateUI();
                }
            });
        }
        else
        {
            DeactiveBall();
        }
    }

    public void CheckShake()
    {
        if (_isOpen)
        {
            if (_inShaking) return;
            if (_hasShakedCount >= _quota)
            {
                DeactiveBall();
                return;
            }
            Vector3 acceleration = Input.acceleration;
            // Any axis above 1.5 g counts. The counter is reset only when it trips, so the five
            // qualifying frames need not be consecutive.
            if (acceleration.x > 1.5 || acceleration.y > 1.5 || acceleration.z > 1.5)
            {
                _shakeCount++;
                if (_shakeCount > 4)
                {
                    _shakeCount = 0;
                    // A shake that trips while the balloon is out of view is dropped, and counting
                    // starts again.
                    if (IsInScreen())
                    {
                        _inShaking = true;
                        Handheld.Vibrate();
                        GetFromServer();
                    }
                }
            }
        }
    }


    void UpdateUI()
    {
        // Remaining shakes are clamped at 0. This only ever shows the balloon, and hiding it is
        // left to DeactiveBall.
        int canShakeNum = _quota - _hasShakedCount;
        if (canShakeNum < 0) canShakeNum = 0;
        ShakeLabel.text = "摇一摇: " + canShakeNum;

        if (canShakeNum > 0) Ball.SetActive(true);
    }

    bool IsInScreen()
    {
        Vector3 currPos = Ball.transform.localPosition;
        if (_height > Math.Abs(currPos.y)) return true;
        return false;
    }

    public void GetFromServer()
    {
        RemoteClient.Instance.ShakeChristmasBalloon((result) =>
        {
            // The reply ends the shake; a reward dialog sets it again until the dialog is closed.
            _inShaking = false;
            if (result.IsSuccess)
            {
                if (result.Data is IDictionary)
                {
                    IDictionary resultDict = (IDictionary) result.Data;
                    IDictionary rewardItems = resultDict.GetValue<IDictionary>("rewardItems");
                    _hasShakedCount = resultDict.GetValue<int>("shakeTimes");
                   
                    if (rewardItems != null && rewardItems.Count > 0)
                    {
                        List<RewardItemObj> list = new List<RewardItemObj>();

                        foreach (DictionaryEntry entry in rewardItems)
                        {
                            RewardItemObj reward = RewardItemObj.CreateFromItem((string) entry.Key,Convert.ToInt32(entry.Value));
                            // Items that cannot be resolved are logged and left out. The dialog
                            // opens only if at least one item remains.
                            if (reward == null)
                            {
                                GameLog.LogError("item not find: " + entry.Key);
                            }
                            else
                            {
                                list.Add(reward);
                            }
                        }

                        if(list.Count > 0)
                            StartCoroutine(PopupRewardDialog(list));
                    }
                    UpdateUI();
                }
            }
            else
            {
                // Failures skip the default error handling and show the server message in a
                // closable box.
                result.CancelErrorProcess = true;
                MessageBox.PopupClosableInfo(result.ErrorMessage);
            }

        });
    }

    /// <summary>
    /// The burst plays for 1 s and is destroyed 0.5 s later while the reward dialog opens.
    /// _inShaking stays set until that dialog is closed.
    /// </summary>
    IEnumerator PopupRewardDialog(List<RewardItemObj> list)
    {
        _inShaking = true;
        DeactiveBall();
        GameObject obj = Instantiate(Blowup) as GameObject;
        obj.SetActive(true);
        _blowupGo = obj;
        GlobalUtils.AddGameObjectChild(obj, Blowup.transform.parent.gameObject);
	    _uiani = obj.GetComponentInChildren<UISpriteAnimation>();
        yield return new WaitForSeconds(1f);
        
        Destroy(obj, .5f);
        
        MessageBox.PopupRewardDialog(list, (btn) =>
        {
            _inShaking = false;
            if (_hasShakedCount >= _quota)
            {
                MessageBox.PopupMessage("今天已摇完~明天继续参加哦~");
            }
            else
            {
                MessageBox.PopupMessage(string.Format("今天还可再摇{0}次哦~", _quota - _hasShakedCount));
            }
        }, "圣诞快乐", "恭喜恭喜，获得如下奖励！");

    }

    /// <summary>
    /// The stroke start is kept in _firstPoint between frames, so a release in a later frame still
    /// measures from where it began. _isTouched stops a mouse press from overwriting a touch start.
    /// </summary>
    void CheckCut()
    {
        Vector3 firstpoint = _firstPoint;
        Vector3 secondpoint = new Vector3();
        Vector3 middlePoint = new Vector3();

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                _isTouched = true;
                firstpoint = Camera.main.ScreenToWorldPoint(touch.position);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                _isTouched = false;
                secondpoint = Camera.main.ScreenToWorldPoint(touch.position);
			    middlePoint = (firstpoint + secondpoint)/2;
            }
        }
	
	    if (Input.GetMouseButtonDown(0) && !_isTouched)
        {
            _isTouched = true;
            firstpoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameLog.Log("mousePosition: " + Input.mousePosition);
            GameLog.Log("firstpostion: " + firstpoint);
        }
        if (Input.GetMouseButtonUp(0))
        {
            _isTouched = false;
            secondpoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameLog.Log("mousePosition: " + Input.mousePosition);
            GameLog.Log("secondPosition: " + secondpoint);
            middlePoint = (firstpoint + secondpoint) / 2;
            GameLog.Log("middlePostion: " + middlePoint);

            // Only the slope is used, so the angle lies between -90 and 90 degrees. For example,
            // (0,0) to (2,2) gives atan(1) ≈ 0.785 rad, which is about 45 degrees after the
            // 180/3.14 conversion.
            float yuanjiaodu = Mathf.Atan((secondpoint.y - firstpoint.y)/(secondpoint.x - firstpoint.x));
            _knifeRayGo = Instantiate(KnifeRay, middlePoint,
                Quaternion.AngleAxis(yuanjiaodu*180/3.14f, Vector3.forward)) as GameObject;
            _knifeRayGo.SetActive(true);
            GlobalUtils.AddGameObjectChild(_knifeRayGo, KnifeRay.transform.parent.gameObject);
        }
        _firstPoint = firstpoint;
    }

}
}
