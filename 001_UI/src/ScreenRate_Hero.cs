/*
 * Lays out the hero screen for different screen aspect ratios. It overrides the ScreenRateHandler
 * hooks with fixed positions, scales and NGUI panel clip ranges. The 16:9 layout moves the whole
 * page down through TotalOffset and uses taller panels and background. The 5:3 layout sets
 * TotalOffset to the default and then applies the 3:2 layout. The 4:3 layout changes only the hero
 * selection panel.
 */
using UnityEngine;
using System.Collections;

public class ScreenRate_Hero : ScreenRateHandler {

    public Transform SpriteBg; // 背景图
    public Transform Navigate; // 我的阵容 和 英雄列表 的切换 
    public Transform CurrTopArrayPanel_Normal; // 当前TAB是 我的阵容 时
    public Transform CurrTopArrayPanel_Alter; // 当前TAB是 英雄列表 时

    public Transform HeroInfo_CurrentSkill;
    public Transform HeroInfo_HeroProperty;

    public Transform HeroList_Main;  // 英雄列表页面信息
    public UIPanel HeroList_ListPanel; // 半透明的灰色矩形框
    public UIPanel HeroList_HeroSelectionPanel; // 选择英雄的列表

    public Transform SynthesisSelector;
    public UIPanel SynthesisCandidatesPanel;

    public Transform TotalOffset;

    public Transform ArrayList;
    public UIPanel ArrayListPanel;

    public Transform BackButton;
 
	protected override void On16x9Rate()
    {
        TotalOffset.localPosition = new Vector3(0, -69, 0);

        // 背景图
        SpriteBg.localScale = new Vector3(768, 1000, 1);

        // 我的阵容 和 英雄列表 的切换
        Navigate.localPosition = new Vector3(-215, 495, 0);


        // 当前阵容 我的阵容
        CurrTopArrayPanel_Normal.localPosition = new Vector3(0, 45, 0);

        // 当前阵容 英雄列表
        CurrTopArrayPanel_Alter.localPosition = new Vector3(0, 45, 0);

        // 当前技能信息
        HeroInfo_CurrentSkill.localPosition = new Vector3(0, -215, 0);

        // 英雄属性值
        HeroInfo_HeroProperty.localPosition = new Vector3(-66, -270, 0);

        // 英雄列表
        HeroList_Main.localPosition = new Vector3(0, 70, 0);

        // 半透明灰色矩形框
        HeroList_ListPanel.transform.localPosition = new Vector3(-365, 255, 0);
        // clipRange is (centre x, centre y, width, height). Here the clip centre x of 362 roughly
        // cancels the panel's own x of -365.
        HeroList_ListPanel.clipRange = new Vector4(362, -392, 740, 780);
        // 英雄列表
        HeroList_HeroSelectionPanel.transform.localPosition = new Vector3(0, 141, 0);
        // 903 high, compared with 846 in the 3:2 layout, gives 57 more units of visible list on
        // 16:9.
        HeroList_HeroSelectionPanel.clipRange = new Vector4(0, -216, 740, 903);


        // 返回按钮
        BackButton.localPosition = new Vector3(307, 482, 0);

        // 阵容列表
        ArrayList.localPosition = new Vector3(0, 72, 0);
        // These are the same lineup list values as in the 3:2 layout.
        ArrayListPanel.clipRange = new Vector4(0, -237, 717, 633);


        SynthesisCandidatesPanel.transform.localPosition = new Vector3(0, 140, 0);
        SynthesisCandidatesPanel.clipRange = new Vector4(0, -150, 740, 886);
	}

    protected override void On5x3Rate()
    {
        TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
        // On3x2Rate never sets TotalOffset, so the default assigned just above is kept.
        On3x2Rate();
    }

    protected override void On3x2Rate()
    {
        // 背景图
        SpriteBg.localScale = new Vector3(768, 950, 1);

        // 我的阵容 和 英雄列表 的切换
        Navigate.localPosition = new Vector3(-215, 473, 0);


        // 当前阵容 我的阵容
        CurrTopArrayPanel_Normal.localPosition = new Vector3(0, 45, 0);

        // 当前阵容 英雄列表
        CurrTopArrayPanel_Alter.localPosition = new Vector3(0, 45, 0);

        // 当前技能信息
        HeroInfo_CurrentSkill.localPosition = new Vector3(0, -197, 0);

        // 英雄属性值
        HeroInfo_HeroProperty.localPosition = new Vector3(-66, -270, 0);

        // 英雄列表
        HeroList_Main.localPosition = new Vector3(0, 58, 0);

        // 半透明灰色矩形框
        HeroList_ListPanel.transform.localPosition = new Vector3(-365, 245, 0);
        HeroList_ListPanel.clipRange = new Vector4(362, -362, 740, 740);
        // 英雄列表
        HeroList_HeroSelectionPanel.transform.localPosition = new Vector3(0, 122, 0);
        HeroList_HeroSelectionPanel.clipRange = new Vector4(0, -179, 740, 846);


        // 返回按钮
        BackButton.localPosition = new Vector3(307, 458, 0);

        // 阵容列表
        ArrayList.localPosition = new Vector3(0, 72, 0);
        ArrayListPanel.clipRange = new Vector4(0, -237, 717, 633);


        SynthesisCandidatesPanel.transform.localPosition = new Vector3(0, 107, 0);
        SynthesisCandidatesPanel.clipRange = new Vector4(0, -122, 740, 830);
    }

    protected override void On4x3Rate()
    {

        HeroList_HeroSelectionPanel.transform.localPosition = new Vector3(0, 128, 0);
        // Every other element keeps the values it already had.
        HeroList_HeroSelectionPanel.clipRange = new Vector4(0, -130, 740, 750);
    }
}
