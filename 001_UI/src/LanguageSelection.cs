using UnityEngine;

/// <summary>
/// Helper class that makes it possible to toggle between languages by selecting them from a popup menu.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Find the list and subscribe to the notification callback function.
	/// </summary>

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();
		// The popup calls back by method name, so this string must match OnLanguageSelection.
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}

	/// <summary>
	/// Update the list's contents.
	/// </summary>

	void UpdateList ()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null assets are skipped, so list positions can differ from array positions.
				if (asset != null) mList.items.Add(asset.name);
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Callback triggered when a new language is selected from the popup list.
	/// </summary>

	void OnLanguageSelection (string language)
	{
		if (Localization.instance != null) Localization.instance.currentLanguage = language;
	}
}
