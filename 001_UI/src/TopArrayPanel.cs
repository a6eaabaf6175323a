/*
 * Shows the player's current battle lineup at the top of the page. Each enable resets the panel to
 * its default mode and passes the battle hero list to both the slot panel and the lineup effect
 * component. Setting PageType switches between the modify and save buttons.
 */
using UnityEngine;
using System.Collections;

public class TopArrayPanel : MonoBehaviour
{
    public enum DisplayType
    {
        DefaultPage,
        ModifyPage
    }

    public UIButton BtnToModifyArray;
    public UIButton BtnToSaveArray;
    public CurrentArrayPanel ArrayPanel;
    public SFX SFXComp;

    private DisplayType _type;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Runs on every enable, so returning to the page drops modify mode and rebuilds the slots from
    /// the stored lineup.
    /// </summary>
    private void OnEnable()
    {
        InitVal();
    }

    private void InitVal()
    {
        PageType = DisplayType.DefaultPage;
        // Assigning HeroKeys rebuilds every slot in CurrentArrayPanel right away.
        ArrayPanel.HeroKeys = Common.GlobalData.Player.HeroInfo.BattleHeroList;
        SFXComp.ArrayList = Common.GlobalData.Player.HeroInfo.BattleHeroList;
    }

    /// <summary>
    /// Default mode shows the modify button and hides save, and modify mode does the reverse. A
    /// button left unassigned is skipped.
    /// </summary>
    public DisplayType PageType
    {
        set
        {
            _type = value;

            switch (value)
            {
                case DisplayType.DefaultPage:
                    if (BtnToModifyArray != null)
                    {
                        NGUITools.SetActive(BtnToModifyArray.gameObject, true);
                    }
                    if (BtnToSaveArray != null)
                    {
                        NGUITools.SetActive(BtnToSaveArray.gameObject, false);
                    }
                    break;
                case DisplayType.ModifyPage:
                    if (BtnToModifyArray != null)
                    {
                        NGUITools.SetActive(BtnToModifyArray.gameObject, false);
                    }
                    if (BtnToSaveArray != null)
                    {
                        NGUITools.SetActive(BtnToSaveArray.gameObject, true);
                    }
                    break;
            }
        }
    }
}
