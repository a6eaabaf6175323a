/*
 * Keeps a sideways-scrolling strip of bottom buttons parked at one of two positions, with an arrow
 * button that marks and flips the side. onRight reads the arrow's local x, so the arrow's position
 * is the shared state that every method checks. A finished drag, an arrow click or
 * NavigateBtnIntoScreen all end by placing the strip from that side. A click springs the strip
 * across, turns on a blocking collider until the spring ends, and tweens the arrow to the opposite
 * side. ResetBtnsPostion then snaps the position and clip range to fixed values.
 */
using UnityEngine;
public class BottomBtnsComp : MonoBehaviour {
	
	public GameObject LastBtn;
	public GameObject FirstBtn;
	public GameObject GoArrowBtn;
	
	public BoxCollider ArrowBtnCollider;
	
	int btnsLeftX = -720;
	int btnsRightX = -303;
	
	Vector3 btnRightPos = new Vector3(355, 50, 0);
	Vector3 btnLeftPos = new Vector3(-355, 50, 0);
	
	private UIDraggablePanel draggablePanel;
	private UIPanel panel;
	private Transform goTransform;
	private Transform arrowTransform;
	private TweenRotation arrowTr;
	private TweenPosition arrowTp;
	private BoxCollider maskCollider;
	
	private static BottomBtnsComp _instance;
	
	void Start () {
		draggablePanel = this.GetComponent<UIDraggablePanel>();
		// Every drag release goes through UpdateStatus, which may flip the strip without a click.
		draggablePanel.onDragFinished = UpdateStatus;
		panel = this.GetComponent<UIPanel>();
		
		goTransform = this.gameObject.transform;
		arrowTransform = GoArrowBtn.transform;
		arrowTr = GoArrowBtn.GetComponent<TweenRotation>();
		arrowTp = GoArrowBtn.GetComponent<TweenPosition>();
		arrowTr.enabled = false;
		arrowTp.enabled = false;
		
		maskCollider = this.GetComponent<BoxCollider>();
		// The mask collider is on only while a spring move runs: OnArrowBtnClick turns it on, and
		// ResetBtnsPostion or UpdateStatus turns it off.
		maskCollider.enabled = false;
		_instance = this;
	}
	
	public static BottomBtnsComp Instance{
		get{
			return _instance;
		}
	}
	
	void UpdateStatus()
	{
		maskCollider.enabled = false;
		Vector3 lastBtnPos = UICamera.currentCamera.WorldToScreenPoint(LastBtn.transform.position);
		Vector3 firstBtnPos = UICamera.currentCamera.WorldToScreenPoint(FirstBtn.transform.position);
		// Flips when the end the arrow points toward is already on screen. For example, with the
		// arrow on the right and LastBtn's screen x between 0 and Screen.width, the strip makes
		// the same move as a click.
		if(lastBtnPos.x > 0 
			&& lastBtnPos.x < Screen.width 
			&& onRight){
			
			OnArrowBtnClick();
			
		}else if(firstBtnPos.x > 0
			&& firstBtnPos.x < Screen.width
			&& !onRight){
			
			OnArrowBtnClick();
			
		}
	}
	
	void Update () {
	}
	
	bool onRight{
		get{
			if(arrowTransform.localPosition.x > 0){
				return true;
			}
			return false;
		}
	}
	
	void OnArrowBtnClick()
	{
		Vector3 force = goTransform.localPosition;
		
		panel.Refresh();
		Vector4 range = panel.clipRange;
		if(onRight)
		{
			force.x = btnsLeftX;
			range.x += 40;
			panel.clipRange = range;
		}
		else
		{
			
			force.x = btnsRightX;
			
			range.x-=40;
			panel.clipRange=range;
			
		}
		maskCollider.enabled = true;
		
		// The spring's finish callback reads onRight when the spring stops, so the final snap
		// follows the arrow's side at that moment.
		SpringPanel.Begin(this.gameObject, force, 8)
			.onFinished = ()=>{
			ResetBtnsPostion();};
		
		RightLeftSwitch();
		
	}
	
	void ResetBtnsPostion(){
		if(onRight)
		{
			transform.localPosition = new Vector3(btnsRightX, 60, 0);
			panel.clipRange=new Vector4(278, 0, 700, 154);
			
		}
		else
		{
			transform.localPosition = new Vector3(btnsLeftX, 60, 0);
			panel.clipRange=new Vector4(747,0,700,154);
			
			
		}
		maskCollider.enabled = false;
		
	}
	
	void RightLeftSwitch()
	{
		arrowTr.enabled = true;
		arrowTp.enabled = true;
		// Clicks on the arrow stay blocked until its tween finishes.
		ArrowBtnCollider.enabled = false;
		
		if(onRight)
		{
			
			arrowTp.from = btnRightPos;
			arrowTp.to = btnLeftPos;
			
		}
		else
		{
			
			arrowTp.from = btnLeftPos;
			arrowTp.to = btnRightPos;
			
		}
		
		arrowTp.Reset();
		// Runs once the arrow has arrived, so onRight now reports the new side; a scale of
		// (-1,1,1) mirrors the arrow when it is on the left.
		arrowTp.onFinished = delegate(UITweener tween){
			
			arrowTr.enabled = false;
			arrowTp.enabled = false;
			GoArrowBtn.transform.localEulerAngles = Vector3.zero;
			
			if(onRight){
				GoArrowBtn.transform.localScale = Vector3.one;
			}else
				GoArrowBtn.transform.localScale = new Vector3(-1, 1, 1);
			
			ArrowBtnCollider.enabled = true;
		};
		
	}
	
	public void NavigateBtnIntoScreen(int idx){
		// Tracing idx 7: the arrow goes to x -355, so onRight is false and the strip snaps to x
		// -720 with clip x 747. An idx of 2 gives x -303 and clip x 278.
		if(idx >= 6){
			arrowTransform.localPosition = btnLeftPos;
			GoArrowBtn.transform.localScale = new Vector3(-1, 1, 1);
		}else{
			arrowTransform.localPosition = btnRightPos;
			GoArrowBtn.transform.localScale = Vector3.one;
		}
		ResetBtnsPostion();
	}
	
	public void SetScrollActive(bool isActive){
		draggablePanel.enabled = isActive;
	}
}
