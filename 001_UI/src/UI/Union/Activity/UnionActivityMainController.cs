/*
 * Switches the union activity page between the activity list and one loaded activity panel. Entry
 * handlers check level, time or join-day rules, then either call AddContent with a prefab name or
 * navigate elsewhere. AddContent loads the prefab asynchronously, replaces whatever sits under
 * ActivityDetail, unloads the previously loaded prefab and remembers the new name. Opening the
 * same activity again therefore only switches views. The most recently woken instance is exposed
 * through the static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace UI.Union.Activity
{
  public class UnionActivityMainController : MonoBehaviour
  {
    private const string PUnionMonsterInvade = "UnionMonsterInvade";
    private const string PUnionSlotMachine = "UnionSlotMachine";
    private string _currentPrefab = string.Empty;

    public GameObject ActivityList;
    public GameObject ActivityContainer;
    public GameObject ActivityDetail;

    public static UnionActivityMainController Instance { get; private set; }

    private void Awake()
    {
      UnionActivityMainController.Instance = this;
    }

    #region Event handler

    private void OnBackBtnClicked()
    {
      SwitchToActivityList(true);
    }

    /// <summary>
    /// True shows the list and enables the second set of navigation buttons; false shows the
    /// activity container and disables them.
    /// </summary>
    private void SwitchToActivityList(bool isActive)
    {
      ActivityList.SetActive(isActive);
      ActivityContainer.SetActive(!isActive);
      UnionMainPage.NaviBtns2Enabled = isActive;
    }

    private void GoToMonsterInvade()
    {
        DataTracking.SendBtnClickEvent("点击怪物入侵", TrackingModule.公会);

      var limit = ConfigUtil.GetConfig<int>("main/unionMonsterOpenLvl");
      if (GlobalData.Player.Union.Level < limit)
      {
        MessageBox.PopupClosableInfo(String.Format("怪物入侵公会{0}级开放, 请努力升级~", limit));
        return;
      }

      var conf = ConfigUtil.GetConfig<IDictionary>("main/unionMosterOpenConf");
      if (conf == null) return;

      var m1 = conf.GetValue<IDictionary>("m1");
      var startDt1 = m1.GetValue<string>("start");
      var endDt1 = m1.GetValue<string>("end");

      var m2 = conf.GetValue<IDictionary>("m2");
      var startDt2 = m2.GetValue<string>("start");
      var endDt2 = m2.GetValue<string>("end");

      GameLog.Log("startDt1:"+startDt1);

      // A format without a date yields the current date at the given time, so each window is
      // compared with the server time on that date, with both bounds inclusive. For a window from
      // 12:00 to 13:00, a time of 12:30 enters and 13:01 does not.
      var start1 = DateTime.ParseExact(startDt1, "HH:mm", null);
      var end1 = DateTime.ParseExact(endDt1, "HH:mm", null);
      var start2 = DateTime.ParseExact(startDt2, "HH:mm", null);
      var end2 = DateTime.ParseExact(endDt2, "HH:mm", null);

      var shouldEnter = false;
      var now = GlobalUtils.GetServerDateTime();
      if (start1.CompareTo(now) <= 0 && end1.CompareTo(now) >= 0)
      {
        shouldEnter = true;
      }
      else if (start2.CompareTo(now) <= 0 && end2.CompareTo(now) >= 0)
      {
        shouldEnter = true;
      }
      else
      {
        MessageBox.PopupClosableInfo(string.Format("每天{0}-{1} {2}-{3}开放，稍后再来吧", startDt1, endDt1, startDt2, endDt2));
        shouldEnter = false;
      }

      if (!shouldEnter) return;

      AddContent(PUnionMonsterInvade);
    }

    private void GoToSlotMachine()
    {
        AddContent(PUnionSlotMachine);
        DataTracking.SendBtnClickEvent("点击公会老虎机", TrackingModule.公会);
    }


    private void GoToTask()
    {      
        DataTracking.SendBtnClickEvent("点击公会任务", TrackingModule.公会);
        //公会任务, 先判断等级
        if (GlobalData.Player.Level < 24)
        {
            MessageBox.PopupClosableInfo(string.Format("公会任务{0}级开放, 请努力升级~", 24),
                (MessageBox.ButtonType btnType) => 
                {
                    return;               
                }
            );
            return;         
        }
        //判断进入公会时间是否是今天, 如果是, 则提醒用户明天开放
        var joinTime = GlobalUtils.ConvertServerTimestamp2DateTime(Convert.ToInt32(GlobalData.Player.JoinUnionTime));
        var serverTime = GlobalUtils.GetServerDateTime();
        var joinDay = joinTime.ToString("yyyyMMdd");
        var serverDay = serverTime.ToString("yyyyMMdd");
        
        if (joinDay.Equals(serverDay))
        {
            MessageBox.PopupClosableInfo("公会任务明天开放~",(MessageBox.ButtonType btnType) => 
                {
                    return;               
                }
            );
            return;
        }
        
        DataTracking.SendBtnClickEvent("任务", TrackingModule.公会);        
        Navigation.Instance.DisplayTasks();
        TaskList.TaskMainController.Instance.DelayCallForDailyTask();   
    }


    private void ComeSoon()
    {
      MessageBox.PopupClosableInfo("活动即将开放，敬请期待~");
        DataTracking.SendBtnClickEvent("活动即将开放", TrackingModule.公会);
    }
    #endregion

    #region privates

    private void RemoveCurrent()
    {
      // Existing children are removed first so only one activity panel sits under ActivityDetail.
      GameObjectExts.RemoveChildren(ActivityDetail, false);
      ResourceLoader.UnloadImmediate(this._currentPrefab);
    }

    private void AddContent(string prefabName)
    {
      // The loaded panel is kept while the list is shown, so returning to the same activity just
      // swaps views without reloading.
      if (_currentPrefab.Equals(prefabName))
      {
        SwitchToActivityList(false);
        return;
      }
      Waiting.Display(-1);

      ResourceLoader.LoadAsync(prefabName, (o) =>
      {
        Waiting.RemoveAll();
        // On a failed load, the current panel and the remembered name stay as they were.
        if (o == null)
        {
          GameLog.LogError("NULL OBJECT");
          return;
        }
        this.RemoveCurrent();

        GameObject go = Instantiate(o) as GameObject;

        GlobalUtils.AddGameObjectChild(go, ActivityDetail, false);

        SwitchToActivityList(false);
        // The name is recorded only after a successful load and instantiation.
        _currentPrefab = prefabName;
      });

    }
    #endregion

    #region public

    public void BackToMain()
    {
      Navigation.Instance.DisplayMainPage();
      // Unloads this page's own object after navigating away.
      ResourceLoader.UnloadImmediate(this.gameObject);
    }

    #endregion
  }
}
