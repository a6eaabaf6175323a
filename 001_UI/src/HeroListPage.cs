/*
 * Switches the hero screen between three states: the main list, the inheritance page loaded from
 * the "HeroInheritPage" resource, and the list for choosing a source hero. Rows reach this class
 * by SendMessageUpwards. DisplayHeroInheritPage opens with a target hero. The page's left-image
 * callback then opens the selection list. The select button calls
 * DisplayHeroInheritPageAfterSelection with the source hero, which reloads the page. heroToObj
 * carries the target between those two loads, so the second call depends on the first. The class
 * also shows the hero count against an inn-level cap and runs one-key decompose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;


public class HeroListPage : MonoBehaviour {

	public UILabel LabelCurrHeroNum;
	public GameObject TitlePanel;
	public HeroListController HeroListPanel;
	public HeroInheritSelectionListController SelectionHeroListPanel;
	public BackBtn BtnBack;
	public GameObject Bgs;
	public GameObject NavigationBtns;
	/// <summary>
	/// Holds the inheritance target while the inherit page is destroyed for selection and reloaded.
	/// </summary>
	DataObj.HeroObj heroToObj;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void RefreshHeroNum() {
		var count = GlobalData.Player.HeroInfo.HeroDic.Count;

		// The cap is read from a config key built from the inn level; inn level 5 reads
		// "main/innLvlHeroNumMap/5".
		var newFund = ConfigUtil.GetConfig<int>("main/innLvlHeroNumMap/" + GlobalData.Player.BuildingInfo.Inn.Level);
		LabelCurrHeroNum.text = string.Format("当前拥有英雄总数: {0}/{1}", count, newFund);
	}

	/// <summary>
	/// Counts heroes outside the battle list with quality below 3, which means 1-star and 2-star.
	/// The count is only used for the prompt and to refuse when it is zero; the request itself
	/// carries no hero list.
	/// </summary>
	void OnOneKeyDecompose() {
		int num = 0;
		foreach (var kv in GlobalData.Player.HeroInfo.HeroDic) {
			if (GlobalData.Player.HeroInfo.BattleHeroList.Contains(kv.Key)) {
				//停留在阵上
				continue;
			} else if (kv.Value.Quality < 3) {
				num++;
			}
		}
		if (num < 1) {
			MessageBox.PopupMessage("您没有2星(蓝色)及1星(绿色)的空闲英雄");
			return;
		}
		string tip = string.Format("将分解全部1星及2星的空闲英雄, 总数为: {0}.\n确定进行分解?", num);
		MessageBox.PopupConfirmableMessage(tip,
						(MessageBox.ButtonType btnType) => {
							if (btnType != MessageBox.ButtonType.Confirm)
								return;
							Waiting.Display();
							RemoteClient.Instance.DecomposeHeroByOneKey((RemoteService.RemoteServiceResponseResult result) => {
								Waiting.RemoveAll();
								if (result.IsSuccess) {
									var rewardDict = ((IDictionary)result.Data).GetValue<IDictionary>("rewardItems");
									if (rewardDict != null && rewardDict.Count > 0) {
										List <PopupWindows.RewardItemObj> itemList = new List<PopupWindows.RewardItemObj>();
										foreach (DictionaryEntry kv in rewardDict) {
											var item = PopupWindows.RewardItemObj.CreateFromItem((string)kv.Key, System.Convert.ToInt32(kv.Value));
											if (item == null) {
												GameLog.LogError("item not find: " + kv.Key);
												continue;
											}
											itemList.Add(item);
										}
										MessageBox.PopupRewardDialog(itemList);
										HeroListPanel.RefreshList();
										RefreshHeroNum();
									}
								}
							});
							// Sent on confirm right after the request is issued, without waiting
							// for the response.
							DataTracking.SendBtnClickEvent("一键分解英雄", TrackingModule.英雄);
						});
	}

	/// <summary>
	/// Returns to the main list: the back button is hidden, the title, list and navigation are
	/// shown, and the selection list is hidden.
	/// </summary>
	public void DisplayHeroListMain () {
		BtnBack.gameObject.SetActive(false);
		Bgs.SetActive(true);
		NGUITools.SetActive(TitlePanel, true);
		NGUITools.SetActive(HeroListPanel.gameObject, true);
		NGUITools.SetActive(SelectionHeroListPanel.gameObject, false);
		Bgs.SetActive(true);
		NavigationBtns.SetActive(true);
		RefreshHeroNum();
	}

	void DisplayHeroInheritPage (DataObj.HeroObj hObj) {
		BtnBack.gameObject.SetActive(false);
		Bgs.SetActive(false);
		NavigationBtns.SetActive(false);
		NGUITools.SetActive(TitlePanel, false);
		NGUITools.SetActive(HeroListPanel.gameObject, false);
		NGUITools.SetActive(SelectionHeroListPanel.gameObject, false);

		Waiting.Display();
		// Loading is asynchronous, and the waiting overlay covers the gap. The page becomes a
		// sibling of this page, centred in the popup position.
		ResourceLoader.LoadAsync("HeroInheritPage", delegate (Object o) {
			Waiting.RemoveAll();
			if (o == null) {
				GameLog.LogError("NULL OBJECT");
				return;
			}
			GameObject gObj = Instantiate(o) as GameObject;
			gObj.transform.parent = transform.parent;
			var targetPos = Constants.POPUP_WINDOW_CENTER;
			gObj.transform.localPosition = targetPos;
			GlobalUtils.DisplayGameObject(gObj);
			InheritPage page = gObj.GetComponent <InheritPage> ();
			heroToObj = hObj;
			page.HeroToData = hObj;
			page.HeroFromData = null;
			// InheritPage destroys itself and then calls this with the target hero.
			page.onLeftHeroImgClickCallback = DisplayHeroInheritSelectionList;
			// Leaving the page unloads its resource and restores the main list.
			page.onBackBtnClick = delegate { 
				ResourceLoader.UnloadImmediate("HeroInheritPage");
				DisplayHeroListMain();
			};
		});
	}

	void DisplayHeroInheritSelectionList (DataObj.HeroObj rightHero) {
		Bgs.SetActive(true);
		NGUITools.SetActive(TitlePanel, false);
		NGUITools.SetActive(HeroListPanel.gameObject, false);
		NGUITools.SetActive(SelectionHeroListPanel.gameObject, true);
		SelectionHeroListPanel.DisplaySelectionList(rightHero);
		BtnBack.gameObject.SetActive(true);
		// Back from the selection list goes straight to the main list, not to the inherit page.
		BtnBack.onBtnClick = DisplayHeroListMain;
	}

	void DisplayHeroInheritPageAfterSelection (DataObj.HeroObj fromHero) {
		BtnBack.gameObject.SetActive(false);
		Bgs.SetActive(false);
		NGUITools.SetActive(TitlePanel, false);
		NGUITools.SetActive(HeroListPanel.gameObject, false);
		NGUITools.SetActive(SelectionHeroListPanel.gameObject, false);

		Waiting.Display();
		ResourceLoader.LoadAsync("HeroInheritPage", delegate (Object o) {
			Waiting.RemoveAll();
			if (o == null) {
				GameLog.LogError("NULL OBJECT");
				return;
			}
			GameObject gObj = Instantiate(o) as GameObject;
			gObj.transform.parent = transform.parent;
			var targetPos = Constants.POPUP_WINDOW_CENTER;
			gObj.transform.localPosition = targetPos;
			GlobalUtils.DisplayGameObject(gObj);
			InheritPage page = gObj.GetComponent <InheritPage> ();
			// The target comes from heroToObj, which was stored when the page was first opened.
			page.HeroToData = heroToObj;
			page.HeroFromData = fromHero;
			page.onLeftHeroImgClickCallback = DisplayHeroInheritSelectionList;
			page.onBackBtnClick = delegate { 
				ResourceLoader.UnloadImmediate("HeroInheritPage");
				DisplayHeroListMain();
			};
		});
	}
}
