/*
 * Lays out the monster invasion screen for three aspect ratios by overriding ScreenRateHandler
 * hooks with fixed local positions and scales. The list panel gets both a position and a UIPanel
 * clip rectangle, and each layout needs its own matching pair. On4x3Rate changes nothing.
 */
using UnityEngine;

namespace UI.Union.Activity
{
	public class ScreenRate_MonsterInvade : ScreenRateHandler
	{
		public Transform SpriteBgAll;
	
		public Transform TitleBg;
	
		public Transform TitleLabel;
	
		public Transform BottomPanel;
		
		public Transform ListPanel;
	
		public Transform TotalOffset;
	
		public Transform TopPanel;
	
		protected override void On16x9Rate()
		{
			SpriteBgAll.localScale    = new Vector3(768, 1000, 1);
			SpriteBgAll.localPosition = new Vector3(0, 0, 0);
			
			// The title sits 33 units below the top of the 1000-tall background: 500 - 467 = 33.
			TitleBg.localPosition    = new Vector3(0, 467, -1);
			TitleLabel.localPosition = new Vector3(0, 467, -10);
			
			
			//底部文字
			BottomPanel.localPosition   = new Vector3(0, -450, 0);

			//总体滑动
			TotalOffset.localPosition   = new Vector3(0, -133, 0);
			
			
			//列表
			ListPanel.localPosition = new Vector3(-360,115,0);
			// The list transform must carry a UIPanel, or the clip assignment below fails.
			UIPanel pan = ListPanel.GetComponent<UIPanel>();
			// The clip is centre x, centre y, width, height. Its x of 360 offsets the panel's x of
			// -360, so the 720-wide clip is centred on the screen.
			pan.clipRange = new Vector4(360,-135,720,815);
			
			
			//上面的文字列表
			TopPanel.localPosition = new Vector3(0,363,0);
		}

		protected override void On5x3Rate()
		{
			SpriteBgAll.localScale    = new Vector3(768, 920, 1);
			SpriteBgAll.localPosition = new Vector3(0, 0, 0);
			
			TitleBg.localPosition    = new Vector3(0, 427, -1);
			TitleLabel.localPosition = new Vector3(0, 427, -10);
			
			//底部文字
			BottomPanel.localPosition   = new Vector3(0, -410, 0);

			//总体滑动
			TotalOffset.localPosition   = new Vector3(0, -85, 0);
			
			//列表
			ListPanel.localPosition = new Vector3(-360,77,0);
			UIPanel pan = ListPanel.GetComponent<UIPanel>();
			// The clip shrinks with the frame: 815, 723 and 637 high across the three layouts.
			pan.clipRange = new Vector4(360,-100,720,723);
			
			//上面的文字列表
			TopPanel.localPosition = new Vector3(0,316,0);
		}

		protected override void On3x2Rate()
		{
			SpriteBgAll.localScale    = new Vector3(768, 825, 1);
			SpriteBgAll.localPosition = new Vector3(0, 0, 0);
			
			TitleBg.localPosition    = new Vector3(0, 382, -1);
			TitleLabel.localPosition = new Vector3(0, 382, -10);
			
			
			//底部文字
			BottomPanel.localPosition   = new Vector3(0, -366, 0);

			//总体滑动
			TotalOffset.localPosition   = new Vector3(0, -55, 0);
			
			//列表
			ListPanel.localPosition = new Vector3(-360,36,0);
			UIPanel pan = ListPanel.GetComponent<UIPanel>();
			// For 3x2 the clip is centred 54 units below the panel origin and is 637 high.
			pan.clipRange = new Vector4(360,-54,720,637);
			
			//上面的文字列表
			TopPanel.localPosition = new Vector3(0,280,0);
		}

		/// <summary>
		/// Empty: the 4x3 case leaves every transform untouched.
		/// </summary>
		protected override void On4x3Rate()
		{
		}
	}
}
