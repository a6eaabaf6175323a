/*
 * Shows a popup that scales in with a bounce, then overlays a web view loading the server's
 * public-info page. On close it destroys the web view and scales the popup out. Display sets the
 * InSystemNotice status flag, and the close tween's finish handler clears it through Reset before
 * passing the button type to Callback.
 */
using Common;
using UnityEngine;
using WebView;

namespace UI.SystemNotice
{
    public class SystemNoticeMainController : PopupWindow
    {
        public UILabel NoticeLabel;

        private WebViewObject _webview;

        public SystemNoticeMainController()
        {
        }

        void Start()
        {

        }

        void Awake()
        {
            // The popup stays hidden until Display activates it.
            gameObject.SetActive(false);
        }

        void OnCloseBtnClick()
        {
            Close(MessageBox.ButtonType.Cancel);
            NoticeLabel.gameObject.SetActive(false);
        }

        public override void Display()
        {
            GlobalData.Status |= GlobalData.GameStatus.InSystemNotice;
            GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);
            gameObject.transform.localPosition = Constants.CONFIRM_WINDOW_CENTER;
            gameObject.transform.localScale = MessageBox.InitialScale;
            gameObject.SetActive(true);
            var ts = gameObject.AddComponent<TweenScale>();
            ts.from = transform.localScale;
            ts.to = Vector3.one;
            ts.duration = 0.3f;
            ts.method = UITweener.Method.BounceOut;
            ts.onFinished = tw =>
            {
                // The web view is loaded only after the open tween finishes and its TweenScale is
                // removed.
                Destroy(ts);
                ShowWebViewNotice();
            };
        }

        /// <summary>
        /// 显示webview的notice
        /// </summary>
        void ShowWebViewNotice()
        {
            string url = GlobalData.ServerUrl + "/index.php/PublicInfo/index";
            if (_webview == null)
            {
                // The waiting indicator appears only when the web view is first created, and the
                // page-finished handler removes it.
                Waiting.Display();
                _webview = new GameObject { hideFlags = HideFlags.HideAndDontSave }.AddComponent<WebViewObject>();
                _webview.OnLoadPageFinishedEvent += WebviewOnOnLoadPageFinishedEvent;
                // LoadURL runs inside the Init callback, so the page is requested only after the
                // web view has finished initialising.
                _webview.Init(() =>
                {
                    _webview.SetBackgroundColor(Color.clear);
                    _webview.SetMargins(40, 171, 40, 170);
                    _webview.LoadURL(url);
                });
            }
            else
            {
                _webview.LoadURL(url);
            }
        }

        void WebviewOnOnLoadPageFinishedEvent(object sender, WebViewObject.WebViewLinkEventArgs webViewLinkEventArgs)
        {
            Waiting.RemoveAll();
            if (!_webview.Visibility)
            {
                _webview.Visibility = true;
            }
        }

        public override void Close(MessageBox.ButtonType type)
        {
            if (_webview != null)
            {
                // The handler is detached before the web view is destroyed, so a late
                // page-finished event does not reach this popup.
                _webview.OnLoadPageFinishedEvent -= WebviewOnOnLoadPageFinishedEvent;
                Destroy(_webview.gameObject);
                _webview = null;
            }
            var ts = gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.one;
            ts.to = new Vector3(0f, 0f, 1f);
            ts.duration = 0.1f;
            ts.method = UITweener.Method.EaseIn;
            ts.onFinished = tw =>
            {
                // Unity defers Destroy to the end of the frame, so Reset and Callback still run
                // here.
                Destroy(gameObject);
                Reset();
                if (Callback != null)
                {
                    Callback(type);
                }
            };

        }


        void Reset()
        {
            if (GlobalData.InStatus(GlobalData.GameStatus.InSystemNotice))
            {
                // Only the InSystemNotice bit is cleared, and any other status flags stay as they
                // are.
                GlobalData.Status &= ~GlobalData.GameStatus.InSystemNotice;
            }
        }

    }
}
