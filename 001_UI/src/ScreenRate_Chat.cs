/*
 * Lays out the chat page for each screen aspect ratio by overriding the ScreenRateHandler hooks
 * with fixed positions, scales and a chat clip range; the 4:3 hook changes nothing.
 */
using UnityEngine;
using Common;
public class ScreenRate_Chat:ScreenRateHandler {
	public	Transform  SpriteBgAll;
	public	Transform  NavigationBtns;
	public 	Transform  TotalOffset;
	public 	UIPanel ChatPanel;
	public 	Transform Bottom;
	public 	Transform  BackBtn;
	protected override void On16x9Rate (){
		this.SpriteBgAll.localScale=new Vector3(768,1000,1);
		this.SpriteBgAll.localPosition=new Vector3(0,0,5);
		this.NavigationBtns.localPosition=new Vector3(-80,434,-1);
		
		this.Bottom.localPosition=new Vector3(15,-442,0);
		this.ChatPanel.transform.localPosition=new Vector3(0,128,-3);
		// The clip y is the negative of the panel's local y (128 and -128), so the clip centre
		// stays at the parent's y of 0. The 5:3 layout keeps this with 80/-80 and the 3:2 layout
		// with 73/-73.
		this.ChatPanel.clipRange=new Vector4(0,-128,720,795);
		TotalOffset.localPosition=Constants.DEFAULT_PAGE_OFFSET;
		this.BackBtn.localPosition=new Vector3(305,464,0);
		
	}
	
	protected override void On5x3Rate (){
		this.SpriteBgAll.localScale=new Vector3(768,920,1);
		this.SpriteBgAll.localPosition=new Vector3(0,0,5);
		// 434-30-8 gives y 396; the 5:3 layout moves these elements down from the 16:9 values and
		// shortens the background from 1000 to 920.
		this.NavigationBtns.localPosition=new Vector3(-80,434-30-8,-1);
		this.Bottom.localPosition=new Vector3(15,-405,0);
		this.ChatPanel.transform.localPosition=new Vector3(0,128-30-18,-3);
		this.ChatPanel.clipRange=new Vector4(0,-80,720,721);
		TotalOffset.localPosition=Constants.DEFAULT_PAGE_OFFSET;
		this.BackBtn.localPosition=new Vector3(305,424,0);
	}
	
	protected override void On3x2Rate (){
		this.SpriteBgAll.localScale=new Vector3(768,825,1);
		this.SpriteBgAll.localPosition=new Vector3(0,0,5);
		
		this.NavigationBtns.localPosition=new Vector3(-80,357,-1);
		this.Bottom.localPosition=new Vector3(15,-362,0);
		this.ChatPanel.transform.localPosition=new Vector3(0,73,-3);
		this.ChatPanel.clipRange=new Vector4(0,-73,720,648);
		TotalOffset.localPosition=Constants.DEFAULT_PAGE_OFFSET;
		this.BackBtn.localPosition=new Vector3(307,377,-2);
		
	}
	
	protected override void On4x3Rate (){
		
	}
	
}
