/*
 * Selectable item that shows BgSelected only when it is both selected and allowed to highlight,
 * and forwards its clicks to its parent.
 */
using UnityEngine;

public class SelectedComp : MonoBehaviour {

	public UISprite BgSelected;

	bool dispSelectedBg;
	
	/// <summary>
	/// Only stores the flag; the highlight changes on the next IsSelected assignment.
	/// </summary>
	public bool DispSelectedBg {
		set {
			dispSelectedBg = value;
		}
	}
    bool isSelected;

    public bool IsSelected
    {
        set
        {
            isSelected = value;

			if(BgSelected != null){
				NGUITools.SetActive(BgSelected.gameObject,
				                    isSelected && dispSelectedBg);
			}
        }
    }

	void Start () {

		
	}

	void Awake(){
		// Starts deselected; the highlight is also hidden because dispSelectedBg defaults to
		// false.
		IsSelected = false;
	}
	
	void Update () {
	
	}

    public void OnClick()
    {
        // Lets the parent (such as a SelectedGroupComp) pick this item; no error if the parent has
        // no handler.
        transform.parent.SendMessage("OnCompClick", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
