/*
 * Fills one hero's result panel after a battle and applies the gained exp to the given HeroObj,
 * updating its Exp and Level in place. The panel shows a level-up marker if the level rose, or
 * otherwise a progress bar within the current level.
 */
using UnityEngine;
using DataObj;
using Common;

public class HeroCompPanel : MonoBehaviour {
		public UILabel HeroName;
		public UILabel HeroExp;
		public UILabel PreLv;
		public UILabel CurrLv;
		public UISprite ImgBorder;
		public GameObject LevelProgress;
		public GameObject LevelUp;
		public UISlider LevelSlider;
		public AssetBundleTexture HeroIcon;

		public void Init (HeroObj heroObj, int gainExp) {
				HeroName.text = heroObj.HeroName;
				// Heroes above level 99 gain nothing, and the early return also leaves the border
				// and icon unset.
				if (heroObj.Level > 99) {
						HeroExp.text = "0";
						LevelProgress.SetActive (false);
						LevelUp.SetActive (false);
						return;
				}
				HeroExp.text = System.Convert.ToString (gainExp);
				int preLvl = heroObj.Level;
				PreLv.text = string.Format ("Lv {0}", preLvl);
				heroObj.Exp += gainExp;
				// Level is recomputed from the new total and written back to the hero.
				int currLvl = heroObj.Level = GlobalUtils.GetHeroLevelByExp (heroObj.Exp);
				if (currLvl > preLvl) {
						CurrLv.text = string.Format ("Lv {0}", currLvl);
						LevelProgress.SetActive (false);
						LevelUp.SetActive (true);
				} else {
						int beginExp = GlobalUtils.GetHeroExpByLevel (currLvl);
						// The pre-increment gives the next level, whose threshold closes the
						// progress range.
						int endExp = GlobalUtils.GetHeroExpByLevel (++currLvl);
						LevelSlider.sliderValue = (float)(heroObj.Exp - beginExp) / (endExp - beginExp);
						LevelProgress.SetActive (true);
						LevelUp.SetActive (false);
				}
				ImgBorder.spriteName = "Border_Hero_" + heroObj.Quality;
				HeroIcon.AssetBundleName = heroObj.AbHeroIcon;
				HeroIcon.AssetName = heroObj.AssetHeroIcon;
				HeroIcon.ShowImg ();
		}
}
