// Stand-in of the WebView plug-in's WebViewObject for running the game's scripts outside Unity (not the plug-in's code); keeps its state, reports a loaded page on the next frame and prints it.
using System;
using UnityEngine;

namespace WebView
{
    public class WebViewObject : MonoBehaviour
    {
        public class WebViewLinkEventArgs : EventArgs
        {
            public string Url;
        }

        public event EventHandler<WebViewLinkEventArgs> OnLoadPageFinishedEvent;

        public bool Visibility { get; set; }
        public string Url { get; private set; }
        public string Page { get; private set; }   // what the URL answered
        string _loading;

        public void Init(Action onReady) { if (onReady != null) onReady(); }
        public void SetBackgroundColor(Color color) { }
        public void SetMargins(int left, int top, int right, int bottom) { }
        public void LoadURL(string url) { _loading = url; }

        void Update()
        {
            if (_loading == null) return;
            Url = _loading;
            _loading = null;
            Page = new UnityEngine.WWW(Url).text;   // the page, over HTTP
            Console.Error.WriteLine("WebViewObject: " + Url + " " + Page);
            if (OnLoadPageFinishedEvent != null) OnLoadPageFinishedEvent(this, new WebViewLinkEventArgs { Url = Url });
        }
    }
}
