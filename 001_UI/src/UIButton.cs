using UnityEngine;

/// <summary>
/// This script, when attached to a game object, will make it into a button that changes colors when hovered over,
/// similar to the uiButton class, but automatically finds the underlying UIButtonColor component for use
/// in the component.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	protected override void OnEnable ()
	  {
	    // A disabled button takes the disabled color at once and skips the base enable behaviour.
	    if (isEnabled)
	      base.OnEnable();
	    else
	      UpdateColor(false, true);
	  }

	public override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }

	public override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	/// <summary>
	/// Convenience function that determines if the collider on this game object is enabled.
	/// </summary>

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			// A missing collider counts as disabled, and the setter does nothing without one.
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			// The color is updated only when the state actually changes.
			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			if (!mStarted)
			{
				// If the start hasn't been ran yet, just force it to run, to receive initial color values
				mStarted = true;
				Init();
			}

			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode snaps to the target color and stops the tween.
			if (immediate)
			{
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
}
