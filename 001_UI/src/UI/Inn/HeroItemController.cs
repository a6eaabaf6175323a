/*
 * Displays one hero slot. Assigning Hero redraws the card image, the star count and the hire
 * button, and assigning null empties the slot. A click on hire passes this controller up the
 * hierarchy through OnHireHeroBtnClick.
 */
using UnityEngine;
using Common;

namespace UI.Inn
{
	public class HeroItemController :  MonoBehaviour
	{
		
		public StarComp StarPanel;
		public AssetBundleTexture AssetTextureHeroImg;
		
		public int ItemIndex;
		
		public UIButton BtnHire;
		
		private DataObj.HeroObj _hero;
		public DataObj.HeroObj Hero
		{
			get
			{
				return _hero;
			}
			set
			{
				_hero = value;
				UpdateUi();
			}
		}
		
		void Awake()
		{
			
		}
		
		
		
		void ShowBtnHire(bool show)
		{
			if(!show)
			{
				BtnHire.gameObject.SetActive(false);
				return;
			}
			
			// Even with a hero present, the hire button appears only when the value from
			// GetGameScreenHeightWidthRate is at least 1.5. For example, 1.78 shows the button and
			// 1.33 hides it.
			var ratio = GlobalUtils.GetGameScreenHeightWidthRate();
			if(ratio < 1.5f)
			{
				BtnHire.gameObject.SetActive(false);
				return;
			}
			else
			{
				BtnHire.gameObject.SetActive(true);
				return;
			}
			
		}
		
		public void Unlock(bool playAnimation)
		{
		}
		
		public void Clear()
		{
			// Assigns through the setter so that UpdateUi runs, which zeroes the stars and hides
			// both the image and the button.
			Hero = null;
		}
		
		public void LockWithLevel(int level)
		{
		}
		
		
		void UpdateUi()
		{
			if (_hero == null)
			{
				StarPanel.StarNum = 0; 
				AssetTextureHeroImg.gameObject.SetActive(false);
				
				ShowBtnHire(false);
			}
			else 
			{
				AssetTextureHeroImg.gameObject.SetActive(true);
				
				AssetTextureHeroImg.AssetBundleName = _hero.AbHeroCard;
				AssetTextureHeroImg.ShowImg();
				
				StarPanel.StarNum = _hero.Quality;
				
				ShowBtnHire(true);
			}
		}
		
		
		
		
		void OnHireBtnClick()
		{
			SendMessageUpwards("OnHireHeroBtnClick", this);
		}
		
		
		
	}
}
