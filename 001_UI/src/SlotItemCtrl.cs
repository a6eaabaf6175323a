/*
 * Displays one reward item, showing its count and an icon that is looked up from the item config
 * by ItemId.
 */
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotItemCtrl : MonoBehaviour {
	
	public UILabel LabelNum;
	public AssetBundleTexture ItemIcon;
	
	public string ItemId{private get;set;}
	public int ItemNum{private get;set;}
	
	void Awake()
	{
		ItemIcon.AssetBundleName = "icon_item";
	}
	
	// Use this for initialization
	void Start () {
		// Counts above 10000 are shown in units of 万 with integer division, so 25000 becomes "X2万"
		// and exactly 10000 stays "X10000". ItemNum and ItemId must be set before Start runs.
		LabelNum.text = ItemNum > 10000 ? string.Format("X{0}万",ItemNum / 10000) : string.Format("X{0}",ItemNum);
		
		
		
		IDictionary itemConf = ConfigUtil.GetConfig<IDictionary>("item/" + ItemId);
		ItemIcon.AssetName = itemConf.GetValue<string>("icon");
		ItemIcon.Show = true;
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
