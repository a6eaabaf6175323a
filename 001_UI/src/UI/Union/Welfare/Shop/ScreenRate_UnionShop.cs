/*
 * Lays out the union shop screen for three aspect ratios. It shifts a common offset plus the
 * title, top panel, item area and back button, and sets the background height and the item area's
 * clip range. The 4:3 override keeps the current layout.
 */
using UnityEngine;


namespace UI.Union.Welfare.Shop {
	/// <summary>
	/// 公会商店分辨率设置
	/// </summary>
	public class ScreenRate_UnionShop : ScreenRateHandler {

		public Transform TotalOffset;
		public Transform SpriteBg;
		public Transform SpriteBgTitle;
		public Transform TitleLabel;
		public Transform ShopTopPanel;
		public Transform PanelMain;
		public Transform ItemPanel;
		public Transform BackBtn;
		
		protected override void On16x9Rate() {
			// TotalOffset moves the whole screen down by 131 here, and by 81 and 51 on the shorter
			// ratios. The title sprite and its label always share one y.
			this.TotalOffset.localPosition = new Vector3(0, -131, 0);
			this.SpriteBg.localScale = new Vector3(768, 1000, 1);
			this.SpriteBgTitle.localPosition = new Vector3(0.5f, 471, -1);
			this.TitleLabel.localPosition = new Vector3(0, 471, -1);
			this.ShopTopPanel.localPosition = new Vector3(0, 394, 0);
			this.PanelMain.localPosition = new Vector3(0, 94, 0);
			// In NGUI, clipRange is centre x, centre y, width, height. The item area is 830 high
			// here and 750 and 654 on shorter ratios, matching backgrounds of 1000, 920 and 825.
			this.PanelMain.GetComponent<UIPanel>().clipRange = new Vector4(0, -158, 744, 830);
			this.BackBtn.localPosition = new Vector3(307, 333, 0);
		}
		
		protected override void On5x3Rate() {
			this.TotalOffset.localPosition = new Vector3(0, -81, 0);
			this.SpriteBg.localScale = new Vector3(768, 920, 1);
			this.SpriteBgTitle.localPosition = new Vector3(0.5f, 431, -1);
			this.TitleLabel.localPosition = new Vector3(0, 431, -1);
			this.ShopTopPanel.localPosition = new Vector3(0, 355, 0);
			this.PanelMain.localPosition = new Vector3(0, 54, 0);
			this.PanelMain.GetComponent<UIPanel>().clipRange = new Vector4(0, -116, 744, 750);
			this.BackBtn.localPosition = new Vector3(307, 343, 0);
		}
		
		protected override void On3x2Rate() {
			this.TotalOffset.localPosition = new Vector3(0, -51, 0);
			this.SpriteBg.localScale = new Vector3(768, 825, 1);
			this.SpriteBgTitle.localPosition = new Vector3(0.5f, 383, -1);
			this.TitleLabel.localPosition = new Vector3(0, 383, -1);
			this.ShopTopPanel.localPosition = new Vector3(0, 310, 0);
			this.PanelMain.localPosition = new Vector3(0, -5, 0);
			this.PanelMain.GetComponent<UIPanel>().clipRange = new Vector4(0, -57, 744, 654);
			this.BackBtn.localPosition = new Vector3(307, 326, 0);
		}
		
		protected override void On4x3Rate() {
		}	
	}
}
