using UnityEngine;

/// <summary>
/// Attach this script to the popup list in order to localize its contents.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// Without a known language list, the popup keeps its authored items.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				string lang = Localization.knownLanguages[i];
				mList.items.Add(lang);
			}

			mList.value = Localization.language;
		}

		// Registered even when the list was not rebuilt, so any pick sets the language.
		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange () { Localization.language = UIPopupList.current.value; }
}
