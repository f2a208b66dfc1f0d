// Small working replacement for the NGUI widgets, panels and controls that src/ calls: widgets hold
// their colour, alpha, size and sprite or text; the centring scroll view really moves; the popup
// list opens a list of its items to pick from.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint bottomAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UI2DSprite : UIWidget { }

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public bool widgetsAreStatic;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIScrollView : MonoBehaviour { }

/// <summary>Moves the scroll view, on a spring, until the chosen child sits at its centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public GameObject centeredObject;
	Transform mView;
	Vector3 mGoal;
	bool mMoving;

	public void CenterOn(Transform target)
	{
		mView = transform.parent;
		mGoal = mView.localPosition;
		mGoal.x -= mView.parent.InverseTransformPoint(target.position).x;
		centeredObject = target.gameObject;
		mMoving = true;
	}

	void Update()
	{
		if (!mMoving) return;
		mView.localPosition = Vector3.Lerp(mView.localPosition, mGoal, 1f - Mathf.Exp(-springStrength * Time.deltaTime));
		if (Vector3.Distance(mView.localPosition, mGoal) < 0.5f)
		{
			mView.localPosition = mGoal;
			mMoving = false;
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

/// <summary>
/// The languages of the "Localization" text asset (a CSV whose first row is KEY and the languages)
/// and the chosen one, kept in PlayerPrefs.
/// </summary>
public static class Localization
{
	public static string[] knownLanguages
	{
		get
		{
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			if (asset == null) return null;
			string[] header = asset.text.Split('\n')[0].Trim().Split(',');
			string[] languages = new string[header.Length - 1];
			Array.Copy(header, 1, languages, 0, languages.Length);
			return languages;
		}
	}

	public static string language
	{
		get { return PlayerPrefs.GetString("Language", knownLanguages != null ? knownLanguages[0] : ""); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}

/// <summary>A click opens the list of items below it ("Drop-down List/ITEM"); a click on an item picks it.</summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void OnClick()
	{
		if (transform.Find("Drop-down List") != null) return;
		GameObject list = new GameObject("Drop-down List");
		list.layer = gameObject.layer;
		list.transform.parent = transform;
		list.transform.localPosition = new Vector3(0f, 0f, -100f);
		list.transform.localScale = Vector3.one;
		for (int i = 0; i < items.Count; i++)
		{
			GameObject item = new GameObject(items[i]);
			item.layer = gameObject.layer;
			item.transform.parent = list.transform;
			item.transform.localPosition = new Vector3(0f, -60f * (i + 1), 0f);
			item.transform.localScale = Vector3.one;
			item.AddComponent<UILabel>().text = items[i];
			item.AddComponent<BoxCollider>().size = new Vector3(300f, 56f, 1f);
			item.AddComponent<UIPopupItem>().list = this;
		}
	}

	internal void Pick(string item)
	{
		value = item;
		Destroy(transform.Find("Drop-down List").gameObject);
	}
}

public class UIPopupItem : MonoBehaviour
{
	public UIPopupList list;

	void OnClick() { list.Pick(name); }
}
