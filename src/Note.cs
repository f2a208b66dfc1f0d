using UnityEngine;
using System.Collections;
using System.Linq;
/// <summary>
/// Label showing how many stages in the sibling stage list are finished, redrawn every 0.15 s.
/// </summary>
public class Note : MonoBehaviour
{

    public GoToStage[] stage;

    private UILabel lbl;
    // Use this for initialization
    void Start()
    {
        lbl = GetComponent<UILabel>();
        // The stage list is found by name two levels up, so it relies on that hierarchy.
        stage = transform.parent.parent.FindChild("StageListContainer").GetComponentsInChildren<GoToStage>();
        StartCoroutine("Do");
    }

    IEnumerator Do()
    {
        while (true)
        {
            // The total is the 40 stages of a set, as CreateStage and the win write it.
            lbl.text = stage.Count(x => x.isFinished == true).ToString() + " / 40";
            yield return new WaitForSeconds(0.15f);
        }
    }
}
