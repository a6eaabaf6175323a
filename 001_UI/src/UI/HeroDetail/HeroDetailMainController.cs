/*
 * Drives the hero detail popup. Static helpers load its prefab through GlobalUtils with a
 * callback, instantiate it under the stretch root and hand it a hero. The Hero setter then renders
 * that hero into the star, name, level, description, card image, attribute, skill and
 * lineup-effect widgets. One helper starts from a bare hero id at level 1 with default skills,
 * another takes a HeroObj and hides the hire button, and a third shows the hire button wired to a
 * caller callback. Closing destroys the popup, notifies the close callback and unloads the prefab.
 */
using System;
using Common;
using DataObj;
using UnityEngine;

namespace UI.HeroDetail
{
    public class HeroDetailMainController : MonoBehaviour
    {
        public delegate void OnBackBtnClickCallBack();

        /// <summary>
        /// The same path is used to load the popup and to unload it on close, so both uses depend
        /// on this one string.
        /// </summary>
        private static string prefabName = "Prefab/HeroDetail/HeroDetailMain";
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened popup.
        /// </summary>
        private static HeroDetailMainController _instance;
        public StarComp StarPanel;
        public AssetBundleTexture SpriteHeroImg;
        public UILabel LabelHeroName;
        public UILabel LabelHeroLevel;
        public PropertyComp PropertyBattlePower;
        /// <summary>
        /// Fixed slots for Hp, Attack and Defense, in that order.
        /// </summary>
        public PropertyComp[] PropertiesMain = new PropertyComp[3];
        /// <summary>
        /// Up to four slots for the nonzero secondary attributes, filled from the front.
        /// </summary>
        public PropertyComp[] PropertiesExtra = new PropertyComp[4];
        private SkillItemController[] _skillItems;
        public UILabel LabelDesc;
        public HeroSkillsComp SkillsPanel;
        public HeroSfxBriefInfo SfxBriefInfo;
        public UIButton BtnHire;
        public OnBackBtnClickCallBack onCloseCallback;
        public Action<HeroDetailMainController> OnHireBtnClickCallBack;
        private HeroObj _hero;

        public HeroObj Hero
        {
            get { return _hero; }
            set
            {
                _hero = value;
                UpdateUi();
            }
        }

        public static HeroDetailMainController Instance
        {
            get { return _instance; }
        }

        public void UpdateUi()
        {
            // A null hero leaves the widgets as they were.
            if (_hero == null)
            {
                return;
            }

            int quality = _hero.Quality;
            StarPanel.StarNum = quality;
            // A quality with a color entry gets that color prefix in front of the name; any other
            // quality shows the plain name.
            if (Constants.QualityColorDict.ContainsKey(quality))
            {
                LabelHeroName.text = string.Format("{0}{1}", Constants.QualityColorDict[quality], _hero.HeroName);
            }
            else
            {
                LabelHeroName.text = _hero.HeroName;
            }

            LabelHeroLevel.text = string.Format("Lv{0}", _hero.Level);

            //hero description
            LabelDesc.text = _hero.Desc;

            UpdateAttributes();

            SpriteHeroImg.AssetBundleName = _hero.AbHeroCard;
            SpriteHeroImg.Show = true;


            SkillsPanel.RefreshVal(Hero);
            // Passes the id to the lineup-effect summary, whose setter rebuilds its label.
            SfxBriefInfo.HeroId = Hero.HeroId;
        }

        private void UpdateAttributes()
        {
            UpdateProperty(PropertyBattlePower, AttributeType.BattlePower, _hero.BattlePower);

            UpdateProperty(PropertiesMain[0], AttributeType.Hp, _hero.Hp);
            UpdateProperty(PropertiesMain[1], AttributeType.Attack, _hero.Atk);
            UpdateProperty(PropertiesMain[2], AttributeType.Defense, _hero.Def);


            // All extra slots are hidden first and UpdateProperty re-activates only the ones
            // filled below, so slots left over from a previous hero disappear.
            foreach (PropertyComp pc in PropertiesExtra)
            {
                pc.gameObject.SetActive(false);
            }

            // Next free extra slot: with Intelligence 0, Strength 5, Agile 0 and Stamina 8, slot 0
            // gets Strength, slot 1 gets Stamina, and slots 2 and 3 stay hidden.
            int index = 0;

            int val = _hero.Intelligence;
            if (val > 0)
            {
                UpdateProperty(PropertiesExtra[index], AttributeType.Intelligence, val);
                index++;
            }


            val = _hero.Strength;
            if (val > 0)
            {
                UpdateProperty(PropertiesExtra[index], AttributeType.Strength, val);
                index++;
            }


            val = _hero.Agile;
            if (val > 0)
            {
                UpdateProperty(PropertiesExtra[index], AttributeType.Agile, val);
                index++;
            }


            val = _hero.Stamina;
            if (val > 0)
            {
                // index is not advanced here because no attribute follows.
                UpdateProperty(PropertiesExtra[index], AttributeType.Stamina, val);
            }
        }

        private void UpdateProperty(PropertyComp pc, AttributeType attr, int val)
        {
            // Activates the slot only if it is not already active.
            if (!pc.gameObject.activeSelf)
            {
                pc.gameObject.SetActive(true);
            }

            pc.PropType = attr;
            pc.PropVal = val;
        }

        private void OnBackBtnClick()
        {
            // Destruction is requested first, then the close callback runs, and the prefab is
            // unloaded last.
            GlobalUtils.DestroyGameObject(gameObject);
            if (onCloseCallback != null)
            {
                onCloseCallback();
            }

            GlobalUtils.UnloadGameObject(prefabName, true);
        }

        public bool ShowHireBtn
        {
            set { BtnHire.gameObject.SetActive(value); }
        }

        private void OnHireBtnClick()
        {
            // Disabled at once so repeated clicks cannot fire the hire callback again; nothing in
            // this class re-enables it.
            BtnHire.isEnabled = false;
            if (OnHireBtnClickCallBack != null)
            {
                OnHireBtnClickCallBack(this);
            }

            DataTracking.SendBtnClickEvent("招募", TrackingModule.英雄详情);
        }

        public static void DisplayHeroDetail(int heroId, OnBackBtnClickCallBack onClose = null)
        {
            // Builds a new HeroObj from the id alone, at level 1 with default skills.
            HeroObj hObj = new HeroObj();
            hObj.HeroId = heroId;
            hObj.Level = 1;
            hObj.FillDefaultSkills();
            DisplayHeroDetail(hObj, onClose);
        }

        public static void DisplayHeroDetail(HeroObj hObj, OnBackBtnClickCallBack onClose)
        {
            GlobalUtils.LoadGameObject(prefabName, delegate(UnityEngine.Object o)
                        {
                            GameObject go = Instantiate(o) as GameObject;
                            go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
                            go.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
                            go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
                            GlobalUtils.DisplayGameObject(go);

                            HeroDetailMainController ctrl = go.GetComponent<HeroDetailMainController>();
                            // The hire button is hidden in this mode; assigning Hero next triggers
                            // UpdateUi.
                            ctrl.ShowHireBtn = false;
                            ctrl.Hero = hObj;
                            // The close callback is attached after the hero is rendered; it is
                            // read only when the back button is clicked.
                            ctrl.onCloseCallback = onClose;
                        },
                        true);
        }

        public static void DisplayHeroDetailForHire(HeroObj hObj, Action<HeroDetailMainController>  onHireClick)
        {
            GlobalUtils.LoadGameObject(prefabName, delegate(UnityEngine.Object o)
                        {
                            GameObject go = Instantiate(o) as GameObject;
                            go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
                            go.transform.localPosition = Constants.POPUP_WINDOW_CENTER;
                            go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
                            GlobalUtils.DisplayGameObject(go);

                            HeroDetailMainController ctrl = go.GetComponent<HeroDetailMainController>();
                            // The hire button is shown and the hire callback attached;
                            // onCloseCallback is not set in this mode.
                            ctrl.ShowHireBtn = true;
                            ctrl.Hero = hObj;
                            ctrl.OnHireBtnClickCallBack = onHireClick;
                        },
                        true);
        }

        [ExecuteInEditMode]
        private void Awake()
        {
            // Records this popup as the static Instance.
            _instance = this;
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
