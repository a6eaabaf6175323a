/*
 * Animates a health bar as a tween. Each update moves the slider and the optional label from the
 * committed CurrHp toward CurrHp plus HpVar, scaled by the tween factor, and keeps the result once
 * the tween finishes. Setting FullHp refills the bar, so it should happen before any tween runs.
 */
using UnityEngine;

namespace Battle
{
    public class TweenHp : UITweener
    {
        public int HpVar;
        public int CurrHp { get; private set; }
        int _fullHp;
        public int FullHp
        {
            get { return _fullHp; }
            set
            {
                CurrHp = _fullHp = value;
                HpSlider.sliderValue = 1f;
                if (HpValue != null)
                {
                    HpValue.text = _fullHp.ToString();
                }
            }
        }

        public UISlider HpSlider;
        public UILabel HpValue;

        void Awake()
        {
            ignoreTimeScale =false;

            HpVar = CurrHp = _fullHp = 0;

            HpValue = gameObject.GetComponentInChildren<UILabel>();
            HpSlider = gameObject.GetComponentInChildren<UISlider>();
            // Without a slider every update would fail, so the tween turns itself off.
            if (!HpSlider)
            {
                GameLog.LogError("NULL OBJECT");
                enabled = false;
            }
        }

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // HpVar is a signed change applied over the tween. For example, CurrHp 100, HpVar -40
            // and factor 0.5 give 80, and with FullHp 200 the slider reads 0.4.
            int hp = CurrHp + Mathf.RoundToInt(HpVar * factor);
            HpSlider.sliderValue = hp * 1.0f / FullHp;
            if (HpValue != null)
            {
                HpValue.text = hp.ToString();
            }
 
            if (isFinished)
            {
                CurrHp = hp;
            }
        }
    }
}
