/*
 * Lays out the inn screen for different screen aspect ratios by overriding the ratio hooks of
 * ScreenRateHandler. Each override writes fixed local positions and scales into the transforms
 * assigned in the inspector, and sets the row height of the two hero grids. The 16:9 and 5:3
 * layouts call Reposition on the normal grid at once, while every exchange grid and the 3:2 normal
 * grid only set repositionNow.
 */
using Common;
using UnityEngine;

public class ScreenRate_Inn : ScreenRateHandler
{
    public Transform TotalOffset;
    public Transform SpriteBgAll;
    public Transform SpriteBg1;
    public Transform SpriteLine1;
    public Transform SpriteBgTitle;
    public Transform TitleLabel;
    public Transform NameLine;
    public Transform Header1;
    public Transform Header2;
    public Transform PanelMain;
    public Transform Navigation;
    public Transform HeroSoulInfo;
    public Transform NormalInn;
    public Transform NormalContainer;
    public Transform ExchangeInn;
    public Transform ExchangeContainer;

    protected override void On16x9Rate()
    {
        // Only this ratio takes the shared page offset from Constants; 5:3 sets its own offset and
        // 3:2 leaves TotalOffset as it is.
        this.TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET; 
        this.PanelMain.localPosition = new Vector3(0f, 50f, -1f);   
        this.SpriteBgAll.localScale = new Vector3(768f, 1000f, 1f);
        this.SpriteBg1.localPosition = new Vector3(0f, 397f, 0f);
        this.SpriteBg1.localScale = new Vector3(746f, 168f, 1f);
        this.Header1.localPosition = new Vector3(6f, 386f, -2f);
        this.Header2.localPosition = new Vector3(-211f, 334f, 0f);
        this.NameLine.localPosition = new Vector3(0f, 10f, 0f);
        this.SpriteLine1.localPosition = new Vector3(0f, 302f, 0f);
        this.Navigation.localPosition = new Vector3(-211f, 207f, 0f);
        this.HeroSoulInfo.localPosition = new Vector3(143f, 207f, 0f);
        this.NormalInn.localPosition = new Vector3(0f, 0f, 0f);
        this.NormalContainer.localPosition = new Vector3(-272f, -72f, 0f);
        var normalContainerGrid = this.NormalContainer.GetComponent<UIGrid>();
        // The tallest rows of the three layouts: 280 here, 275 for 5:3 and 3:2.
        normalContainerGrid.cellHeight = 280f;
        // The layout is applied immediately here, so child positions match the new cell height
        // before this method returns.
        normalContainerGrid.Reposition();
        this.ExchangeInn.localPosition = new Vector3(0f, -10f, 0f);
        var exchangeContainerGrid = this.ExchangeContainer.GetComponent<UIGrid>();
        exchangeContainerGrid.cellHeight = 310f;
        // This marks the grid for layout rather than placing its children at once.
        exchangeContainerGrid.repositionNow = true;
    }

    protected override void On5x3Rate()
    {
        // The whole page is shifted down 38 units, and the panel and background are placed lower
        // and shorter than in 16:9.
        this.TotalOffset.localPosition = new Vector3(0f, -38f, 0f); 
        this.PanelMain.localPosition = new Vector3(0f, 30f, -1f);   
        this.SpriteBgAll.localScale = new Vector3(768f, 950f, 1f);
        this.SpriteBg1.localPosition = new Vector3(0f, 372f, 0f);
        this.SpriteBg1.localScale = new Vector3(746f, 168f, 1f);
        this.Header1.localPosition = new Vector3(6f, 362f, -2f);
        this.Header2.localPosition = new Vector3(-211f, 306f, 0f);
        this.NameLine.localPosition = new Vector3(0f, 10f, 0f);
        this.SpriteLine1.localPosition = new Vector3(0f, 278f, 0f);
        this.Navigation.localPosition = new Vector3(-211f, 207f, 0f);
        this.HeroSoulInfo.localPosition = new Vector3(143f, 207f, 0f);
        // The normal inn is raised by 14 and its container by 20 compared with 16:9, together with
        // a smaller cell height.
        this.NormalInn.localPosition = new Vector3(0f, 14f, 0f);
        this.NormalContainer.localPosition = new Vector3(-272f, -52f, 0f);
        var normalContainerGrid = this.NormalContainer.GetComponent<UIGrid>();
        normalContainerGrid.cellHeight = 275f;
        normalContainerGrid.Reposition();
        this.ExchangeInn.localPosition = new Vector3(0f, -10f, 0f);
        var exchangeContainerGrid = this.ExchangeContainer.GetComponent<UIGrid>();
        exchangeContainerGrid.cellHeight = 290f;
        exchangeContainerGrid.repositionNow = true;
    }

    protected override void On3x2Rate()
    {
        // Matches the 5:3 layout except that TotalOffset is not changed and the exchange rows are
        // 280 instead of 290.
        this.PanelMain.localPosition = new Vector3(0f, 30f, -1f);   
        this.SpriteBgAll.localScale = new Vector3(768f, 950f, 1f);
        this.SpriteBg1.localPosition = new Vector3(0f, 372f, 0f);
        this.SpriteBg1.localScale = new Vector3(746f, 168f, 1f);
        this.Header1.localPosition = new Vector3(6f, 362f, -2f);
        this.Header2.localPosition = new Vector3(-211f, 306f, 0f);
        this.NameLine.localPosition = new Vector3(0f, 10f, 0f);
        this.SpriteLine1.localPosition = new Vector3(0f, 278f, 0f);
        this.Navigation.localPosition = new Vector3(-211f, 207f, 0f);
        this.HeroSoulInfo.localPosition = new Vector3(143f, 207f, 0f);
        this.NormalInn.localPosition = new Vector3(0f, 14f, 0f);
        this.NormalContainer.localPosition = new Vector3(-272f, -52f, 0f);
        var normalContainerGrid = this.NormalContainer.GetComponent<UIGrid>();
        normalContainerGrid.cellHeight = 275f;
        // Unlike the other two layouts, the normal grid is only marked for repositioning here.
        normalContainerGrid.repositionNow = true;
        this.ExchangeInn.localPosition = new Vector3(0f, -10f, 0f);
        var exchangeContainerGrid = this.ExchangeContainer.GetComponent<UIGrid>();
        exchangeContainerGrid.cellHeight = 280f;
        exchangeContainerGrid.repositionNow = true;
    }

    /// <summary>
    /// Empty, so at 4:3 every transform keeps its inspector layout.
    /// </summary>
    protected override void On4x3Rate()
    {
    }
}
