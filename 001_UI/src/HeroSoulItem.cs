/*
 * Shows one hero that can be bought with the balance in GlobalData.Player.RefreshHeroGrade. A
 * parent sets Price and then HeroId, and each setter redraws its own part of the item.
 * RefreshStatus runs on enable and after a successful exchange, and picks one of three states:
 * already owned, present in the player's last refresh list, or purchasable with the button
 * enabled. A click checks the balance, asks for confirmation and calls the remote exchange. On
 * success it re-evaluates the status and sends UpdateCommonInfo up the hierarchy so the parent
 * redraws its shared counters.
 */
using UnityEngine;
using DataObj;
using Common;
using Common.Linq;

public class HeroSoulItem : MonoBehaviour {
	public UILabel LabelHeroName;
	
	public UILabel LabelHeroPrice;
	
	public StarComp Star;
	
	public AssetBundleTexture HeroImg;
	
	public UISprite SpriteBorder;
	
	public UILabel LabelHeroInfo;
	public DynamicButton ExchangeBtn;
	
	
	private int _price;
	
	/// <summary>
	/// A value of -1 marks an item with no hero assigned yet, and RefreshStatus returns early while
	/// the id is negative.
	/// </summary>
	private int _heroId = -1;

	// Use this for initialization
	void Awake () 
	{
		Init();
	}
	
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnEnable()
	{
		RefreshStatus();
	}
	
	/// <summary>
	/// The item starts hidden and disabled, so nothing shows until Price and HeroId are assigned.
	/// </summary>
	void Init()
	{
		LabelHeroName.gameObject.SetActive(false);
		LabelHeroPrice.gameObject.SetActive(false);
		LabelHeroPrice.text = string.Format("");
		LabelHeroInfo.gameObject.SetActive(false);
		
		SpriteBorder.spriteName = "Border_Hero_0";
		
		ExchangeBtn.isEnabled = false;
	}
	
	
	public int Price
	{
		set
		{
			_price = value;
			
			// Setting a price always reveals the price label, even though RefreshStatus may hide
			// it again for owned or hireable heroes.
			LabelHeroPrice.gameObject.SetActive(true);
			LabelHeroPrice.text = string.Format("英魂x{0}", value);
		}
		get
		{
			return _price;
		}
	}

	
	public int HeroId
	{
		get
		{
			return _heroId;
		}
		set
		{
			_heroId = value;
			RefreshHeroInfo();
		}
	}
	
	/// <summary>
	/// Builds a HeroObj from the id alone and reads its name, quality and icon from it. A quality
	/// above 4 switches the name color. Quality also sets the star count and the border sprite, so
	/// quality 3 gives "Border_Hero_3".
	/// </summary>
	void RefreshHeroInfo()
	{
		var hero = new HeroObj();
		hero.HeroId = HeroId;
		
		var template = "[fe8311]{0}[-]";
		if(hero.Quality > 4)
		{
			template = "[f91c1c]{0}[-]";
		}
		
		LabelHeroName.gameObject.SetActive(true);
		LabelHeroName.text = string.Format(template, hero.HeroName);
		
		Star.StarNum = hero.Quality;
		
		SpriteBorder.spriteName = string.Format("Border_Hero_{0}", hero.Quality);
		HeroImg.AssetBundleName = hero.AbHeroIcon;
		HeroImg.AssetName= hero.AssetHeroIcon;
		HeroImg.ShowImg();
	}
	
	/// <summary>
	/// Owned is checked before hireable, so a hero that is both owned and in the refresh list shows
	/// the owned text.
	/// </summary>
	void RefreshStatus()
	{
		if (HeroId < 0)
		{
			return;
		}
		
		if (HasHero(HeroId))
		{
			LabelHeroInfo.gameObject.SetActive(true);
			LabelHeroPrice.gameObject.SetActive(false);
			
			LabelHeroInfo.text = "已拥有";
			ExchangeBtn.isEnabled = false;
			ExchangeBtn.ButtonBg = "Bg_Btn_1_0";
		}
		else if (CanHire(HeroId))
		{
			LabelHeroInfo.gameObject.SetActive(true);
			LabelHeroPrice.gameObject.SetActive(false);
			
			LabelHeroInfo.text = "可招募";
			ExchangeBtn.isEnabled = false;
			ExchangeBtn.ButtonBg = "Bg_Btn_1_0";
		}
		else
		{
			LabelHeroInfo.gameObject.SetActive(false);
			LabelHeroPrice.gameObject.SetActive(true);
			
			ExchangeBtn.isEnabled = true;
			ExchangeBtn.ButtonBg = "Bg_Btn_1";
		}
	}
	
	void OnExchangeBtnClick()
	{
		//兑换英雄
		if (Price > GlobalData.Player.RefreshHeroGrade)
		{
			MessageBox.PopupMessage("英魂不足");
			return;
		}
		
		// The confirmation text embeds the name label's text, which already contains the color
		// markup from RefreshHeroInfo.
		string msg = string.Format("确定要花费{0}英魂购买{1}吗?", Price, LabelHeroName.text);
		
		MessageBox.PopupConfirmableMessage(msg, delegate(MessageBox.ButtonType button){
			
			if (button == MessageBox.ButtonType.Confirm)
			{
				Waiting.Display();
				// The status refresh and the upward message run only inside the success callback;
				// a failed result only clears the waiting overlay.
				Common.RemoteClient.Instance.ExchangeHero(HeroId, 
				                                          delegate(RemoteService.RemoteServiceResponseResult result) 
				{
					
					Waiting.RemoveAll();
					if (result.IsSuccess)
					{
						MessageBox.PopupMessage("兑换成功");
						RefreshStatus();
						SendMessageUpwards("UpdateCommonInfo");
					}
				});
			}
		});
		
		

		
		Common.DataTracking.SendBtnClickEvent("英魂兑换", Common.TrackingModule.酒馆);
	}
	
	void OnHeroImgClick()
	{
		UI.HeroDetail.HeroDetailMainController.DisplayHeroDetail(HeroId);
		
		Common.DataTracking.SendBtnClickEvent("兑换英雄头像点击", Common.TrackingModule.酒馆);
	}
	
	
	
	bool HasHero(int hId)
	{
		// Heroes are matched by the HeroId of each stored value, not by the dictionary key.
		var count = GlobalData.Player.HeroInfo.HeroDic.Count(h=>h.Value.HeroId == hId);
		return count > 0;
	}
	
	
	bool CanHire(int hId)
	{
		return GlobalData.Player.HeroInfo.LastRefreshHeroDict.ContainsValue(hId);
	}
}
