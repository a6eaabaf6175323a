/*
 * Drives one story button's lock display from its bound story. Setting CorrStory runs
 * RefreshStatus, which only moves the status forward. It goes from Lock to LockByLevel, adding a
 * level-requirement label under Info, or from either locked state to Unlock, showing the unlocked
 * object and removing any label. Once the status is Unlock, later refreshes do nothing.
 */
using DataObj;
using UnityEngine;
using Common;

public class StoryController : MonoBehaviour
{
    #region Inspector
    public GameObject Lock;
    public GameObject Unlock;
    public GameObject Info;
    #endregion

    #region Public Api
    public enum StoryStatus
    {
        Lock,
        LockByLevel,
        Unlock
    }
    public StoryStatus CurrentStatus { get; set; }

    Story _corrStory;
    public Story CorrStory
    {
        get { return _corrStory; }
        set
        {
            _corrStory = value;
            RefreshStatus();
        }
    }
    #endregion

    #region Helper
    void RefreshStatus()
    {
        if (CurrentStatus == StoryStatus.Unlock)
        {
            return;
        }

        if (!CorrStory.IsLimitedByLevel)
        {
            Lock.SetActive(false);
            Unlock.SetActive(true);
            if (CurrentStatus == StoryStatus.LockByLevel)
            {
                Info.RemoveChildren();
            }
            CurrentStatus = StoryStatus.Unlock;
        }
        else
        {
            // Already showing the level label, so adding another would duplicate it.
            if (CurrentStatus == StoryStatus.LockByLevel)
            {
                return;
            }

            ObjectHolder oh = gameObject.GetComponentInParent<ObjectHolder>();

            // The label template comes from an ObjectHolder above this button, and a fresh clone
            // is made for each button.
            GameObject obj = Instantiate(oh.GetByName("Info")) as GameObject;
            var desc = obj.GetComponentInChildren<UILabel>();
            desc.text = string.Format("{0}级开启", CorrStory.LevelLimit);
            GlobalUtils.AddGameObjectChild(obj, Info, true);
            CurrentStatus = StoryStatus.LockByLevel;
        }
    }

    void OnEnterStoryClicked()
    {
        // Entering the story happens first; both tracking events only use the story name.
        CampaignController.Instance.EnterStory(this);

        DataTracking.SendBtnClickEvent("进入大关_" + CorrStory.Name, TrackingModule.战役);
        DataTracking.SendTrackingEvent("进入_" + CorrStory.Name, TrackingParam.跟踪3级, TrackingModule.跟踪);
    }
    #endregion
}
