/*
 * Fills three labels with text read from the "main/innHireInfo" config when the object starts. If
 * that config is missing, the labels keep whatever text they already had.
 */
using UnityEngine;
using System.Collections;
using Common;

public class AllowHireInfoHandler : MonoBehaviour {
	public UILabel HireInfo0;
	public UILabel HireInfo1;
	public UILabel HireInfo2;

	// Use this for initialization
	void Start () {
		InitVal();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void InitVal()
	{
		var config = Common.ConfigUtil.GetConfig<IDictionary>("main/innHireInfo");
		if(config != null)
		{
			HireInfo0.text = config.GetValue<string>("refresh1");
			HireInfo1.text = config.GetValue<string>("refresh2");
			HireInfo2.text = config.GetValue<string>("refresh3");
		}
	}


}
