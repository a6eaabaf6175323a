/*
 * Positions the inheritance page's background, title, back button, hero panel and the two previews
 * for each aspect ratio. Taller ratios get a taller background and a higher title: the background
 * is 1000 high at 16:9, 915 at 5:3 and 825 at 3:2. 16:9 and 5:3 also move the hero panel and scale
 * it to 1.3 and 1.1.
 */
using UnityEngine;
using Common;

public class ScreenRate_InheritPage : ScreenRateHandler {

	public Transform SpriteBgAll;
	public Transform TitleLabel;
	public Transform TitleBg;
	public Transform BackButton;
	public Transform PreviewCash;
	public Transform PreviewCoin;
	public Transform HeroPanel;
	public Transform TotalOffset;

	protected override void On16x9Rate() {
		SpriteBgAll.localScale = new Vector3(768, 1000, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);
		TitleLabel.localPosition = new Vector3(0, 471f, -10);
		TitleBg.localPosition = new Vector3(0.5f, 471f, -9);
		BackButton.localPosition = new Vector3(305f, 463f, 0);
		HeroPanel.localPosition = new Vector3(0, -35, 0);
		HeroPanel.localScale = new Vector3(1.3f, 1.3f, 1);
		PreviewCash.localPosition = new Vector3(0, -338, 0);
		PreviewCoin.localPosition = new Vector3(0, -92, 0);
		TotalOffset.localPosition = Vector3.zero;
	}

	protected override void On5x3Rate() {
		SpriteBgAll.localScale = new Vector3(768, 915f, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);
		TitleLabel.localPosition = new Vector3(0, 427f, -10);
		TitleBg.localPosition = new Vector3(0, 427f, -9);
		BackButton.localPosition = new Vector3(305f, 421f, 0);
		HeroPanel.localPosition = Vector3.zero;
		HeroPanel.localScale = new Vector3(1.1f, 1.1f, 1);
		PreviewCash.localPosition = new Vector3(0, -288, 0);
		PreviewCoin.localPosition = new Vector3(0, -50, 0);
		TotalOffset.localPosition = Vector3.zero;
	}

	/// <summary>
	/// HeroPanel is not touched here, so it keeps whatever position and scale it already has.
	/// </summary>
	protected override void On3x2Rate() {
		SpriteBgAll.localScale = new Vector3(768, 825f, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);
		TitleLabel.localPosition = new Vector3(0, 384f, -10);
		TitleBg.localPosition = new Vector3(0, 384f, -9);
		BackButton.localPosition = new Vector3(305f, 376f, 0);
		PreviewCash.localPosition = new Vector3(0, -253, 0);
		PreviewCoin.localPosition = new Vector3(0, -24, 0);
		TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
	}

	/// <summary>
	/// Empty, so every transform stays as it already is.
	/// </summary>
	protected override void On4x3Rate() {
	}
}
