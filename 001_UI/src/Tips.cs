/*
 * A popup with a title and text. Display loads the prefab asynchronously through GlobalUtils,
 * places an instance under the stretch root at the popup centre, fades it in over 0.2 seconds and
 * fills its labels. A click fades it out over 0.3 seconds, then runs onClose, destroys the object
 * and unloads the prefab.
 */
using UnityEngine;

public class Tips : MonoBehaviour {

    public delegate void OnClose();

    public UILabel LabelTitle;
    public UILabel LabelContent;

    private string _msg = null;

    /// <summary>
    /// Callback run once the closing fade ends, before the popup is destroyed.
    /// </summary>
    public OnClose onClose = null;

    private const string prefabName = "Prefab/Component/TipPopup";

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetTitle(string title)
    {
        LabelTitle.text = title;
    }

    public void SetContent(string content)
    {
        _msg = content;
        LabelContent.text = _msg;
    }

    private void AdjustWindow()
    {
        int len = _msg.Length;
        return;
    }

    void OnClick()
    {
        // Turning off the collider stops later clicks from adding more fade tweens while this one
        // runs.
        BoxCollider boxCld = gameObject.GetComponent<BoxCollider>();
        if(boxCld != null)
        {
            boxCld.enabled = false;
        }

        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.3f;
        ta.enabled = true;

        ta.onFinished = tween =>
        {
            if(onClose != null)
            {
                onClose();
            }

            Object.Destroy(gameObject);
            Common.GlobalUtils.UnloadGameObject(prefabName, true);
        };
    }

    public static void Display(string tipsTitle, string tipsContent, OnClose onClose = null)
    {
        // Nothing is built until the load callback runs, so the popup can appear after this call
        // returns, and no instance is handed back.
        Common.GlobalUtils.LoadGameObject(prefabName, o =>
        {
            GameObject tipPop = Instantiate(o) as GameObject;
            tipPop.transform.parent = Common.GlobalUtils.GetStretchGameObject().transform;
            tipPop.transform.localPosition = Common.Constants.POPUP_WINDOW_CENTER;
            tipPop.transform.localScale = Vector3.one;

            TweenAlpha ta = tipPop.AddComponent<TweenAlpha>();
            ta.from = 0;
            ta.to = 1;
            ta.duration = 0.2f;
            ta.enabled = true;

            Tips tips = tipPop.GetComponent<Tips>();
            tips.SetTitle(tipsTitle);
            tips.SetContent(tipsContent);
            tips.onClose = onClose;
        }, true
        );
    }
}
