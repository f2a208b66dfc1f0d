using UnityEngine;
using System.Linq;

/// <summary>
/// On the checker: collide is true while its collider runs into a piece or another line.
/// </summary>
public class CheckerController : MonoBehaviour {
	public bool collide;

	void Update () {
		BoxCollider box = GetComponent<BoxCollider>();
		if (!box.enabled || box.size.x <= 0) return;
		Vector3 start = transform.TransformPoint(box.center - new Vector3(box.size.x / 2, 0, 0));
		Vector3 end = transform.TransformPoint(box.center + new Vector3(box.size.x / 2, 0, 0));
		RaycastHit[] hits = Physics.RaycastAll(start, end - start, Vector3.Distance(start, end), (1 << LayerMask.NameToLayer("Piece")) | (1 << LayerMask.NameToLayer("Checker")));
		collide = hits.Any(x => x.collider.transform != transform);
	}
}
