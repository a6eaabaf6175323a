/*
 * Manages a group of buttons of which one is shown selected. Awake checks that both sprite-name
 * lists match the button count and routes every button's UIButtonMessage to ChildCallback.
 * ChildCallback marks the clicked button and sends its index to FunctionName on Target.
 * SetSwitchButtonOn can also be called directly to set the selection without notifying anyone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.Linq;
using Common;

public class SwitchButton : MonoBehaviour {
	public GameObject Target;
	public string FunctionName;
	public List<UIButton> ButtonList;
	public List<string> SelectedSpriteNames;
	public List<string> UnselectedSpriteNames;
	private const string CallBack = "ChildCallback";
	// Use this for initialization
	void Awake () {
		if (SelectedSpriteNames.Count != ButtonList.Count || UnselectedSpriteNames.Count != ButtonList.Count) {
			GameLog.LogError("Switch Button Setting Error");
			enabled = false;
			return;
		}
		
		foreach (var btn in ButtonList) {
			UIButtonMessage msg = btn.GetComponent<UIButtonMessage>();
			msg.target = this.gameObject;
			msg.functionName = CallBack;
		}
	}
	
	void ChildCallback (GameObject obj) {
		// Single throws unless exactly one listed button is the clicked object.
		UIButton btn = ButtonList.Single(p => p.gameObject == obj);
		Target.SendMessage(FunctionName, SetSwitchButtonOn(btn), SendMessageOptions.DontRequireReceiver);
	}
	
	public int SetSwitchButtonOn(UIButton button) {
		int retIdx = -1;
		for (int i = 0; i < ButtonList.Count; i++) {
			var btn = ButtonList[i];
			var spr = btn.GetComponentInChildren<UISprite>();
			if (btn == button) {
				spr.spriteName = SelectedSpriteNames[i];
				retIdx = i;
			} else {
				spr.spriteName = UnselectedSpriteNames[i];
			}
		}
		
		// Returns -1 when the button is not in ButtonList; every sprite is then shown unselected.
		return retIdx;
	}
	
	public void SetSwitchButtonOn(int buttonIdx) {
		SetSwitchButtonOn(ButtonList[buttonIdx]);
	}
}
