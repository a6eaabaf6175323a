/*
 * Button whose label text and background sprite are set through properties; it forwards NGUI's
 * OnClick message to onBtnClick. Disabling turns off the BoxCollider, greys the label and switches
 * to the sprite name carrying a "_0" suffix, and enabling removes that suffix again.
 */
using UnityEngine;

public class DynamicButton : MonoBehaviour {
    public UILabel LabelBtn;
    public UISprite SpriteBtn;

    public delegate void OnBtnClick();

    public OnBtnClick onBtnClick;

    private string _btnTxt;
    private string _btnBg;

	void Awake () {
        
	}
	
	void Update () {
        
	}

    public string ButtonText {
        get
        {
            return _btnTxt;
        }
        set
        {
            _btnTxt = value;
            LabelBtn.text = _btnTxt;
        }
    }

    public string ButtonBg
    {
        get
        {
            return _btnBg;
        }
        set
        {
            _btnBg = value;
            SpriteBtn.spriteName = _btnBg;
        }
    }

    public bool isEnabled
    {
        get
        {
            return GetComponent<BoxCollider>().enabled;
        }
        set
        {
            var isEnabled = GetComponent<BoxCollider>();
            isEnabled.enabled = value;
            if(value)
            {
                LabelBtn.color = Color.white;
                string text = SpriteBtn.spriteName;//获取按钮的背景图片的名字
                // IndexOf > 0 rather than >= 0, so a name that starts with "_0" is left as it is;
                // Replace removes every occurrence, not only a trailing one.
                if(text.IndexOf("_0")>0)
                {
                    text=text.Replace("_0",string.Empty);
                }
                SpriteBtn.spriteName = text;
            }
            else
            {
                LabelBtn.color = Color.grey;
                string text = SpriteBtn.spriteName;
                // The suffix is added only when absent, so disabling twice does not stack it.
                if(text.IndexOf("_0")<0)
                {
                    text+="_0";
                }
                SpriteBtn.spriteName = text;
            }
            SpriteBtn.color = Color.white;
        }

    }
    
    private void OnClick()
    {
        if(onBtnClick != null)
        {
            onBtnClick();
        }
    }
}
