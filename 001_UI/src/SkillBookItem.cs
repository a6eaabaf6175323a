/*
 * Shows one row of the skill book list. Setting SkillBookObj fills in the icon, name, description,
 * count, quality border and stars. It also shows either a study or an upgrade button, depending on
 * whether the hero named by MyArrayPage.Instance.CurrHeroKey lacks the book's skill. Clicking
 * sends OnSkillBookStudy with the item key up to HeroSkillStudyPage. A confirmation dialog comes
 * first only for a new skill.
 */
using UnityEngine;
using Common;

public class SkillBookItem : MonoBehaviour {

    public UILabel LabelBookName;
    public UILabel LabelBookDesc;
    public UILabel LabelBookNum;
    public DynamicButton BtnDynamicStudy;
    public UISprite BorderItemImg;
    public AssetBundleTexture ItemImg;
    public StarComp Star;
    private DataObj.BackpackItemObj bookObj;

    void Start()
    {
        if (ItemImg == null)
        {
            // Falls back to the texture on this object when none is assigned.
            ItemImg = GetComponent<AssetBundleTexture>();
        }
    }

    void Update()
    {
 
    }

    public DataObj.BackpackItemObj SkillBookObj
    {
        set
        {
            bookObj = value;
            ItemImg.AssetBundleName = "icon_item";
            ItemImg.AssetName = bookObj.IconName;
            ItemImg.ShowImg();
            LabelBookName.text = "技能书:" +bookObj.Name;
            LabelBookDesc.text = bookObj.Desc;
            LabelBookNum.text = "X" + bookObj.Num;
            // The border follows quality. For example, Quality 3 gives "Border_Equip_3", and the
            // star count is also 3.
            BorderItemImg.spriteName = "Border_Equip_" + bookObj.Quality;
            Star.StarNum = bookObj.Quality;

            // 如果是新技能, 显示学习, 如果不是新技能则显示升级
            if (IsNewSkill)  
            {
                BtnDynamicStudy.ButtonText = "学 习";
                BtnDynamicStudy.ButtonBg = "Bg_Btn_1";
            }
            else
            {
                BtnDynamicStudy.ButtonText = "升 级";
                BtnDynamicStudy.ButtonBg = "Bg_Btn_2";
            }
        }
    }

    private void OnStudyBtnClick()  
    {
        if (IsNewSkill)
        {
            MessageBox.PopupConfirmableMessage
                (
                    string.Format("您确定要学习新技能: 【{0}】吗?", bookObj.Name),
                    button =>
                    {
                        if (button == MessageBox.ButtonType.Confirm)
                        {
                            // Only the Confirm button sends the request; any other button drops
                            // it.
                            SendMessageUpwards("OnSkillBookStudy", bookObj.ItemKey);
                        }
                    }
                );
            // tracking
            DataTracking.SendBtnClickEvent("学习技能", TrackingModule.英雄);
        }
        else
        {
            SendMessageUpwards("OnSkillBookStudy", bookObj.ItemKey);
            // tracking
            DataTracking.SendBtnClickEvent("升级技能", TrackingModule.英雄);
        }
        
    }

    // 是否为还未学会的技能
    private bool IsNewSkill
    {
        get
        {
            // Evaluated on every access, so it uses the current hero and skills at the moment of
            // the click. The book config's "referId" is the skill id passed to HasSkill.
            DataObj.HeroObj heroObj = Common.GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
            return !heroObj.HasSkill(bookObj.ItemConfig.GetValue<int>("referId"));
        }
    }
}
