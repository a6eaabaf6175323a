/*
 * Keeps a group of SwitchButtonComp buttons mutually exclusive. On Start it selects the button at
 * SelectedIdx and subscribes to each button's onSelected. When a button reports selection by
 * object name, every button whose name matches is set to Selected and all the others to
 * Unselected.
 */
using UnityEngine;

public class TabGroupButtons : MonoBehaviour {
    public SwitchButtonComp[] switchBtns;
    public int SelectedIdx;
    public void ResetButtons()
    {
        if (switchBtns == null)
        {
            return;
        }

        SelectedIdx = SelectedIdx % switchBtns.Length;
        UpdateView(SelectedIdx);
        
        for (int i = 0; i < switchBtns.Length; i++)
        {
            // Appending the index makes the names distinct so the name lookup picks one button;
            // each further call to ResetButtons appends more digits.
            switchBtns[i].name += i;
            switchBtns[i].onSelected = OnSwitchBtnClick;
        }
    }

    void Start () {
        ResetButtons();
    }
    
    
    void Awake()
    {

    }

    
    void OnSwitchBtnClick(string goName)
    {
        UpdateView(goName);
    }

    void UpdateView(string goName)
    {
        for (int i = 0; i < switchBtns.Length; i++)
        {
            if (switchBtns[i].name.Equals(goName))
            {
                switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Selected;
            }
            else
            {
                switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Unselected;
            }
        }
    }

    void UpdateView(int idx)
    {
        for (int i = 0; i < switchBtns.Length; i++)
        {
            if (i == idx)
            {
                switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Selected;
            }
            else
            {
                switchBtns[i].ButtonStatus = SwitchButtonComp.ButtonType.Unselected;
            }
        }
    }

    void Update () {
        
	}
}
