/*
 * Shows one inheritance option, coin or cash. It recomputes its labels whenever either hero is
 * set. Contributed experience is the source's Exp times a config rate, rounded up. For example,
 * Exp 1000 at rate 0.75 gives 750. The resulting level is the level for the target's Exp plus that
 * amount.
 */
using UnityEngine;
using Common;


public class InheritPreviewComp : MonoBehaviour {

	public enum InheritType {
		coin,
		cash,
	}

	public UILabel LabelContributeExp;
	public PropertyComp PropertyFrom;
	public PropertyComp PropertyTo;
	public UILabel LabelMoney;
	public InheritType TypeInherit;
	public UILabel LeftHeroName;
	public UILabel RightHeroName;

	DataObj.HeroObj hFrom;
	DataObj.HeroObj hTo;	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public DataObj.HeroObj HeroFrom {
		set {
			hFrom = value;
			RefreshVal();
		}
	}

	public DataObj.HeroObj HeroTo {
		set {
			hTo = value;
			RefreshVal();
		}
	}

	void RefreshVal() {
		LabelContributeExp.text = GetContributedExp().ToString();
		LabelMoney.text = GetMoneyNeeded().ToString();
		// PropertyFrom shows the target's current level and PropertyTo its level after
		// inheritance, or 0 while a hero is missing.
		PropertyFrom.PropVal = (hTo == null) ? 0 : hTo.Level;
		PropertyTo.PropVal = GetHeroNewLv();	
		LeftHeroName.text = (hFrom == null) ? Constants.ColorError + "请选择英雄:" : hFrom.HeroName + ":";
		RightHeroName.text = (hTo == null) ? string.Empty : hTo.HeroName + ":";
	}

	int GetMoneyNeeded() {
		if (TypeInherit == InheritType.coin)
			return ConfigUtil.GetConfig <int>("main/imoGoldCost");
		return ConfigUtil.GetConfig <int>("main/imoCoinCost");
	}

	int GetContributedExp() {
		if (hFrom != null) {
			if (TypeInherit == InheritType.coin)
				return Mathf.CeilToInt(hFrom.Exp * ConfigUtil.GetConfig<float>("main/imoGoldRate"));
			return Mathf.CeilToInt(hFrom.Exp * ConfigUtil.GetConfig<float>("main/imoCoinRate"));
		} else
			return 0;
	}

	/// <summary>
	/// Returns 0 until both heroes are set.
	/// </summary>
	public int GetHeroNewLv() {
		if (hFrom == null || hTo == null)
			return 0;
		int exp = hTo.Exp + GetContributedExp();
		int lv = GlobalUtils.GetHeroLevelByExp(exp);
		return lv;
	}
}
