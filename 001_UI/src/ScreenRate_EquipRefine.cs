/*
 * Lays out the equipment refine page for each aspect ratio by writing fixed positions, the
 * background's scale and the detail grid's row height. TotalOffset goes to
 * Common.Constants.DEFAULT_PAGE_OFFSET when MyArrayPage.Instance is null, and to the origin
 * otherwise. In 3x2 that same test switches the whole layout between a short set and a taller one
 * close to 5x3. Changing cellHeight alone does not move rows already placed, so every variant that
 * sets a layout also raises repositionNow on the UIGrid.
 */
using UnityEngine;

public class ScreenRate_EquipRefine : ScreenRateHandler {
	public Transform TotalOffset;
	public Transform SpriteBgAll;
	public Transform TitleLabel;
	public Transform TitleBg;
	public Transform BackButton;

	public Transform EquipInfo;
	public Transform RefineDetail;
	public Transform RefineOperation;
	public UIGrid DetailGrid;

	protected override void On16x9Rate() {
		if (MyArrayPage.Instance == null) {
			TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		} else {
			TotalOffset.localPosition = Vector3.zero;
		}
		
		// The background is scaled, not resized, so its y scale is its visible height: 1000 here,
		// 920 in 5x3, 825 or 920 in 3x2, and 800 in 4x3.
		SpriteBgAll.localScale = new Vector3(768f, 1000f, 1f);
		// Only this variant sets the background's position; the others keep whatever position it
		// already has.
		SpriteBgAll.localPosition = new Vector3(0f, 0f, 5f);
		TitleLabel.localPosition = new Vector3(0f, 471, -10f);
		TitleBg.localPosition = new Vector3(0.5f, 471f, -5f);
		BackButton.localPosition = new Vector3(305f, 463f, 0f);
		EquipInfo.localPosition = new Vector3(-161, 250, 0f);
		RefineOperation.localPosition = new Vector3(0f, -320f, -2f);
		// Rows step down by 115 units here, so once the grid repositions, the fourth row sits 345
		// below the first.
		DetailGrid.cellHeight = 115;
		DetailGrid.repositionNow = true;
	}

	protected override void On5x3Rate() {
		if (MyArrayPage.Instance == null) {
			TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
		} else {
			TotalOffset.localPosition = Vector3.zero;
		}
		SpriteBgAll.localScale = new Vector3(768f, 920f, 1f);
		TitleLabel.localPosition = new Vector3(0f, 431f - 0.5f, -10f);
		TitleBg.localPosition = new Vector3(0.5f, 431f - 0.5f, -5f);
		BackButton.localPosition = new Vector3(305f, 424f, 0f);
		EquipInfo.localPosition = new Vector3(-161, 230f, 0f);
		RefineOperation.localPosition = new Vector3(0f, -300f, -2f);
		DetailGrid.cellHeight = 110f;
		DetailGrid.repositionNow = true;
	}

	protected override void On3x2Rate() {
		if (MyArrayPage.Instance == null) {
			TotalOffset.localPosition = Common.Constants.DEFAULT_PAGE_OFFSET;
			SpriteBgAll.localScale = new Vector3(768f, 825f, 1f);
			TitleLabel.localPosition = new Vector3(0f, 384f - 0.5f, -10f);
			TitleBg.localPosition = new Vector3(0.5f, 384f - 0.5f, -5f);
			BackButton.localPosition = new Vector3(305f, 376f, 0f);
			EquipInfo.localPosition = new Vector3(-161, 200, 0f);
			RefineOperation.localPosition = new Vector3(0f, -280f, -2f);
			DetailGrid.cellHeight = 100f;
			DetailGrid.repositionNow = true;
		} else {
			TotalOffset.localPosition = Vector3.zero;

			SpriteBgAll.localScale = new Vector3(768f, 920f, 1f);
			TitleLabel.localPosition = new Vector3(0f, 431f, -10f);
			TitleBg.localPosition = new Vector3(0.5f, 431, -5f);
			BackButton.localPosition = new Vector3(305f, 423f, 0f);
			EquipInfo.localPosition = new Vector3(-161f, 230f, 0f);
			RefineOperation.localPosition = new Vector3(0f, -280f, -2f);
			DetailGrid.cellHeight = 110f;
			DetailGrid.repositionNow = true;
		}
	}

	protected override void On4x3Rate() {
		if (MyArrayPage.Instance == null) {
			// Without MyArrayPage.Instance, the 4x3 variant returns before touching anything and
			// leaves the previous layout in place.
			return;
		} else {
			TotalOffset.localPosition = Vector3.zero;
			SpriteBgAll.localScale = new Vector3(768f, 800f, 1f);
			TitleLabel.localPosition = new Vector3(0f, 371.5f - 0.5f, -10f);
			TitleBg.localPosition = new Vector3(0.5f, 371.5f - 0.5f, -5f);
			BackButton.localPosition = new Vector3(305f, 363f, 0f);
			EquipInfo.localPosition = new Vector3(-161f, 210f, 0f);
			RefineOperation.localPosition = new Vector3(0f, -250f, -2f);
			DetailGrid.cellHeight = 100f;
			DetailGrid.repositionNow = true;
		}
	}
}
