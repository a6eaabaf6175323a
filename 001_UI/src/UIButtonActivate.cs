using UnityEngine;

/// <summary>
/// Button that activates specified target upon click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		// A null target is ignored; state picks activate or deactivate.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
