/*
 * Displays one attribute as an icon plus a number; setting either property activates the
 * GameObject and refreshes its widget.
 */
using UnityEngine;

public class PropertyComp : MonoBehaviour {

    public UILabel LabelValue;
    public UISprite SpriteIcon;
    int _proVal;
    Common.AttributeType _pType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetProperty (Common.AttributeType type, int value) {
        // The type is set before the value, so both icon and label are refreshed.
        PropType = type;
        PropVal = value;

    }

    public int PropVal
    {
        set
        {
            _proVal = value;
            gameObject.SetActive(true);
            LabelValue.text = _proVal.ToString();
        }
        get
        {
            return _proVal;
        }
    }

    public Common.AttributeType PropType
    {
        set
        {
            _pType = value;
            gameObject.SetActive(true);
            // The icon sprite name is looked up from the attribute type.
            SpriteIcon.spriteName = Common.AtlasUtils.GetAttrIconByType(_pType);
        }
        get
        {
            return _pType;
        }
    }

}
