/*
 * Shows a queue of speaker lines one at a time in either a player panel or an NPC panel, revealing
 * each line character by character. StartDialog and SetDialogs both clear state through Reset and
 * store the caller's list. StartDialog also starts NextDialog itself, while after SetDialogs the
 * coroutine has to be started by other code. Each NextDialog run shows the head of the list and
 * then removes it. When the list is empty, the panel hides and the stored callback, if there is
 * one, is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class DialogueController : MonoBehaviour
{
    public delegate void OnDialogComplete();

    [SerializeField] public GameObject Player;
    [SerializeField] public GameObject Npc;

    [SerializeField] public AssetBundleTexture PlayerPortrait;
    [SerializeField] public AssetBundleTexture NpcPortrait;

    [SerializeField] public UILabel PlayerName;
    [SerializeField] public UILabel NpcName;
    [SerializeField] public UILabel PlayerContent;
    [SerializeField] public UILabel NpcContent;

    [SerializeField] public GameObject PlayerContinue;
    [SerializeField] public GameObject NpcContinue;

    /// <summary>
    /// Set only by StartDialog and invoked once NextDialog finds the list empty.
    /// </summary>
    OnDialogComplete _callback;

    /// <summary>
    /// True while a line is being typed out. Clearing it makes the typing loop stop and append the
    /// rest of the line at once.
    /// </summary>
    bool _isDisplaying;
    List<Dialogue> _dialogues;

    /// <summary>
    /// True in StartDialog mode, where the next line waits for a click. False in SetDialogs mode,
    /// where each line is cleared automatically 1.2 seconds after it finishes.
    /// </summary>
    bool _isAsync;

    void Awake()
    {
        
    }

    void Reset()
    {
        _callback = null;
        _dialogues = null;

        _isDisplaying = false;
        _isAsync = false;

        ResetContent();
    }

    void ResetContent()
    {
        Player.SetActive(false);
        Npc.SetActive(false);

        PlayerPortrait.mainTexture = NpcPortrait.mainTexture = Common.GlobalUtils.ClearImage;
        PlayerName.text = NpcName.text = PlayerContent.text = NpcContent.text = string.Empty;
    }

    /// <summary>
    /// A press during typing only completes the current line; a press after the line is complete
    /// starts the next one.
    /// </summary>
    void OnContinueClicked()
    {
        if (_isDisplaying)
        {
            _isDisplaying = false;
        }
        else
        {
            StartCoroutine(NextDialog());
        }
    }

    public void StartDialog(List<Dialogue> dialogues, OnDialogComplete callback)
    {
        Reset();

        _isAsync = true;
        _dialogues = dialogues;
        _callback = callback;

        gameObject.SetActive(true);
     
        StartCoroutine(NextDialog());
    }

    public void SetDialogs(List<Dialogue> dialogues)
    {
        Reset();

        _isAsync = false;
        _dialogues = dialogues;

        // Includes inactive children, so every UIButton under this object is hidden, not just the
        // visible ones.
        UIButton[] btns = gameObject.GetComponentsInChildren<UIButton>(true);

        foreach (var btn in btns)
        {
            btn.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows one side and clears the other side's text and portrait, so the previous speaker's
    /// content does not stay visible.
    /// </summary>
    void SetPlayerDialogActive(bool isActive)
    {
        Player.SetActive(isActive);
        Npc.SetActive(!isActive);

        if (isActive)
        {
            NpcContent.text = string.Empty;
            NpcPortrait.mainTexture = GlobalUtils.ClearImage;
        }
        else
        {
            PlayerContent.text = string.Empty;
            PlayerPortrait.mainTexture = GlobalUtils.ClearImage;
        }
    }

    public IEnumerator NextDialog()
    {
        if (_dialogues == null || _dialogues.Count <= 0)
        {
            gameObject.SetActive(false);

            if (_callback != null)
            {
                _callback();
            }

            yield break;
        }

        var dialog = _dialogues[0];

        UILabel content;
        GameObject clickContinue;

        if (dialog.Speaker == Dialogue.DialogueSpeaker.Player)
        {
            SetPlayerDialogActive(true);

            PlayerName.text = dialog.Name;
            PlayerPortrait.AssetBundleName = DataObj.HeroObj.GetAbHeroHalf(dialog.HalfId);
            PlayerPortrait.autoResize = true;
            PlayerPortrait.Show = true;

            content = PlayerContent;
            clickContinue = PlayerContinue;
        }
        else
        {
            SetPlayerDialogActive(false);

            NpcName.text = dialog.Name;
            NpcPortrait.AssetBundleName = DataObj.HeroObj.GetAbHeroHalf(dialog.HalfId);
            NpcPortrait.Show = true;

            content = NpcContent;
            clickContinue = NpcContinue;
        }

        _isDisplaying = true;
        content.text = string.Empty;

        int counter = 0;
        // Adds one character every 0.06 seconds, so a 50-character line takes about 3 seconds
        // unless a click clears _isDisplaying first.
        while (_isDisplaying && (counter < dialog.Content.Length))
        {
            content.text += dialog.Content[counter++];

            yield return new WaitForSeconds(0.06f);
        }

        if (!_isDisplaying && counter < dialog.Content.Length)
        {
            content.text += dialog.Content.Substring(counter);
        }

        // Allow to skip current dialog
       
        clickContinue.gameObject.SetActive(true);

        // Removes the shown line from the stored list. That list is the caller's own list object,
        // so the next run shows the following entry.
        _dialogues.Remove(dialog);

        _isDisplaying = false;

        // If it is not async, wait for while and clear content automatically 
        if (!_isAsync)
        {
            yield return new WaitForSeconds(1.2f);

            ResetContent();
        }
    }
}
