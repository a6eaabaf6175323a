/*
 * Fills the hero summary panel for the hero selected in MyArrayPage. It loads the full portrait
 * through an asset bundle texture, then applies the hero's image offset and scale once loading
 * completes. Before that, it undoes the current offset so the image starts from the origin. It
 * also sets stars, level, name, experience progress, attributes and battle power. A click opens
 * the full hero detail window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace MyArray
{
public class HeroDataComp : MonoBehaviour
{
	public AssetBundleTexture AbTexture;
	public StarComp Star;
	public UILabel LabelLevel;
	public UILabel LabelName;
	public UISlider SliderExp;
	public UILabel LabelExp;
	
	public UILabel LabelStrength;
	public UILabel LabelAgility;
	public UILabel LabelStamina;
	public UILabel LabelIntelligence;
	
	public UILabel LabelAttack;
	public UILabel LabelDefence;
	public UILabel LabelHp;
	public UILabel LabelBattlePower;
	
	public GameObject ImgOffsetGo;

	void Start () {
	
	}

	void Update () {
	
	}

	public void RefreshVal()
	{
		DataObj.HeroObj hinfo = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];

		AbTexture.AssetBundleName = hinfo.AbHeroFull;
        // Loading can finish after this panel is destroyed or hidden. In that case the callback
        // does nothing, and the offset is left as it was.
        AbTexture.onLoadComplete = delegate()
        {
            if (this == null || this.gameObject == null || !this.gameObject.activeInHierarchy || ImgOffsetGo == null || !ImgOffsetGo.activeInHierarchy)
            {
                return;
            }
            IDictionary imgInfo = hinfo.FullImgOffset1;
            float x = imgInfo.GetValue<float>("x");
            float y = imgInfo.GetValue<float>("y");
            float s = imgInfo.GetValue<float>("s");
            ImgOffsetGo.transform.localPosition = new Vector3(x, y, ImgOffsetGo.transform.localPosition.z);
            ImgOffsetGo.transform.localScale = new Vector3(s, s, 1);
        };

        Vector3 offset = ImgOffsetGo.transform.localPosition;
        Vector3 strangeScale = ImgOffsetGo.transform.localScale;
        // 解决ImgOffsetGO乘上scale后无法回到原点
        Vector3 localScaleOffset = new Vector3(-offset.x / strangeScale.x, -offset.y / strangeScale.y);
        AbTexture.ShowImg(localScaleOffset);

		Star.StarNum = hinfo.Quality;
		LabelLevel.text = string.Format("Lv{0}", hinfo.Level);
		LabelName.text = string.Format("{0}", hinfo.HeroName);
		RefreshExpSlider (hinfo);

		LabelStrength.text = hinfo.Strength.ToString ();
		LabelAgility.text = hinfo.Agile.ToString ();
		LabelStamina.text = hinfo.Stamina.ToString ();
		LabelIntelligence.text = hinfo.Intelligence.ToString (); 
		
		LabelAttack.text = hinfo.Atk.ToString ();
		LabelDefence.text = hinfo.Def.ToString ();
		LabelHp.text = hinfo.Hp.ToString ();
		LabelBattlePower.text = hinfo.BattlePower.ToString ();
	}
	
	/// <summary>
	/// When the level is at least the number of map entries, the hero is treated as max level.
	/// Otherwise progress is measured within the current level: thresholds of 100 and 250 with 160
	/// exp give 0.4 and "160/250".
	/// </summary>
	private void RefreshExpSlider(DataObj.HeroObj hObj)
	{
		IDictionary lvlExpMap = ConfigUtil.GetConfig<IDictionary>("main/heroLvlExpMap");
		if (hObj.Level >= lvlExpMap.Count)
		{
			SliderExp.sliderValue = 1.0f;
			LabelExp.text = "满级";
		}
		else
		{
			int preLevelExp = lvlExpMap.GetValue<int>(hObj.Level.ToString());
			int tarLevelExp = lvlExpMap.GetValue<int>((hObj.Level + 1).ToString());
			SliderExp.sliderValue = ((float)(hObj.Exp - preLevelExp)) / ((float)(tarLevelExp - preLevelExp));
			LabelExp.text = hObj.Exp + "/" + tarLevelExp;
		}
	}

    /// <summary>
    /// The close callback only writes a log line.
    /// </summary>
    private void OnClick()
    {
        DataObj.HeroObj hInfo = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        UI.HeroDetail.HeroDetailMainController.DisplayHeroDetail(hInfo, delegate()
        {
            GameLog.Log("window closed");
        });
    }
}
}
