/*
 * Singleton that replays the player's stored story progress onto Story objects. ReloadStory
 * resumes from where its last call stopped. It marks one stage completed per progress step since
 * then, moves to the next story whenever the current one is complete, and activates the next
 * stage. Every story it creates is added to ReachedStories for the selectors.
 */
using DataObj;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class StoryLoader : MonoBehaviour
{
    public static StoryLoader Instance { get; private set; }

    public CampaignController CampaignCtrl;
    Story _currStory;

    #region Public Api

    public List<Story> ReachedStories { get; private set; }

    #endregion

    #region MonoBehaviour
    void Awake()
    {
        Instance = this;
        ReachedStories = new List<Story>();
    }

    void Start()
    {
        ReloadStory();
        // The campaign controller is enabled only after the first reload, so it starts with the
        // stories already loaded.
        CampaignCtrl.enabled = true;
    }
    #endregion

    #region Public Api
    public void ReloadStory()
    {
        int oldProgress;
        int headStageIdx;
        // Each branch sets how many progress steps are already applied (oldProgress) and the index
        // of the last stage marked in _currStory (headStageIdx, where -1 means none).
        if (_currStory == null)
        {
            _currStory = GetStoryById(1);
            oldProgress = 0;
            headStageIdx = -1;
        }
        else if (_currStory.CurrentProgress != null)
        {
            oldProgress = _currStory.CurrentProgress.Id;
            headStageIdx = _currStory.Stages.IndexOf(_currStory.CurrentProgress);
        }
        else
        {
            oldProgress = _currStory.CurrentStage.Id - 1;
            headStageIdx = -1;
        }

        int newProgress = GlobalData.Player.StoryBattleObj.Progress;
        // On a first call with a stored progress of 3, stages 0, 1 and 2 are marked in order. If
        // story 1 completes partway, marking continues from index 0 of story 2.
        for (int i = oldProgress; i < newProgress; i++)
        {
            if (_currStory.IsCompleted)
            {
                Story nextStory = GetStoryById(_currStory.Id + 1);
                if (nextStory == null)
                {
                    // Running out of stories stops the replay with no stage activated.
                    return;
                }
                _currStory = nextStory;
                headStageIdx = -1;
            }

            _currStory.Stages[++headStageIdx].Status = Stage.StageStatus.Completed;
        }

        if (_currStory.IsCompleted)
        {
            Story nextStory = GetStoryById(_currStory.Id + 1);
            if (nextStory == null)
            {
                return;
            }
            _currStory = nextStory;
        }
        _currStory.ActivateNextStage();
    }
    #endregion

    Story GetStoryById(int id)
    {
        // Unknown ids give null and are not recorded.
        Story ret = Story.NewStory(id);
        if (ret != null)
        {
            ReachedStories.Add(ret);
        }

        return ret;
    }
}
