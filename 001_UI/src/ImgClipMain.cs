/*
 * A tool screen for positioning and scaling a hero's full image inside a clipped panel and saving
 * those settings. Awake loads the config, wires the slider to the scale of the offset object and
 * wires the popup list to one of two clipping setups. ShowImg looks up the typed hero id in the
 * "hero" config and loads that hero's image by its icon. It then applies any x, y and scale saved
 * under that icon and the current popup selection in "heroImg". Saving writes the current offset
 * back into that same dictionary, stores the whole dictionary as JSON in local storage and
 * advances the input to the next id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using fastJSON;
using Common;

public class ImgClipMain : MonoBehaviour {

	public AssetBundleTexture AbTexture;

	public UISlider Slider;

	public UIInput Input;

	public UIPopupList PopupList;

	public GameObject offset;

	private UIPanel Panel;

	private IDictionary heroDict;

	/// <summary>
	/// Loads the hero config on first access and caches it for later reads.
	/// </summary>
	private IDictionary HeroDict
	{
		get {
			if (null ==  heroDict)
			{
				heroDict = Common.ConfigUtil.GetConfig<IDictionary>("hero");
			}
			return heroDict;
		}
	}

	private IDictionary heroImgDict;

	private IDictionary HeroImgDict
	{
		get {
			if (null ==  heroImgDict)
			{
				heroImgDict = Common.ConfigUtil.GetConfig<IDictionary>("heroImg");
			}
			// Falls back to an empty dictionary so lookups and saves still work when no heroImg
			// config exists. The fallback is kept in the field, so later reads reuse it and
			// collect every save.
			if (heroImgDict == null) {
				heroImgDict = new Dictionary<string, object> ();
			}
			return heroImgDict;
		}

	}

	void Awake()
	{
		Common.ConfigUtil.InitConfig ();
		MessageBox.Init ();

		Panel = this.GetComponent<UIPanel> ();

		// The slider value scales x and y equally and keeps z at 1.
		Slider.onValueChange = (float val) => {
			offset.transform.localScale = new Vector3(val, val, 1);

		};

		// Any selection other than "img1" or "img2" leaves the panel's clipping unchanged.
		PopupList.onSelectionChange = (string item) => {
			if (item == "img1")
			{
				Panel.clipping = UIDrawCall.Clipping.SoftClip;
				Panel.clipRange = new Vector4(0, -7, 400, 400);
				Panel.clipSoftness = new Vector2(20, 20);
			}
			else if (item == "img2")
			{
				Panel.clipping = UIDrawCall.Clipping.AlphaClip;
				Panel.clipRange = new Vector4(0, 50, 250, 400);
			}
		};

	}
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void ShowImg()
	{
		var inputHeroId = Input.text;
		if (string.IsNullOrEmpty (inputHeroId)) {
			MessageBox.PopupMessage("输入hero id");
			return;
		}
		if (!HeroDict.Contains (inputHeroId)) {
			MessageBox.PopupMessage("该英雄不存在");
			return;
		}
		
		var hero = HeroDict.GetValue<IDictionary> (inputHeroId);
		var icon = hero.GetValue<string>("icon");
		GameLog.Log("icon is: " + icon);
		if (string.IsNullOrEmpty (icon)) {
			MessageBox.PopupMessage("error: icon is blank");
			return;
		}

		// The icon string is converted to an integer here, so only numeric icons get this far
		// without an exception.
		AbTexture.AssetBundleName = DataObj.HeroObj.GetAbHeroFull(System.Convert.ToInt32(icon));

		var img = HeroImgDict.GetValue<IDictionary> (icon);
		var inputImg = PopupList.selection;
		// Saved values are applied only when both the icon entry and the entry for the selected
		// clip exist; otherwise the offset keeps its current position and scale.
		if (img != null && img.GetValue<IDictionary> (inputImg) != null) {
			var x = img.GetValue<IDictionary>(inputImg).GetValue<float>("x");
			var y = img.GetValue<IDictionary>(inputImg).GetValue<float>("y");
			var s = img.GetValue<IDictionary>(inputImg).GetValue<float>("s");

			offset.transform.localPosition = new Vector3(x, y, offset.transform.localPosition.z) ;
			offset.transform.localScale = new Vector3(s,s,1);

			Slider.sliderValue = s;
		}

		AbTexture.ShowImg ();
	}

	void OnShowBtnClick()
	{
		ShowImg ();
	}

	void OnSaveBtnClick()
	{
		var inputHeroId = Input.text;
		if (string.IsNullOrEmpty (inputHeroId)) {
			MessageBox.PopupMessage("输入hero id");
			return;
		}

		var inputImg = PopupList.selection;
		var hero = HeroDict.GetValue<IDictionary>(inputHeroId);
		var icon = hero.GetValue<string> ("icon");
		var img = HeroImgDict.GetValue<IDictionary> (icon);
		if (img == null) {
			img = new Dictionary<string, object>();
			HeroImgDict[icon] = img;
		}

		var json = new Dictionary<string, object> ();
		json ["x"] = offset.transform.localPosition.x;
		json ["y"] = offset.transform.localPosition.y;
		// Only the x scale is stored, because both the slider and the loader keep the x and y
		// scale equal.
		json ["s"] = offset.transform.localScale.x;

		img[inputImg] = json;

        GameLog.Log("----" + JSON.Instance.ToJSON(HeroImgDict));

		Common.LocalStorage.SaveData(JSON.Instance.ToJSON(HeroImgDict), "heroImg.dat");
		MessageBox.PopupMessage ("保存成功！");

		// Advances the id by one after a save, so "105" becomes "106" and the next hero can be
		// shown; this requires numeric input.
		Input.text = (int.Parse (inputHeroId) + 1).ToString ();
	}
}
