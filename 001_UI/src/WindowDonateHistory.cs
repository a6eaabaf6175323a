/*
 * Text panel that fades in over half a second when enabled. A click disables its collider, fades
 * it out over half a second, then deactivates it, and deactivation clears the text.
 */
using UnityEngine;
using Common;

public class WindowDonateHistory : MonoBehaviour {
	public UILabel LabelContent;

	// Use this for initialization
	void Start () {
	}
  	
	// Update is called once per frame
	void Update () {
	
	}
	
	public string Content
	{
		set
		{
			LabelContent.text = value;
		}
	}
	
	void OnEnable()
	{
		// The collider is turned back on here because the click handler turns it off.
		BoxCollider collider = this.GetComponent<BoxCollider> ();
		collider.enabled = true;
		TweenAlpha ta = this.GetComponent<TweenAlpha> ();
		ta.Reset ();
		ta.from = 0f;
		ta.to = 1f;
		ta.duration = 0.5f;
		ta.enabled = true;
		ta.onFinished = (tween) => {
			ta.enabled = false;
		};
	}
	
	void OnDisable()
	{
		// Clearing on disable means each showing starts empty until Content is set again.
		Content = string.Empty;
	}
	
	void OnClick()
	{
		BoxCollider collider = this.GetComponent<BoxCollider> ();
		// With the collider off, no further click reaches the panel while it fades out.
		collider.enabled = false;
		TweenAlpha ta = this.GetComponent<TweenAlpha> ();
		ta.from = 1f;
		ta.to = 0f;
		ta.duration = 0.5f;
		ta.enabled = true;
		ta.Reset ();
		ta.onFinished = (tween) => {
			ta.enabled = false;
			this.gameObject.SetActive(false);
		};
	}
}
