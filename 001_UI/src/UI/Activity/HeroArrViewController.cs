/*
 * Shows a popup with another player's arena lineup: a row of their battle heroes and, for the
 * selected hero, portrait, stars, level, experience, stats, six equipment slots and skills. Init
 * stores the summary and fills the hero row first, because that step picks the first hero's key,
 * which the detail methods use to look up `_apso.BattleHeros`. Clicking a hero in the row changes
 * that key and redraws the details. Display and Close play scale tweens, and Close destroys the
 * window before it invokes Callback.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataObj;
namespace UI.Activity
{
    public class HeroArrViewController : PopupWindow
    {
        public AssetBundleTexture AbTexture;
        public StarComp Star;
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
        public UILabel LabelSFX;
        public UILabel LabelTotalBattlePower;
        public GameObject ImgOffsetGo;
        public EquipInfo[] Equips;
        public SkillInfoComp[] Skills;
        public HeroImgInfoComp[] Heros;
        /// <summary>
        /// Summary of the player being viewed; every refresh reads its BattleHeros, keyed by hero
        /// key.
        /// </summary>
        private ArenaPlayerSummaryObj _apso;
        /// <summary>
        /// Key of the hero shown in detail; empty until RefreshHeroArray selects the first hero.
        /// </summary>
        private string _currHeroKey = string.Empty;
        void Start()
        {

        }
        void Update()
        {

        }
        public void Init(ArenaPlayerSummaryObj arenaPlayer)
        {
            _apso = arenaPlayer;
            LabelTotalBattlePower.text = string.Format("总战力: {0}", _apso.FightPower);
            // The lineup effect label is set only when the summary names an effect; it reads "无"
            // when the config entry has no name.
            if (!string.IsNullOrEmpty(_apso.SFX))
            {
                IDictionary dict = ConfigUtil.GetConfig<IDictionary>("main/lineupSFX1");
                string sfxName = dict.GetValue<IDictionary>(_apso.SFX).GetValue<string>("name");
                if (string.IsNullOrEmpty(sfxName)) sfxName = "无";
                LabelSFX.text = string.Format("阵容特效: {0}", sfxName);
            }
            // Must come before UpdateHeroDetails, which looks up `_currHeroKey` and would find
            // nothing while it is still empty.
            RefreshHeroArray();
            UpdateHeroDetails();
        }
        void UpdateHeroDetails()
        {
            RefreshEquip();
            RefreshHeroDataVal();
            RefreshSkills();
        }
        public void RefreshEquip()
        {
            HeroObj _hero = _apso.BattleHeros[_currHeroKey];
            IDictionary<string, EquipObj> equipDict = _hero.EquipDict;
            // The six slots map to fixed category codes in this order. Clicking is turned off
            // because the gear belongs to another player.
            Equips[0].Category = "h";
            Equips[0].EquipDataInfo = _hero.GetEquipObjByCat("h");
            Equips[0].IsCanClick = false;

            Equips[1].Category = "a";
            Equips[1].EquipDataInfo = _hero.GetEquipObjByCat("a");
            Equips[1].IsCanClick = false;

            Equips[2].Category = "d";
            Equips[2].EquipDataInfo = _hero.GetEquipObjByCat("d");
            Equips[2].IsCanClick = false;

            Equips[3].Category = "b";
            Equips[3].EquipDataInfo = _hero.GetEquipObjByCat("b");
            Equips[3].IsCanClick = false;

            Equips[4].Category = "t";
            Equips[4].EquipDataInfo = _hero.GetEquipObjByCat("t");
            Equips[4].IsCanClick = false;

            Equips[5].Category = "f";
            Equips[5].EquipDataInfo = _hero.GetEquipObjByCat("f");
            Equips[5].IsCanClick = false;
        }
        public void RefreshHeroDataVal()
        {
            HeroObj _hero = _apso.BattleHeros[_currHeroKey];
            AbTexture.AssetBundleName = _hero.AbHeroFull;
            AbTexture.ShowImg();
            Star.StarNum = _hero.Quality;
            // The portrait is positioned and scaled from the hero's offset data: x and y move the
            // holder, and s scales it evenly.
            IDictionary imgOffset = _hero.FullImgOffset1;
            float x = imgOffset.GetValue<float>("x");
            float y = imgOffset.GetValue<float>("y");
            float s = imgOffset.GetValue<float>("s");
            ImgOffsetGo.transform.localPosition = new Vector3(x, y, ImgOffsetGo.transform.localPosition.z);
            ImgOffsetGo.transform.localScale = new Vector3(s, s, 1f);
            LabelName.text = string.Format("Lv{0} {1}", _hero.Level, _hero.HeroName);
            RefreshExpSlider(_hero);
            LabelStrength.text = _hero.Strength.ToString();
            LabelAgility.text = _hero.Agile.ToString();
            LabelStamina.text = _hero.Stamina.ToString();
            LabelIntelligence.text = _hero.Intelligence.ToString();
            LabelAttack.text = _hero.Atk.ToString();
            LabelDefence.text = _hero.Def.ToString();
            LabelHp.text = _hero.Hp.ToString();
            LabelBattlePower.text = _hero.BattlePower.ToString();
        }
        void RefreshExpSlider(HeroObj hObj)
        {
            IDictionary dict = ConfigUtil.GetConfig<IDictionary>("main/heroLvlExpMap");
            // "main/heroLvlExpMap" maps a level to the experience needed for it. A level at or
            // beyond the number of entries counts as max level and shows a full bar.
            if (hObj.Level >= dict.Count)
            {
                SliderExp.sliderValue = 1;
                LabelExp.text = "满级";
            }
            else
            {
                int currLevel = dict.GetValue<int>(hObj.Level.ToString());
                int currMaxLevel = dict.GetValue<int>((hObj.Level + 1).ToString());
                // Progress within the current level: thresholds of 100 for level L and 300 for
                // level L+1, with Exp 200, give (200 - 100) / (300 - 100) = 0.5 and the label
                // "200/300".
                SliderExp.sliderValue = (float)(hObj.Exp - currLevel) / (currMaxLevel - currLevel);
                LabelExp.text = hObj.Exp + "/" + currMaxLevel;
            }

        }
        void RefreshSkills()
        {
            // Every slot is first cleared and its parts hidden, so slots left over from a hero
            // with more skills don't stay visible.
            for (int i = 0; i < Skills.Length; i++)
            {
                SkillInfoComp skillComp = Skills[i];
                skillComp.HasCheckbox = false;
                skillComp.CanClickEmpty = false;
                skillComp.Idx = i;
                skillComp.Locked = false;

                skillComp.ItemImg.gameObject.SetActive(false);
                skillComp.LabelSkillName.gameObject.SetActive(false);
                skillComp.LabelSkillLevel.gameObject.SetActive(false);
                skillComp.IconAddSkill.gameObject.SetActive(false);
            }
            HeroObj hero = _apso.BattleHeros[_currHeroKey];
            IList<SkillObj> skills = hero.Skills;
            // Skills fill slots from index 0, so the hero must have no more skills than there are
            // slots.
            for (int i = 0; i < skills.Count; i++)
            {
                SkillInfoComp skillComp = Skills[i];
                skillComp.HasCheckbox = false;
                skillComp.CanClickEmpty = false;
                skillComp.Idx = i;
                skillComp.Locked = false;
                skillComp.SkillInfo = skills[i];
            }
        }
        /// <summary>
        /// 刷新战斗阵容三个英雄
        /// </summary>
        void RefreshHeroArray()
        {
            IDictionary heroDict = _apso.BattleHeros;
            // Every slot is first marked Empty, so a lineup with fewer heroes than slots leaves
            // the rest blank.
            for (int i = 0; i < Heros.Length; i++)
            {
                HeroImgInfoComp heroComp = Heros[i];
                heroComp.DisplayDetailOnClick = false;
                heroComp.ShowLevel = true;
                heroComp.CurrType = HeroImgInfoComp.CompType.Empty;
            }
            int index = 0;
            // Heroes fill the slots in the dictionary's enumeration order. Each hero's HeroKey is
            // set from its dictionary key so that a click can report which hero was picked.
            foreach (DictionaryEntry dict in heroDict)
            {
                HeroObj hero = dict.Value as HeroObj;
                hero.HeroKey = Convert.ToString(dict.Key);
                HeroImgInfoComp heroComp = Heros[index];
                heroComp.HeroInfo = hero;
                heroComp.HeroKey = Convert.ToString(dict.Key);
                GameLog.Log("hero key: " + heroComp.HeroKey);
                heroComp.CurrType = HeroImgInfoComp.CompType.Normal;
                //默认选中第一个英雄
                if (index == 0)
                {
                    _currHeroKey = heroComp.HeroKey;
                    heroComp.BgSelected.gameObject.SetActive(true);
                }
                index++;
            }
        }
        /// <summary>
        /// Called with the clicked hero; its HeroKey was set by RefreshHeroArray, and the row
        /// highlight follows the key that now matches.
        /// </summary>
        public void OnHeroClickUpdateHeroDetail(DataObj.HeroObj _hero)
        {
            GameLog.Log("OnHeroClickUpdateHeroDetail: " + _hero.HeroKey);
            _currHeroKey = _hero.HeroKey;
            UpdateHeroDetails();
            foreach (HeroImgInfoComp item in Heros)
            {
                if (_currHeroKey.Equals(item.HeroKey))
                {
                    item.BgSelected.gameObject.SetActive(true);
                }
                else
                {
                    item.BgSelected.gameObject.SetActive(false);
                }
            }

        }
        public void OnBackBtnClick()
        {
            Close(MessageBox.ButtonType.Cancel);
        }
        public override void Display()
        {
            // Parents the window under a stretched container and centers it before the bounce-in
            // tween.
            GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);
            gameObject.transform.localPosition = Constants.REWARD_WINDOW_CENTER;
            gameObject.SetActive(true);
            TweenScale ts = gameObject.AddComponent<TweenScale>();
            ts.from = transform.localScale;
            ts.to = Vector3.one;
            ts.duration = 0.3f;
            ts.method = UITweener.Method.BounceIn;
            // The tween component is removed when it finishes, so each Display or Close adds a new
            // one.
            ts.onFinished = (tw) =>
            {
                GameObject.Destroy(ts);
            };
        }
        public override void Close(MessageBox.ButtonType type)
        {
            TweenScale ts = gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.one;
            ts.to = new Vector3(0f, 0f, 1f);
            ts.duration = 0.1f;
            ts.method = UITweener.Method.EaseOut;
            // The window is destroyed when the shrink tween ends, and the caller then learns which
            // button closed it; the back button reports Cancel.
            ts.onFinished = (tw) =>
            {
                GameObject.Destroy(gameObject);
                if (Callback != null)
                {
                    Callback(type);
                }
            };
        }
    }
}
