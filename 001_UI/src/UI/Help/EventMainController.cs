/*
 * Shows activity notices in a popup. Each notice becomes a cloned EventListItem row whose
 * thumbnail is loaded from a URL, and tapping a row opens a detail page with the notice's full
 * picture. The row's GoToDetail sends ShowEventDetail up the hierarchy to the EventMainController
 * above it. The return button hides the detail page and brings the list back, while Display and
 * Close animate the popup's scale in and out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using UI;
using DataObj;

public class EventListItem: MonoBehaviour {

	public UITexture TitleTexture;
	public ActivityNoticeObj noticeObj;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void GoToDetail(){
		GameLog.Log ("EventListItem GoToDetail");
		SendMessageUpwards ("ShowEventDetail", noticeObj);
	}

	public void Init(ActivityNoticeObj notice){
		noticeObj = notice;
		// The thumbnail is fetched by a coroutine, so the row can appear before its image does.
		StartCoroutine (Common.GlobalUtils.FillUrlImg (TitleTexture, noticeObj.ThumbnailUrl));
	}
}

namespace UI.Help {
	public class EventMainController : PopupWindow {
	
		public GameObject ItemGo;
		public GameObject HelpTable;
		public GameObject DetailPage;
		public UITexture DetailTexture;
		public GameObject ReturnBtn;
		public GameObject CloseBtn;
	
		private Vector3 DescPosV3;
		private UnityEngine.Vector4 DescClipV4;
		private UIPanel DetailPanel;
	
	
		void Start () {
			// The server is asked for the list only when the global cache is empty. The reply
			// itself is not read; either way, InitList builds the rows from
			// GlobalData.ActivityNoticeList.
			if (GlobalData.ActivityNoticeList.Count == 0) {
				RemoteClient.Instance.GetActivityList (
					res => {
					InitList();
				});
			} else {
				InitList();
			}
		}

		private void InitList(){
			// The template is switched on while it is cloned so each copy starts active, then
			// switched off again so the template itself stays hidden.
			ItemGo.SetActive (true);

			IList<ActivityNoticeObj> _GraspList = GlobalData.ActivityNoticeList;
			for (int i=0; i < _GraspList.Count; i++) {
				ActivityNoticeObj _GraspObj = _GraspList [i];
				
				GameObject addChild = Instantiate (ItemGo) as GameObject;
				EventListItem itemObj = addChild.GetComponentInChildren<EventListItem> ();
				itemObj.Init(_GraspObj);
				GlobalUtils.AddGameObjectChild (addChild, HelpTable, false);
				
			}
			ItemGo.SetActive (false);

			HelpTable.GetComponent<UITable> ().Reposition ();
		}
	
		void Update () {
	
		}
	
		void Awake () {
			ReturnBtn.SetActive (false);
			DetailPage.SetActive (false);
			ItemGo.SetActive (false);
		}
	
	
		public void ShowEventDetail(ActivityNoticeObj noticeObj){
			GameLog.Log ("EventMainController ShowEventDetail");
			DetailTexture.alpha = 0;
			StartCoroutine (Common.GlobalUtils.FillUrlImg (DetailTexture, noticeObj.PicUrl));
			DetailPage.SetActive (true);
			ReturnBtn.SetActive (true);
			HelpTable.SetActive (false);
			


			// The first call records the detail panel's position and clip, and each later call
			// restores them, so the detail view always opens at the scroll state it had the first
			// time.
			if(DetailPanel==null){
				DetailPanel = DetailPage.GetComponentInChildren<UIPanel>();
				DescPosV3 = DetailPanel.transform.localPosition;
				DescClipV4 = DetailPanel.clipRange;
	
			}
			
			DetailPanel.transform.localPosition = DescPosV3;
			DetailPanel.clipRange = DescClipV4;
		}
	
		private void OnReturnBtnClick(){
			DetailTexture.mainTexture = null;
			DetailPage.SetActive (false);
			ReturnBtn.SetActive (false);
			HelpTable.SetActive (true);
		}
	
		private void OnCloseBtnClick(){
			Close (MessageBox.ButtonType.Cancel);
		}
	
		public override void Display(){
			GlobalUtils.AddGameObjectChild (gameObject, GlobalUtils.GetStretchGameObject(), false);
			gameObject.transform.localPosition = Constants.CONFIRM_WINDOW_CENTER;
			gameObject.transform.localScale = MessageBox.InitialScale;
			gameObject.SetActive (true);
			TweenScale ts = gameObject.AddComponent <TweenScale>();
			ts.from = transform.localScale;
			ts.to = Vector3.one;
			ts.duration = 0.3f;
			ts.method = UITweener.Method.BounceOut;
			ts.onFinished = tw => {
				Destroy(ts);
			};
		}
	
		
		public override void Close(MessageBox.ButtonType type){
			TweenScale ts = gameObject.AddComponent<TweenScale>();
			ts.from = Vector3.one;
			ts.to = new Vector3(0, 0, 1);
			ts.duration = 0.1f;
			ts.method = UITweener.Method.EaseIn;
			// The result callback runs first, and the popup object is destroyed only after the 0.1
			// second shrink has finished.
			ts.onFinished = tw => {
				if (Callback != null) {
					Callback(type);
				}
				Destroy(gameObject);
			};
		}

	}
}
