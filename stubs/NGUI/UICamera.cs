// Small working replacement for NGUI's touch dispatcher (UICamera) and drag-and-drop items: a touch
// pressed, moved and released at screen points finds the object under it by its collider and sends
// it OnPress, OnClick, OnDrag, OnDragOver, OnDragOut and OnDrop, as NGUI does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Vector2 lastTouchPosition;
	public static GameObject hoveredObject;
	/// <summary>Layers whose colliders receive touches.</summary>
	public int eventReceiverMask = -1;

	static GameObject mPressed;
	static bool mDragging;

	/// <summary>The active object whose enabled collider is nearest under the screen point.</summary>
	public static GameObject Raycast(Vector2 screen)
	{
		foreach (GameObject root in Engine.Roots())
			foreach (UICamera ui in root.GetComponentsInChildren<UICamera>())
			{
				if (!ui.enabled) continue;
				Camera cam = ui.GetComponent<Camera>();
				Vector3 origin = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
				RaycastHit[] hits = Physics.RaycastAll(origin, cam.transform.rotation * Vector3.forward, 1000f, ui.eventReceiverMask);
				if (hits.Length > 0) return hits[0].collider.gameObject;
			}
		return null;
	}

	static void Notify(GameObject go, string message, object value)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, value);
	}

	public static void Press(Vector2 screen)
	{
		if (mPressed != null) Release();
		lastTouchPosition = screen;
		mPressed = hoveredObject = Raycast(screen);
		mDragging = false;
		Notify(mPressed, "OnPress", true);
	}

	public static void Move(Vector2 screen)
	{
		Vector2 delta = screen - lastTouchPosition;
		lastTouchPosition = screen;
		if (mPressed == null) return;
		if (!mDragging)
		{
			mDragging = true;
			Notify(mPressed, "OnDragStart", null);
		}
		Notify(mPressed, "OnDrag", delta);
		GameObject over = Raycast(screen);
		if (over != hoveredObject)
		{
			Notify(hoveredObject, "OnDragOut", mPressed);
			Notify(over, "OnDragOver", mPressed);
			hoveredObject = over;
		}
	}

	public static void Release()
	{
		GameObject pressed = mPressed, over = Raycast(lastTouchPosition);
		mPressed = null;
		hoveredObject = over;
		if (mDragging)
		{
			Notify(over, "OnDrop", pressed);
			Notify(over, "OnDragOut", pressed);
			Notify(pressed, "OnDragEnd", null);
		}
		Notify(pressed, "OnPress", false);
		if (!mDragging && over != null && over == pressed) Notify(pressed, "OnClick", null);
		mDragging = false;
	}
}

/// <summary>An item dragged with the touch; its collider is off while dragged, so the release finds the surface below.</summary>
public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	Collider mCollider;
	bool mDragging;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = collider;
	}

	void OnDragStart() { if (enabled) OnDragDropStart(); }
	void OnDrag(Vector2 delta) { if (mDragging) OnDragDropMove(delta); }
	void OnDragEnd() { if (mDragging) OnDragDropRelease(UICamera.hoveredObject); }

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		if (mCollider != null) mCollider.enabled = false;
	}

	protected virtual void OnDragDropMove(Vector3 delta) { mTrans.localPosition += delta; }

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (mCollider != null) mCollider.enabled = true;
	}
}
