/*
 * Shows one hero row and handles that row's buttons. Assigning HeroData fills in the portrait, the
 * name label, the battle power and the in-lineup marks. Button handlers check their own conditions
 * first. Inherit actions are passed up the hierarchy with SendMessageUpwards. Decompose goes to
 * the server, and on success the row shows the rewards, tells its parent list to rebuild and asks
 * an ancestor to refresh the hero count. SelectButtonEnabled switches between the decompose and
 * inherit buttons and the select button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using System;


public class HeroListItemComp : MonoBehaviour {

	public HeroImgInfoComp HeroImgInfo;
	public UILabel LabelName;
	public PropertyComp BattlerPower;
	public UISprite IconIsInArray;
	public UILabel LabelIsInArray;

	public GameObject DecomposeBtn;
	public GameObject InheritBtn;
	public GameObject SelectBtn;

	/// <summary>
	/// Setter only. A value of true shows only SelectBtn, and false shows DecomposeBtn and
	/// InheritBtn; buttons left unassigned are skipped.
	/// </summary>
	public bool SelectButtonEnabled {
		set {
			if (DecomposeBtn != null)
				DecomposeBtn.SetActive(!value);
			if (InheritBtn != null)
				InheritBtn.SetActive(!value);
			if (SelectBtn != null)
				SelectBtn.SetActive(value);
		}
	}

	void Awake() {
		SelectButtonEnabled = false;
	}

	DataObj.HeroObj _heroData;
	/// <summary>
	/// The setter redraws the row immediately, so the value must be non-null because InitVal reads
	/// its fields.
	/// </summary>
	public DataObj.HeroObj HeroData {
		set {
			_heroData = value;
			InitVal();
		}
		get {
			return _heroData;
		}
	}

	void InitVal () {
		HeroImgInfo.HeroInfo = _heroData;
		// QualityColorDict must hold the hero's quality. For example, level 12 gives "Lv12 "
		// followed by the quality colour prefix and the name.
		LabelName.text = string.Format("Lv{0} {1}", _heroData.Level, Constants.QualityColorDict[_heroData.Quality] + _heroData.HeroName);
		BattlerPower.PropType = AttributeType.BattlePower;
		BattlerPower.PropVal = _heroData.BattlePower;
		if (IconIsInArray != null)
			IconIsInArray.gameObject.SetActive(IsInArray);
		if (LabelIsInArray != null)
			LabelIsInArray.gameObject.SetActive(IsInArray);
	}

	bool IsInArray {
		get {
			// True when the hero's key is in the player's battle list.
			return GlobalData.Player.HeroInfo.BattleHeroList.Contains(HeroData.HeroKey);
		}
	}

	void OnSynthesisBtnClicked () {
		var uiSynthesisComp = GameObject.Find("HeroSynthesis");
		uiSynthesisComp.CallLuaBehaviour("SetSelectedHero", HeroData);
	}

	void OnInheritBtnClick () {
		// Players below level 29 only get a message; otherwise an ancestor receives the hero as
		// the inheritance target.
		if (GlobalData.Player.Level < 29) {
			MessageBox.PopupMessage("英雄传承功能需要君主等级" + Constants.ColorGolden + "29[-]级");
			return;
		}
		SendMessageUpwards("DisplayHeroInheritPage", HeroData);
	}

	/// <summary>
	/// Quality above 4 is refused, and so is a hero in the battle list. Quality 3 or 4 always asks
	/// for confirmation. Lower quality asks only when the hero has equipment; otherwise it
	/// decomposes at once.
	/// </summary>
	void OnDecomposeBtnClick() {
		if (HeroData.Quality > 4) {
			MessageBox.PopupMessage("5星英雄得来不易, 无法进行分解.");
			return;
		}
		if (GlobalData.Player.HeroInfo.BattleHeroList.Contains(HeroData.HeroKey)) {
			MessageBox.PopupMessage("当前英雄在阵容中, 请先进行下阵操作");
			return;
		}
		var equipTipStr = string.Empty;
		if (HeroData.EquipDict.Count > 0)
			equipTipStr ="分解后英雄身上的装备将回到背包, ";
		if (HeroData.Quality >= 3) {
			string tip = string.Format("正在分解的是{0}星英雄, {1}是否继续?", HeroData.Quality, equipTipStr);
			MessageBox.PopupConfirmableMessage(tip,
				(MessageBox.ButtonType button) => {
					if (button == MessageBox.ButtonType.Cancel)
						return;
					DecomposeHero();
				});
		} else if (!string.IsNullOrEmpty(equipTipStr)) {
			string tip = string.Format("{0}是否继续?", equipTipStr);
			MessageBox.PopupConfirmableMessage(tip,
			(MessageBox.ButtonType button) => {
				if (button == MessageBox.ButtonType.Cancel)
					return;
				DecomposeHero();
			});
		}
		else 
			DecomposeHero();
	}

	void DecomposeHero() {
		Waiting.Display();
		RemoteClient.Instance.DecomposeHero(HeroData,
			(RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if (!result.IsSuccess)
				return;
			// The reward dictionary maps item ids to counts. An id that CreateFromItem cannot
			// resolve is logged and skipped, and the dialog opens only when the dictionary is
			// non-empty.
			var rewardDict = ((IDictionary)result.Data).GetValue<IDictionary>("rewardItems");
			if (rewardDict != null && rewardDict.Count > 0) {
				List <PopupWindows.RewardItemObj> itemList = new List<PopupWindows.RewardItemObj>();
				foreach (DictionaryEntry kv in rewardDict) {
					var item = PopupWindows.RewardItemObj.CreateFromItem((string)kv.Key, Convert.ToInt32(kv.Value));
					if (item == null) {
						GameLog.LogError("item not find: " + kv.Key);
						continue;
					}
					itemList.Add(item);
				}
				MessageBox.PopupRewardDialog(itemList);
			}
			// The row must sit directly under the list controller. RefreshList destroys this row
			// too, but Unity defers Destroy to the end of the frame, so the calls after it still
			// run.
			transform.parent.SendMessage("RefreshList");
			SendMessageUpwards("RefreshHeroNum");
			DataTracking.SendBtnClickEvent("分解英雄", TrackingModule.英雄);
		});
	}

	void OnSelectedBtnClick () {
		// Choosing a source hero for inheritance needs a level above 1 and a hero outside the
		// battle list.
		if (HeroData.Level <= 1) {
			MessageBox.PopupMessage("传承的英雄必须大于1级");
			return;
		}
		if (GlobalData.Player.HeroInfo.BattleHeroList.Contains(HeroData.HeroKey)) {
			MessageBox.PopupMessage("当前英雄在阵容中, 请先进行下阵操作");
			return;
		}
		SendMessageUpwards("DisplayHeroInheritPageAfterSelection", HeroData);
	}
}
