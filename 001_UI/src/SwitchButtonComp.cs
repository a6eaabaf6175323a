/*
 * Two-state toggle that shows only the ButtonSeqs child whose index equals the enum value of
 * ButtonStatus. A click flips between Selected and Unselected and reports selection through
 * onSelected with the object's name. As a tab-group button, a selected button ignores clicks, so
 * only another button can deselect it.
 */
using UnityEngine;

public class SwitchButtonComp : MonoBehaviour {
    public delegate void OnSelected(string goName);
    public OnSelected onSelected;

    public enum ButtonType
    {
        Selected = 0,
        Unselected = 1,
        Disabled = 2
    }

    public bool isTabGroupButton = true;
    public int SelectedIdx = 0;
    public GameObject[] ButtonSeqs = new GameObject[2];

    void Start () {

	}

    void Awake()
    {
        // Wraps the inspector index into range before the cast; with the default two entries, 3
        // becomes 1, i.e. Unselected.
        SelectedIdx = SelectedIdx % ButtonSeqs.Length;
        ButtonStatus = (ButtonType)SelectedIdx;
    }


    private ButtonType buttonStatus;

    public ButtonType ButtonStatus
    {
        get
        {
            return buttonStatus;
        }
        set
        {
            buttonStatus = value;
            UpdateView((int)buttonStatus);
        }
    }

    void UpdateView(int idx)
    {
        SelectedIdx = idx;
        for (int index = 0; index < ButtonSeqs.Length; index++)
        {
            if (index == idx)
            {
                ButtonSeqs[index].SetActive(true);
            }
            else
            {
                ButtonSeqs[index].SetActive(false);
            }
        }
    }

    private void OnClick()
    {
        if (isTabGroupButton && ButtonStatus == ButtonType.Selected)
        {
            return;
        }

        SelectedIdx = SelectedIdx + 1;
        // Modulo 2 means a click only toggles between Selected and Unselected and never reaches
        // Disabled.
        SelectedIdx = SelectedIdx % 2;
        ButtonStatus = (ButtonType)SelectedIdx;

        if(ButtonStatus == ButtonType.Selected && onSelected != null)
        {
            onSelected(this.gameObject.name);
        }
    }

    void Update () {
        
	}
}
