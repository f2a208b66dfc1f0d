/*
 * Builds the stage-select grid at startup. For every set container it instantiates 40 tiles from
 * one template, split into two pages of 20 laid out four columns by five rows. Each tile is styled
 * from the saved clear result for its global stage index, given a slide-up tween and a staggered
 * fade, and wired to the shared scene tweens through its GoToStage. Per set, cleared stages and
 * stars are tallied to fill the completion note and progress bar, and to whiten the set symbols
 * once all 40 are cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateStage : MonoBehaviour
{
    public GameObject StageListTemplate; //UI Object
    /// <summary>
    /// Each entry holds one set of 40 stages; LockPanel, Note and
    /// GameObjectHelper.Instance.ProgressList are indexed in step with it, so they need at least as
    /// many entries.
    /// </summary>
    public Transform[] StageListContainer;
    /// <summary>
    /// Only y is used: tiles start a quarter of this height below their slot, e.g. 217 * 0.25 =
    /// 54.25 units lower.
    /// </summary>
    public Vector2 templateDimension = new Vector2(194, 217);   
    public GameObject[] LockPanel;
    public GameObject[] Note;

    /// <summary>
    /// Column spacing in x and row spacing in y between tiles on a page.
    /// </summary>
    public Vector2 dist;
    public float delayEachPiece;
    /// <summary>
    /// These twelve tweens are not played here; every tile receives the same references through its
    /// GoToStage.
    /// </summary>
    public TweenRotation rotb1;
    public TweenRotation rotb2;
    public TweenRotation rotw1;
    public TweenRotation rotw2;
    public TweenRotation rotg1;
    public TweenRotation rotg2;
    public TweenPosition posb1;
    public TweenPosition posb2;
    public TweenPosition posw1;
    public TweenPosition posw2;
    public TweenPosition posg1;
    public TweenPosition posg2;

    void Start()
    {
        // The float cast avoids integer division; a 1080 by 1920 screen gives about 1.78, so rows
        // spread 30 units further apart.
        if (Screen.height / (float)Screen.width > 1.66f)
            dist = new Vector2(dist.x, dist.y + 30.0f);

        GameObject a;
        for (int i = 0; i < StageListContainer.Length; i++)
        {
            int CompletionCount = 0;
            float TotalStar = 0;
            // One list per set, handed by reference to every tile of that set, so after the loops
            // each tile's GoToStage sees all 40 fade tweens.
            List<TweenAlpha> alpha = new List<TweenAlpha>();
            if (GameData.Instance.data.UnlockedSet.Contains(i + 1))
            {
                LockPanel[i].SetActive(false);
                Note[i].SetActive(true);
            }
            else
            {
                LockPanel[i].SetActive(true);
                Note[i].SetActive(false);
            }
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 20; x++)
                {
                    // Index x runs row by row; x = 6 gives column 2, row 1, i.e. (2 * dist.x,
                    // -dist.y).
                    Vector3 tilePosition = new Vector3(x % 4 * dist.x, Mathf.FloorToInt(x / 4) * -dist.y, 0);
                    a = Instantiate(StageListTemplate, Vector3.zero, Quaternion.identity) as GameObject;
                    // Since (i * 2) * 20 is a multiple of 40, this reduces to y * 20 + x, the
                    // tile's place within its set, 0 to 39.
                    a.name = (((i * 2 + y) * 20 + x) % 40).ToString();
                    a.GetComponentInChildren<UILabel>().text = (y * 20 + x + 1).ToString();
                    // The global stage index is (i * 2 + y) * 20 + x; set 1, page 0, tile 3 gives
                    // 43. Any value at or above normal counts as cleared, even one matching none
                    // of the three star cases below, which then adds no stars.
                    if (GameData.Instance.data.ClearedStage[(i * 2 + y) * 20 + x] >= (int)(StageType.normal))
                    {
                        if (GameData.Instance.data.ClearedStage[(i * 2 + y) * 20 + x] == (int)(StageType.normal))
                        {
                            a.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-1star"; // 1 star
                            TotalStar += 1;
                        }
                        else if (GameData.Instance.data.ClearedStage[(i * 2 + y) * 20 + x] == (int)(StageType.perfect))
                        {
                            a.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-2star"; // 2 star
                            TotalStar += 2;
                        }
                        else if (GameData.Instance.data.ClearedStage[(i * 2 + y) * 20 + x] == (int)(StageType.allCharUsed))
                        {
                            a.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-3star"; // 3 star
                            TotalStar += 3;
                        }

                        a.transform.FindChild("Tile").GetComponentInChildren<UISprite>().spriteName = "stage-tile-finish"; // cleared sprite

                        a.transform.FindChild("Sprite").GetComponentInChildren<UISprite>().enabled = false;
                        a.GetComponentInChildren<UILabel>().color = Color.black;
                        a.GetComponent<GoToStage>().isFinished = true;
                        CompletionCount++;
                    }
                    else
                    {
                        a.transform.FindChild("Stars").GetComponentInChildren<UISprite>().enabled = false;
                    }
                    // The tile slides up from the offset with no delay, while its fade waits x *
                    // delayEachPiece, the same stagger on both pages.
                    a.GetComponent<TweenPosition>().from = new Vector3(tilePosition.x, tilePosition.y - templateDimension.y * 0.25f, tilePosition.z);
                    a.GetComponent<TweenPosition>().to = tilePosition;
                    a.GetComponent<TweenPosition>().delay = 0.0f;
                    a.GetComponent<TweenAlpha>().delay = x * delayEachPiece;
                    a.GetComponent<GoToStage>().stagenumber = (i * 2 + y) * 20 + x;
                    a.GetComponent<GoToStage>().alpha = alpha;
                    a.GetComponent<GoToStage>().Black1Rot = rotb1;
                    a.GetComponent<GoToStage>().Black2Rot = rotb2;
                    a.GetComponent<GoToStage>().Black1Pos = posb1;
                    a.GetComponent<GoToStage>().Black2Pos = posb2;
                    a.GetComponent<GoToStage>().White1Rot = rotw1;
                    a.GetComponent<GoToStage>().White2Rot = rotw2;
                    a.GetComponent<GoToStage>().White1Pos = posw1;
                    a.GetComponent<GoToStage>().White2Pos = posw2;
                    a.GetComponent<GoToStage>().Grey1Rot = rotg1;
                    a.GetComponent<GoToStage>().Grey2Rot = rotg2;
                    a.GetComponent<GoToStage>().Grey1Pos = posg1;
                    a.GetComponent<GoToStage>().Grey2Pos = posg2;
                    alpha.Add(a.GetComponent<TweenAlpha>());
                    // Setting parent keeps the world transform, so scale and local position are
                    // reset afterwards to the start position inside page y's widget.
                    a.transform.parent = StageListContainer[i].FindChild("UIWrap/" + y.ToString() + "/Widget");
                    a.transform.localScale = Vector3.one;
                    a.transform.localPosition = new Vector3(tilePosition.x, tilePosition.y - templateDimension.y * 0.25f, tilePosition.z);
                }
            }
            StageListContainer[i].transform.parent.FindChild("Panel/Note").GetComponent<UILabel>().text = CompletionCount.ToString() + " / 40";
            // 40 stages times at most 3 stars is 120, so the bar is full only when every stage has
            // three stars.
            GameObjectHelper.Instance.ProgressList[i].value = TotalStar / 120;

            // All 40 cleared, whatever the stars, switches both symbols to the white sprite with
            // black labels.
            if (CompletionCount == 40)
            {
                StageListContainer[i].transform.parent.FindChild("Panel/Panel/Symbol").GetComponent<UISprite>().spriteName = "set-selection-white";
                StageListContainer[i].transform.parent.FindChild("Panel/Panel/Symbol/Label").GetComponent<UILabel>().color = Color.black;
                StageListContainer[i].transform.parent.FindChild("Panel/Panel/Symbol2").GetComponent<UISprite>().spriteName = "set-selection-white";
                StageListContainer[i].transform.parent.FindChild("Panel/Panel/Symbol2/Label").GetComponent<UILabel>().color = Color.black;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
