/*
 * Runs one node of a line-drawing puzzle. Pressing a piece starts a path or cuts it back to that
 * piece, and dragging stretches and snaps the link being drawn. Passing over a piece within reach
 * extends the path or steps back one piece, and releasing clears the loose link and recomputes the
 * path ends. The path lives in GameStageController's solution and colorsolution, parallel lists of
 * piece names and colours, while GameObjectHelper's CurrentPiece and CurrentChecker mark the head
 * and its link. OnPress(true) must run before OnDrag and OnDragOver, which use both. Pieces are
 * found by name, so names must be unique.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PieceController : MonoBehaviour
{
    /// <summary>
    /// Grid spacing in link-width units: an orthogonal link is dist wide and a diagonal one dist *
    /// √2, about 467 for 330.
    /// </summary>
    public int dist = 330;
    /// <summary>
    /// Most links this piece may take; OnDragOver will not extend into it once current reaches max.
    /// </summary>
    public int max = 1;
    /// <summary>
    /// Drives the sprite in Update; each link taken lowers it by one and each undone link raises
    /// it.
    /// </summary>
    public int order;

    /// <summary>
    /// Number of path entries on this piece. checker[current - 1] is the link leaving its latest
    /// entry.
    /// </summary>
    public int current;
    public Transform from, to;

    public List<Transform> checker;

    [HideInInspector]
    public UISprite sprite;

    /// <summary>
    /// Set on each press to current + 1, so on release current equals ct only if the press added a
    /// link here.
    /// </summary>
    private int ct;
    /// <summary>
    /// Stack of colours, one per path entry on this piece; the last one is its present colour.
    /// </summary>
    public List<string> currentcolor;
    /// <summary>
    /// Set by OnPress(false) on the first and last entry of each colour's run; Update shows these
    /// ends with the full shape.
    /// </summary>
    public bool isPioneer;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update()
    {
        // Orders 6 to 10 pick a fixed sprite and blank the label every frame; any other order
        // leaves both as they are.
        if (order == 6)
        {
            sprite.spriteName = "con4-empty";
            sprite.gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else if (order == 7)
        {
            sprite.spriteName = "con3-empty";
            sprite.gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else if (order == 8)
        {
            sprite.spriteName = "con2-empty";
            sprite.gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else if (order == 9)
        {
            // Order 9 needs at least one colour on the stack. A colour other than green, orange or
            // red keeps the old sprite.
            if (currentcolor[currentcolor.Count - 1] == "green")
            {
                if (isPioneer)
                    sprite.spriteName = "Shape-1";
                else
                    sprite.spriteName = "Shape-1-empty";
            }
            else if (currentcolor[currentcolor.Count - 1] == "orange")
            {
                if (isPioneer)
                    sprite.spriteName = "Shape-2";
                else
                    sprite.spriteName = "Shape-2-empty";
            }
            else if (currentcolor[currentcolor.Count - 1] == "red")
            {
                if (isPioneer)
                    sprite.spriteName = "Shape-3";
                else
                    sprite.spriteName = "Shape-3-empty";
            }
            sprite.gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else if (order == 10)
        {
            sprite.spriteName = "icon-lock";
            sprite.gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        }
    }
    

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            ct = current + 1;
            // A piece with no colour takes the next colour in colorList. One that already has a
            // colour makes it current again, so new links continue in that colour.
            if (currentcolor.Count == 0)
            {
                GameStageController.Instance.colorindex++;
                currentcolor.Add(GameStageController.Instance.colorList[GameStageController.Instance.colorindex]);
            }
            else
            {
                GameStageController.Instance.colorindex = GameStageController.Instance.colorList.IndexOf(currentcolor[currentcolor.Count - 1]);
            }
        }

        if (pressed && current == 0)
        {
            // LastOrDefault is null for an empty list, and also when the last link object was
            // destroyed, since destroyed Unity objects compare equal to null. Otherwise checker[0]
            // is reused as the first outgoing link.
            if (checker.LastOrDefault() == null)
            {
                GameObject check = Instantiate(Resources.Load("Prefabs/Checker"), Vector3.zero, Quaternion.identity) as GameObject;
                check.transform.parent = GameObjectHelper.Instance.CheckerPanel;
                check.transform.localScale = Vector3.one;
                check.transform.position = transform.position;
                checker.Add(check.transform);
                GameObjectHelper.Instance.CurrentChecker = check.transform;
            }
            else
            {
                GameObjectHelper.Instance.CurrentChecker = checker[0];
            }
            GameObjectHelper.Instance.CurrentPiece = transform;

            // Records the start entry. solution and colorsolution grow together, so one index
            // means the same step in both.
            order--;
            from = transform;
            current++;
            GameStageController.Instance.solution.Add(gameObject.name);
            GameStageController.Instance.colorsolution.Add(currentcolor[currentcolor.Count-1]);
        }
        else if (pressed && current > 0)
        {
            // Pressing a piece already on the path cuts the path back to its last entry. With
            // solution A, B, C, D and B pressed, ind is 1, C and D are undone, and the lists
            // shrink to A, B.
            int ind = GameStageController.Instance.solution.LastIndexOf(gameObject.name);
            for (int i = ind; i <= GameStageController.Instance.solution.Count - 1; i++)
            {
                // Each later entry hides the link it owns, zeroes its collider, gives back one
                // current and one order, and pops its colour.
                if (i > ind)
                {
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<UISprite>().width = 0;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<BoxCollider>().size = Vector3.zero;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<BoxCollider>().center = Vector3.zero;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().current--;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().order++;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().from = null;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().to = null;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().currentcolor.RemoveAt(GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().currentcolor.Count - 1);
                }
                else if (i == ind)
                {
                    // The kept piece only hides its outgoing link and forgets its target; its
                    // count and colour stay.
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<UISprite>().width = 0;
                    GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().to = null;
                }
            }
            GameStageController.Instance.solution.RemoveRange(ind + 1, GameStageController.Instance.solution.Count - ind - 1);
            GameStageController.Instance.colorsolution.RemoveRange(ind+1, GameStageController.Instance.colorsolution.Count - ind - 1);
            GameObjectHelper.Instance.CurrentPiece = GameObject.Find(GameStageController.Instance.solution[ind]).transform;
            GameObjectHelper.Instance.CurrentChecker = GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().checker[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current - 1];
        }
        else if (!pressed)
        {
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
            GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = Vector3.zero;
            GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = Vector3.zero;
            GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
            // The last step is undone when the head's colour appears only once in colorsolution,
            // or when this piece is still the head with current equal to ct, meaning the press
            // never reached a neighbour.
            if (GameStageController.Instance.colorsolution.Where(x => x == GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1]).Count() == 1 || (transform == GameObjectHelper.Instance.CurrentPiece && current == ct))
            {
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current--;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().order++;
                GameStageController.Instance.solution.RemoveAt(GameStageController.Instance.solution.Count - 1);
                GameStageController.Instance.colorsolution.RemoveAt(GameStageController.Instance.colorsolution.Count - 1);
                // colorindex steps back by one, undoing the step a fresh press takes.
                GameStageController.Instance.colorindex--;
                // Once it has no link left the starting piece also gives up its colour.
                if (GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current == 0)
                {
                    GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.RemoveAt(GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1);
                }
            }

            // Path ends are recomputed: middle entries lose isPioneer, then the first and last
            // entry of each distinct colour get it. For green, green, orange, orange, entries 1
            // and 2 are cleared, then all four are set again as ends.
            string[] distinct = GameStageController.Instance.colorsolution.Distinct().ToArray();
            for (int i = 1; i < GameStageController.Instance.colorsolution.Count-1; i++)
            {
                GameObject.Find(GameStageController.Instance.solution[i]).GetComponent<PieceController>().isPioneer = false;
            }
            for (int i = 0; i < distinct.Length; i++)
            {
                string first = GameStageController.Instance.solution[GameStageController.Instance.colorsolution.IndexOf(distinct[i])];
                string second = GameStageController.Instance.solution[GameStageController.Instance.colorsolution.LastIndexOf(distinct[i])];
                GameObject.Find(first).GetComponent<PieceController>().isPioneer = true;
                GameObject.Find(second).GetComponent<PieceController>().isPioneer = true;
            }

        }
    }
    void OnDrag(Vector2 delta)
    {
        int x, y;
        // Offset from the head piece to the touch point, in world units scaled by 100 and
        // truncated to int.
        x = (int)((Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition).x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
        y = (int)((Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition).y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);
        float angle = (Mathf.Atan2(y, x) * Mathf.Rad2Deg);
        // Snaps the angle to a multiple of 45 degrees, splitting at 22.5 past each one. An angle
        // of 30 gives ceil(7.5 / 45) = 1, so 45; an angle of 10 gives ceil(-12.5 / 45) = 0, so 0.
        float newangle = 45 * Mathf.CeilToInt((angle - 22.5f) / 45);
        if (Mathf.Abs(newangle - angle) < 45)
        {
            GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0, 0, newangle);
        }

        int length =
            (int)Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));

        // The collider lies along the link's local x from the head, 100 shorter than the drag
        // length and centred halfway.
        GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(length - 100, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10);
        GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(length / 2, 0, 0);
        // The width is the drag length capped at one reach: dist at multiples of 90 degrees and
        // dist * √2 on the diagonals, halved while collide is set. With dist 330, a diagonal caps
        // at 466, or 233 when colliding.
        if (GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide)
        {
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width =
                (int)Mathf.Min(length,
                        dist/2f * (
                            (Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45)
                            % 2 == 0 ? 1 : (Mathf.Sqrt(2))
                        )
            );
        }
        else
        {
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width =
                (int)Mathf.Min(length,
                        dist * (
                            (Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45)
                            % 2 == 0 ? 1 : (Mathf.Sqrt(2))
                        )
            );
        }
    }

    void OnDragOver(GameObject draggedObject)
    {
        // Reach covers a diagonal neighbour: 330 * √2 ≈ 466.7, and the floored local distance must
        // not exceed it.
        float range =
           dist * (Mathf.Sqrt(2));
        if (GameObjectHelper.Instance.CurrentPiece != transform &&
            (Mathf.FloorToInt(
                Vector3.Distance(transform.localPosition, GameObjectHelper.Instance.CurrentPiece.localPosition)) <= range
            ))
        {

            // Extending needs spare capacity on this piece and a link whose collide flag is clear.
            if (current < max && !GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide)
            {
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().to = transform;

                int x = (int)((transform.position.x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
                int y = (int)((transform.position.y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);
                // The link is aimed exactly at this piece, then widened to dist, or to dist * √2
                // when the rounded angle divided by 45 truncates to an odd number. A neighbour at
                // 45 degrees gives 1, so 330 * √2 = 466.
                float angle = (Mathf.Atan2(y, x) * Mathf.Rad2Deg);
                GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0, 0, angle);
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width =
                (int)(dist * (
                        ((int)(Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45)
                        % 2 == 0 ? 1 : (Mathf.Sqrt(2))
                   ))
                      );
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width - 200, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10);
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width / 2, 0, 0);
                // This piece gets its own outgoing link: a new one when every link it owns is in
                // use, otherwise checker[current] is reused.
                if (checker.Count == current)
                {
                    GameObject check = Instantiate(Resources.Load("Prefabs/Checker"), Vector3.zero, Quaternion.identity) as GameObject;
                    check.transform.parent = GameObjectHelper.Instance.CheckerPanel;
                    check.transform.localScale = Vector3.one;
                    check.transform.position = transform.position;
                    GameObjectHelper.Instance.CurrentChecker = check.transform;
                    checker.Add(check.transform);
                }
                else
                {
                    GameObjectHelper.Instance.CurrentChecker = checker[current];
                }

                GameObjectHelper.Instance.CurrentPiece = transform;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Add(GameStageController.Instance.colorList[GameStageController.Instance.colorindex]);
                order--;
                from = transform;
                current++;
                GameStageController.Instance.solution.Add(gameObject.name);
                GameStageController.Instance.colorsolution.Add(currentcolor[currentcolor.Count - 1]);
            }
            else if (GameStageController.Instance.solution.Count > 1 && GameStageController.Instance.solution[GameStageController.Instance.solution.Count - 2] == gameObject.name)
            {
                // Dragging back onto the piece before the head steps back one entry. The head
                // gives up that entry and its colour, this piece becomes the head, and its link
                // toward the dropped piece becomes the one being drawn.
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().order++;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current--;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.RemoveAt(GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1);
                GameObjectHelper.Instance.CurrentPiece = transform;
                GameStageController.Instance.solution.RemoveAt(GameStageController.Instance.solution.Count - 1);
                GameStageController.Instance.colorsolution.RemoveAt(GameStageController.Instance.colorsolution.Count - 1);
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = Vector3.zero;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = Vector3.zero;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
                GameObjectHelper.Instance.CurrentChecker =
                    GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().checker[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current - 1];
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
    }
}
