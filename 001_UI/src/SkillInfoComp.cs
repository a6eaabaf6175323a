/*
 * Skill slot that shows a skill's name, level, icon and lock checkbox. Awake starts it empty with
 * every part hidden. Assigning SkillInfo fills all parts, and each content setter marks the slot
 * non-empty and enables its collider. Lock changes go to the parent and clicks go up the
 * hierarchy, carrying the slot or its skill.
 */
using UnityEngine;
using DataObj;

public class SkillInfoComp : MonoBehaviour {

	int idx;
	
	public UISprite SpriteBorder;
	public UILabel LabelSkillName;
	public UILabel LabelSkillLevel;
	public UICheckbox CheckboxLock;
	public AssetBundleTexture ItemImg;
    public UISprite IconAddSkill;
	
	BoxCollider bCollider;

    bool hasCheckbox;

    bool canClickEmpty;

    string skillName;
    int skillLevel;
    string spriteName;

    bool isEmpty = true;
    DataObj.SkillObj skillObj;

	void Start () {
        // Hooks the checkbox so each lock change is reported to the parent.
        CheckboxLock.onStateChange = OnLockChange;
		if (ItemImg == null) {
			ItemImg = this.GetComponent<AssetBundleTexture>();
		}
    }

    void OnLockChange(bool state)
    {
        // Sent without DontRequireReceiver, so the parent must define OnLockCheckboxChange or
        // Unity logs an error.
        transform.parent.SendMessage("OnLockCheckboxChange", this);
    }

	
	public int Idx {
		get {
			return idx;
		}
		set {
			idx = value;
		}
	}
    public bool IsEmpty
    {
        get
        {
            return isEmpty;
        }
        set
        {
            isEmpty = value;

        }
    }
	
	/// <summary>
	/// Hides everything and caches the collider. CanClickEmpty and the content setters use that
	/// collider, so they only work after Awake.
	/// </summary>
	void Awake(){
		NGUITools.SetActive(LabelSkillName.gameObject, false);
		NGUITools.SetActive(LabelSkillLevel.gameObject, false);
		if (ItemImg == null) {
			ItemImg = this.GetComponent<AssetBundleTexture>();
		}
        ItemImg.gameObject.SetActive(false);
		NGUITools.SetActive(CheckboxLock.gameObject, false);
        IsEmpty = true;
		
		bCollider = this.gameObject.GetComponent<BoxCollider>();
	}

    public bool HasCheckbox
    {
        get
        {
            return hasCheckbox;
        }
        set
        {
            hasCheckbox = value;
            // On an empty slot only the flag is stored; the checkbox appears later when SkillInfo
            // applies hasCheckbox.
            if (IsEmpty)
            {
                return;
            }
            NGUITools.SetActive(CheckboxLock.gameObject, hasCheckbox);
        }
    }

    public bool CanClickEmpty
    {
        set
        {
            canClickEmpty = value;
            // Controls whether an empty slot accepts clicks and shows its add icon; any content
            // setter turns the collider back on.
            bCollider.enabled = canClickEmpty;
            IconAddSkill.gameObject.SetActive(canClickEmpty);
        }
    }
	
	void Update () {
	
	}

    public string SkillName
    {
        get
        {
            return skillName;
        }
		set {
			skillName = value;
			NGUITools.SetActive(LabelSkillName.gameObject, true);
			bCollider.enabled = true;
			LabelSkillName.text = value;
            IsEmpty = false;
		}
	}

    public int SkillLevel
    {
        get
        {
            return skillLevel;
        }
		set {
			skillLevel = value;
			NGUITools.SetActive(LabelSkillLevel.gameObject, true);
			bCollider.enabled = true;
			// Shown with a prefix, e.g. level 3 displays "Lv3".
			LabelSkillLevel.text = "Lv" + value;
            IsEmpty = false;
		}
	}

    public string SpriteName
    {
        set
        {
            spriteName = value;
            ItemImg.gameObject.SetActive(true);
            // Icons are loaded from the "icon_skill" bundle under the given asset name.
            ItemImg.AssetBundleName = "icon_skill";
            ItemImg.AssetName = value;
			ItemImg.ShowImg();
            bCollider.enabled = true;
            IsEmpty = false;
        }
    }

    public DataObj.SkillObj SkillInfo
    {
        get
        {
            return skillObj;
        }
        set
        {
            // The value must be non-null. Level, name and icon are applied through their setters,
            // then the checkbox follows the stored hasCheckbox and the add icon is hidden.
            skillObj = value;
            SkillLevel = skillObj.Lvl;
            SkillName = skillObj.SkillName;
            SpriteName = skillObj.IconName;
            NGUITools.SetActive(CheckboxLock.gameObject, hasCheckbox);
            IsEmpty = false;
            IconAddSkill.gameObject.SetActive(false);
        }
    }

    public bool Locked
    {
        get
        {
            return CheckboxLock.isChecked;
        }
        set
        {
            CheckboxLock.isChecked = value;
        }
    }
    
    void OnClick(){
        // Sends the current skill upwards; an empty slot sends null.
        transform.SendMessageUpwards("OnSkillClick", skillObj, SendMessageOptions.DontRequireReceiver);
    }
}
