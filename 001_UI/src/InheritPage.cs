/*
 * Transfers experience from a source hero ("from") to a target hero ("to"). Setting either hero
 * updates its profile and both cost previews, coin and cash, which recompute their figures. A coin
 * or cash click goes through several checks: a source must be chosen, the player must have enough
 * currency, and the resulting level must not exceed the player's level. A source of quality 3 or
 * above needs confirmation before the request is sent. On success, the source is cleared and the
 * target is re-read from the player's hero data.
 */
using UnityEngine;
using Common;


public class InheritPage: MonoBehaviour {

	public delegate void OnBackBtnClick ();

	public delegate void OnLeftHeroImgClick (DataObj.HeroObj toHero);

	public InheritHeroProfile HeroFromProfile;
	public InheritHeroProfile HeroToProfile;
	public InheritPreviewComp PreviewCoin;
	public InheritPreviewComp PreviewCash;
	public OnBackBtnClick onBackBtnClick;
	public OnLeftHeroImgClick onLeftHeroImgClickCallback;
	DataObj.HeroObj fromHero;
	DataObj.HeroObj toHero;

	public DataObj.HeroObj HeroFromData {
		set {
			fromHero = value;
			HeroFromProfile.HeroData = fromHero;
			PreviewCash.HeroFrom = fromHero; 
			PreviewCoin.HeroFrom = fromHero;
		}
		get {
			return fromHero;
		}
	}


	public DataObj.HeroObj HeroToData {
		set {
			toHero = value;
			HeroToProfile.HeroData = toHero;
			PreviewCash.HeroTo = toHero; 
			PreviewCoin.HeroTo= toHero;
		}
		get {
			return toHero;
		}
	}


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The page destroys itself before the callback runs; HeroListPage shows the selection list and
	/// later loads a fresh page.
	/// </summary>
	void OnLeftProfileClick () {
		GlobalUtils.DestroyGameObject(gameObject);
		if (onLeftHeroImgClickCallback != null)
			onLeftHeroImgClickCallback(toHero);
	}

	void OnCoinInheritClick () {
		proceedInherit(InheritPreviewComp.InheritType.coin);
		DataTracking.SendBtnClickEvent("金币传承", TrackingModule.英雄);
	}

	void OnCashInheritClick () {
		proceedInherit(InheritPreviewComp.InheritType.cash);
		DataTracking.SendBtnClickEvent("钻石传承", TrackingModule.英雄);
	}

	/// <summary>
	/// Coin compares "main/imoGoldCost" with Gold, and cash compares "main/imoCoinCost" with
	/// CoinAll. The new level comes from the matching preview and must not exceed the player's
	/// level.
	/// </summary>
	void proceedInherit (InheritPreviewComp.InheritType type) {
		if (HeroFromData == null) {
			MessageBox.PopupMessage("请选择传承的英雄");
			return;
		}
		int afterInheritHeroLv = 0;
		if (type == InheritPreviewComp.InheritType.coin) {
			int cost = ConfigUtil.GetConfig<int>("main/imoGoldCost");
			if (cost > GlobalData.Player.Gold) {
				MessageBox.PopupMessage("您的金币不足");
				return;
			}
			afterInheritHeroLv = PreviewCoin.GetHeroNewLv();
		}
		else {
			int cost = ConfigUtil.GetConfig<int>("main/imoCoinCost");
			if (cost > GlobalData.Player.CoinAll) {
				MessageBox.PopupMessage("您的钻石不足");
				return;
			}
			afterInheritHeroLv = PreviewCash.GetHeroNewLv();
		}
		if (afterInheritHeroLv > GlobalData.Player.Level) {
			MessageBox.PopupMessage("被传承后的英雄不得大于君主等级");
			return;
		}
		if (HeroFromData.Quality >= 3)
			MessageBox.PopupConfirmableMessage(
				string.Format("传承后英雄【{0}】会消失, 确定传承吗?", HeroFromData.HeroName),
				(MessageBox.ButtonType button) => {
					if (button == MessageBox.ButtonType.Confirm) {
						requestInherit(type);
					}
				});
		else
			requestInherit(type);
	}

	void requestInherit(InheritPreviewComp.InheritType type) {
		Waiting.Display();
		// The type is sent as its enum value: coin is 0 and cash is 1.
		RemoteClient.Instance.ImoHero(HeroFromData, HeroToData, (int)type, (RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();			
			if (result.IsSuccess) {
				RefreshAfterInherit();
				MessageBox.PopupMessage("传承成功");
			}
		});
	}

	/// <summary>
	/// The target is re-read by key, so the profile and previews show its level and experience
	/// after the transfer.
	/// </summary>
	void RefreshAfterInherit () {
		HeroFromProfile.RemoveHero();
		HeroFromData = null;
		//refresh
		HeroToData = GlobalData.Player.HeroInfo.HeroDic[HeroToData.HeroKey];
	}

	/// <summary>
	/// The callback runs before the object is destroyed.
	/// </summary>
	void OnBackClick () {
		if (onBackBtnClick != null)
			onBackBtnClick();
		GlobalUtils.DestroyGameObject(gameObject);
	}
}
