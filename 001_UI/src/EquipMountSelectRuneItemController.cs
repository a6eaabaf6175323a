/*
 * Drives one row of the gem selection list: it shows a backpack item's name, count, icon, stars,
 * level and attribute bonus, and turns the row's button into an insert, change or detach action.
 * The list controller sets IsCurrent, IsChange and Item, then calls UpdateItemUi, so those flags
 * must be set before the refresh. On click, the row sends one of three configured message names to
 * GoBtnClickMessageTarget, passing itself so the receiver can read Item.
 */
using Common;
using DataObj;
using UI.EquipOperation;
using UnityEngine;

public class EquipMountSelectRuneItemController : MonoBehaviour
{
    public UILabel LabelName;
    // 描述
    public UILabel LabelDesc;

    // 数量
    public UILabel LabelNum;

    public DynamicButton ButtonUse;

    // 列表显示
    public GameObject GoAttribute;
    public UISprite SpriteAttribute;
    public UILabel LabelAttribute;
    public StarComp StarPanel;
    public AssetBundleTexture SpriteItem;
    public GameObject GoCurrentUse;

    public GameObject GoBtnClickMessageTarget;
    public string InsertFunction;
    public string ChangeFunction;
    public string DetachFunction;

    private BackpackItemObj _item;

    private bool _isChange;
    private bool _isCurrent;

    public BackpackItemObj Item
    {
        get
        {
            return _item;
        }

        set
        {
            _item = value;
        }
    }

    public bool IsChange
    {
        get
        {
            return _isChange;
        }

        set
        {
            _isChange = value;
        }
    }

    /// <summary>
    /// 是否是当前使用的道具
    /// </summary>
    public bool IsCurrent
    {
        get
        {
            return _isCurrent;
        }

        set
        {
            _isCurrent = value;
        }
    }

    /// <summary>
    /// 更新显示
    /// </summary>
    public void UpdateItemUi()
    {
        // Nothing is drawn until both a player and an item exist, so a row with no Item keeps
        // whatever it showed before.
        if (Common.GlobalData.Player == null || Item == null)
        {
            return;
        }

        LabelName.text = Item.Name;
        // 数量
        LabelNum.text = "x" + Item.Num;
        // 图标
        SpriteItem.AssetBundleName = "icon_item";
        SpriteItem.AssetName = Item.IconName;
        SpriteItem.ShowImg();
        // 品质
        StarPanel.StarNum = Item.Quality;

        // IsCurrent wins over IsChange. A row for the mounted gem shows the detach label and the
        // current-use marker even if IsChange is still true from an earlier use of the row.
        // Otherwise IsChange picks the change label over insert.
        if (IsCurrent)
        {
            ButtonUse.ButtonText = "卸 下";
            ButtonUse.ButtonBg = "Bg_Btn_3";

            GoCurrentUse.SetActive(true);
        }
        else
        {
            GoCurrentUse.SetActive(false);
            if (IsChange)
            {
                ButtonUse.ButtonText = "更 换";
                ButtonUse.ButtonBg = "Bg_Btn_1";
            }
            else
            {
                ButtonUse.ButtonText = "插 入";
                ButtonUse.ButtonBg = "Bg_Btn_1";
            }
        }

        LabelDesc.text = string.Format("Lv {0}", Item.Level);

        // The item's Category picks the attribute icon. The bonus comes from the item config's "v"
        // integer, so a config value of 30 shows as "+30".
        SpriteAttribute.spriteName = AtlasUtils.TypeConfigVal2AttrIconDict[Item.Category];
        LabelAttribute.text = "+" + Item.ItemConfig.GetValue<int>("v");
    }

    /// <summary>
    /// The same flag order as UpdateItemUi decides which message goes out. A blank function name
    /// for the chosen action makes the click do nothing.
    /// </summary>
    void OnBtnClick()
    {
        if (GoBtnClickMessageTarget == null)
        {
            return;
        }

        if (IsCurrent)
        {
            // 卸下
            if (!string.IsNullOrEmpty(DetachFunction))
            {
                GoBtnClickMessageTarget.SendMessage(DetachFunction, this);
            }
        }
        else if (IsChange)
        {
            // 更换
            if (!string.IsNullOrEmpty(ChangeFunction))
            {
                GoBtnClickMessageTarget.SendMessage(ChangeFunction, this);
            }
        }
        else
        {
            // 插入
            if (!string.IsNullOrEmpty(InsertFunction))
            {
                GoBtnClickMessageTarget.SendMessage(InsertFunction, this);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
