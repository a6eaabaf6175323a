/*
 * Shows the story buttons in a clipped panel, binds each reached story to its button, and scrolls
 * to the last unlocked one with a flag marker. Awake sets every button to Lock and clones the
 * flag. Each OnEnable rebinds the stories, then recenters, instantly on the first enable and
 * animated afterwards. The corner button runs the same animated centering.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;

public class StorySelector : MonoBehaviour
{
    #region Inspector
    public List<StoryController> StoryCtrls;
    #endregion

    const string StoryFlagName = "ActiveFlag";

    bool _isInitialLoading;
    GameObject _flag;

    #region MonoBehaviour
    void Awake()
    {
        foreach (var item in StoryCtrls)
        {
            item.CurrentStatus = StoryController.StoryStatus.Lock;
        }

        _isInitialLoading = true;

        var flag = CampaignController.Instance.Holder.GetByName(StoryFlagName);
        _flag = Instantiate(flag) as GameObject;

        _maxOffset = ClippingPanel.gameObject.GetComponent<UIDraggablePanel>().maxClippingOffset;
    }

    void OnEnable()
    {
        CampaignController.Instance.SetCornerButton("当前", gameObject, "OnRecenterClicked");

        FillReachedStories();
        CenterOnStoryInProgressing(!_isInitialLoading);
        _isInitialLoading = false;
    }
    #endregion

    #region Helper
    void FillReachedStories()
    {
        foreach (var item in StoryLoader.Instance.ReachedStories)
        {
            // Story ids start at 1 and follow list order, so id 1 binds to StoryCtrls[0].
            StoryCtrls[item.Id - 1].CorrStory = item;
        }
    }

    void OnRecenterClicked()
    {
        CenterOnStoryInProgressing(true);
    }

    void SetFlag(StoryController sCtrl)
    {
        // The flag is hidden when the story has no current stage, but it is still moved onto the
        // focused button.
        _flag.SetActive(sCtrl.CorrStory.CurrentStage != null);

        Vector3 pos = sCtrl.Lock.transform.localPosition;
        Vector3 scale = _flag.transform.localScale;
        // The flag sits at the button's Lock position and keeps its own scale.
        GlobalUtils.AddGameObjectChild(_flag, sCtrl.gameObject, pos, scale);
    }
	public UIPanel ClippingPanel;
    public UIGrid Grid;
    Vector2 _maxOffset;
    void CenterOnStoryInProgressing(bool animated)
    {
        // Last throws if no button is unlocked, so at least one story must be bound and unlocked
        // first.
        var focusStoryCtrl = StoryCtrls.Last(s => s.CurrentStatus == StoryController.StoryStatus.Unlock);
        SetFlag(focusStoryCtrl);

        Matrix4x4 wToLocal = ClippingPanel.transform.worldToLocalMatrix;
        Vector3 posInClipping = wToLocal.MultiplyPoint3x4(focusStoryCtrl.transform.position);
        
        Vector2 pos = ClippingPanel.transform.localPosition + posInClipping;
        if (pos == Vector2.zero)
        {
            return;
        }

        Vector3 cons = ClippingPanel.transform.localPosition - new Vector3(pos.x, pos.y);
        cons.x = Mathf.Abs(cons.x) > _maxOffset.x ? (cons.x > 0 ? _maxOffset.x : -_maxOffset.x) : cons.x;
        cons.y = Mathf.Abs(cons.y) > _maxOffset.y ? (cons.y > 0 ? _maxOffset.y : -_maxOffset.y) : cons.y;

        // Only the clamped x offset is scaled by the screen-shape factor; y is left as clamped.
        cons.x *= GetXRate();

        if (!animated)
        {
            Vector4 range = ClippingPanel.clipRange;
            range.x = -cons.x;
            range.y = -cons.y;
            ClippingPanel.clipRange = range;
            ClippingPanel.transform.localPosition = cons;
        }
        else
        {
            SpringPanel.Begin(ClippingPanel.gameObject, cons, 8.0f);
        }
    }

    /// <summary>
    /// Picks a multiplier from height divided by width in bands of 0.1 between 1.5 and 1.8. For
    /// example, 720×1136 gives about 1.578, which returns 1.0533333. Ratios below 1.5 or from 1.8
    /// up return 1.
    /// </summary>
    private float GetXRate()
    {
        float wid = Screen.width;
        float hig = Screen.height;

        float rate = hig / wid;

        if (rate < 1.5f)
        {
            return 1.0f;
        }
        else if (rate < 1.6f)
        {
            return 1.0533333f;
        }
        else if (rate < 1.7f)
        {
            return 1.0826666f;
        }
        else if (rate < 1.8f)
        {
            return 1.1271111f;
        }

        return 1.0f;
    }

	#endregion
}
