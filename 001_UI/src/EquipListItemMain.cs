/*
 * Fills the always-visible part of an equip row: title, wear-state buttons, icon, stars, quality
 * border and attribute lines. Everything is driven from the EquipInfo setter. It hides all
 * property slots, puts the main attribute in slot 0 and hands the rest to SetSubProperty. The load
 * and unload buttons and the status sprite follow EquipItem.IsCurrentEquip as it stands at
 * assignment time.
 */
using UnityEngine;
using DataObj;
using Common;

public class EquipListItemMain : MonoBehaviour
{
    public EquipListItem EquipItem;
    public UILabel LabelTitle;
    public PropertyComp[] Properties;
    public UIButton BtnLoad;
    public UIButton BtnUnload;
    public AssetBundleTexture SpriteIcon;
    public UISprite SpriteCurrStatus;
    public StarComp Star;
    public UISprite Border;

    private EquipObj eInfo;
    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public EquipObj EquipInfo
    {
        set
        {
            eInfo = value;
            foreach (PropertyComp prop in Properties)
            {
                // A null slot, or this component having been destroyed, ends the whole setter
                // here, so nothing below it updates.
                if (this == null || prop == null)
                {
                    return;
                }
                prop.gameObject.SetActive(false);
            }
            int quality = eInfo.Quality;
            LabelTitle.text = eInfo.DisplayName;
            // 穿戴状态
            NGUITools.SetActive(BtnLoad.gameObject, !EquipItem.IsCurrentEquip);
            NGUITools.SetActive(BtnUnload.gameObject, EquipItem.IsCurrentEquip);
            SpriteCurrStatus.gameObject.SetActive(EquipItem.IsCurrentEquip);

            SpriteIcon.AssetBundleName = "icon_item";
            SpriteIcon.AssetName = eInfo.Icon;
            SpriteIcon.ShowImg();
            // 设置第一个属性
            Properties[0].gameObject.SetActive(true);
            Properties[0].PropType = eInfo.GetAttrType();
            Properties[0].PropVal = eInfo.GetAttrBaseValue();
            Star.StarNum = eInfo.Quality;
            // Quality picks the border sprite by name and also sets the star count; for example,
            // Quality 4 uses Border_Equip_4 and four stars.
            Border.spriteName = "Border_Equip_" + quality;
            SetSubProperty();
        }
    }
    //---------------------------------// Private
    private void SetSubProperty() // 设置第二个及以上的属性
    {
        // Stats go in fixed order (Strength, Agile, Stamina, Intelligence), each only when above
        // zero, packed into the next free slot from 1. With Strength 0, Agile 5 and Intelligence
        // 3, slot 1 shows Agile and slot 2 Intelligence. With all four positive, slots 1 to 4 are
        // used, so Properties then needs five entries.
        int subPropIdx = 1;
        if (eInfo.Strength > 0)
        {
            Properties[subPropIdx].gameObject.SetActive(true);
            Properties[subPropIdx].PropType = AttributeType.Strength;
            Properties[subPropIdx].PropVal = eInfo.Strength;
            subPropIdx++;
        }
        if (eInfo.Agile > 0)
        {
            Properties[subPropIdx].gameObject.SetActive(true);
            Properties[subPropIdx].PropType = AttributeType.Agile;
            Properties[subPropIdx].PropVal = eInfo.Agile;
            subPropIdx++;
        }
        if (eInfo.Stamina > 0)
        {
            Properties[subPropIdx].gameObject.SetActive(true);
            Properties[subPropIdx].PropType = AttributeType.Stamina;
            Properties[subPropIdx].PropVal = eInfo.Stamina;
            subPropIdx++;
        }
        if (eInfo.Intelligence > 0)
        {
            Properties[subPropIdx].gameObject.SetActive(true);
            Properties[subPropIdx].PropType = AttributeType.Intelligence;
            Properties[subPropIdx].PropVal = eInfo.Intelligence;
            subPropIdx++;
        }
    }

    void OnClick()
    {
    }
}
