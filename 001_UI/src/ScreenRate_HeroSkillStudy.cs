/*
 * Lays out the skill-study page for each screen aspect ratio through the ScreenRateHandler
 * overrides. 16:9 and 3:2 get full sets of positions, scales and list clipping. 5:3 reuses the 3:2
 * layout and then resets the page offset. 4:3 only moves the whole page up by 10.
 */
using UnityEngine;
using Common;

public class ScreenRate_HeroSkillStudy : ScreenRateHandler {

	public Transform SpriteBgAll;
	public Transform TitleLabel;
	public Transform TitleBg;
	public Transform BackButton;
	public Transform TopPanel;
	public UIPanel SkillBookListPanel;
	public Transform TotalOffset;

	protected override void On16x9Rate() {
		TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
		SpriteBgAll.localScale = new Vector3(768, 1000, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);
		TitleLabel.localPosition = new Vector3(0, 471f, -10);
		TitleBg.localPosition = new Vector3(0.5f, 471f, -9);
		BackButton.localPosition = new Vector3(305f, 463f, 0);
		TopPanel.localPosition = new Vector3(0, 52f, 0);
		SkillBookListPanel.transform.localPosition = new Vector3(-12, 60, 0);
		// NGUI clipRange is centre x, centre y, width and height, so this clips a 700×595 area
		// centred at (10, -230).
		SkillBookListPanel.clipRange = new Vector4(10, -230, 700, 595);
	}

	/// <summary>
	/// On3x2Rate never sets TotalOffset, so it is set here after the shared layout.
	/// </summary>
	protected override void On5x3Rate() {
		On3x2Rate();
		TotalOffset.localPosition = Constants.DEFAULT_PAGE_OFFSET;
	}

	protected override void On3x2Rate() {
		SpriteBgAll.localScale = new Vector3(768, 920f, 1);
		SpriteBgAll.localPosition = new Vector3(0, 0, 5);
		TitleLabel.localPosition = new Vector3(0, 430f, -10);
		TitleBg.localPosition = new Vector3(0, 430f, -9);
		BackButton.localPosition = new Vector3(305f, 423f, 0);
		TopPanel.localPosition = new Vector3(0, 20f, 0);
		SkillBookListPanel.transform.localPosition = new Vector3(-12, 37, 0);
		SkillBookListPanel.clipRange = new Vector4(10, -205, 700, 532);
	}

	protected override void On4x3Rate() {
		TotalOffset.localPosition = new Vector3(0, 10, 0);
	}
}
