/*
 * Toggles the assigned UIButton's enabled state each time OnTestBtnClick runs.
 */
using UnityEngine;

public class ButtonTest : MonoBehaviour
{
    public UIButton targetBtn;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTestBtnClick()
    {
        targetBtn.isEnabled = !targetBtn.isEnabled;
    }
}
