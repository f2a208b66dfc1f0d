/*
 * Runs one board piece in a link-drawing puzzle through NGUI touch messages. On press, OnPress
 * sets the active color in GameStageController.Instance.currentcolor. It then starts a path by
 * spawning or reusing a pooled checker, which is the link sprite, or it calls rollback to cut an
 * existing path back to this piece. During a drag, OnDrag aims and stretches that checker toward
 * the touch and raycasts for blockers. OnDragOver on a neighbour commits a link, undoes the last
 * one, or flags a wrong color. Shared state sits in GameObjectHelper.Instance (CurrentPiece,
 * CurrentChecker, OutlineObstacle) and in the parallel lists solution and colorsolution, which
 * must stay index-aligned. Update repaints the sprite every frame from the piece's counters and
 * flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class GamePieceController : MonoBehaviour {

    /// <summary>
    /// Selects the sprite family in Update (values 6 to 10). It goes up when a path starts on or
    /// enters this piece and down when rollback or undo removes it. Reset sets it to 10, and
    /// OnDragOver compares it with max before accepting a link.
    /// </summary>
    public int order;
    /// <summary>
    /// Counts the path entries this piece holds. Zero means no path touches it, which makes a press
    /// start a path instead of calling rollback, and makes OnDrag refuse to draw from a
    /// non-pioneer.
    /// </summary>
    public int current;

    /// <summary>
    /// Read only by Update, together with order, to pick a connector sprite. Reset sets it to 0.
    /// </summary>
    public int num;

    /// <summary>
    /// Checker transforms whose CheckerStatus.from is this piece. An entry with to == null is an
    /// open end that is still being dragged. Linked entries point at the next piece in the path.
    /// </summary>
    public List<Transform> checker;
    /// <summary>
    /// Filled from this GameObject in Start. Update writes spriteName into it on every frame.
    /// </summary>
    [HideInInspector]
    public UISprite sprite;

    private int ct;
    /// <summary>
    /// Colors of the paths passing through this piece, in the order they were added. Rainbow pieces
    /// read the newest ones on press. List.Remove deletes only the first matching entry.
    /// </summary>
    public List<string> currentcolor;
    /// <summary>
    /// Compared against "green", "orange", "red" and "rainbow" to choose materials and sprites. A
    /// rainbow piece accepts any active color in OnDragOver.
    /// </summary>
    public string targetcolor;
    /// <summary>
    /// When a piece with this flag is pressed, the active color's path is cleared from its pioneer
    /// entry onward. rollback also uses the flag to choose where to cut.
    /// </summary>
    public bool isPioneer;
    public bool isFinished;
    public bool dragQualify;
    public bool isHint;
    /// <summary>
    /// Highlight spawned lazily by OnDragOver when the drag reaches a piece of the wrong color.
    /// OnDragOut and Reset only stop its loop; the object is kept for reuse.
    /// </summary>
    public GameObject Outline;
    /// <summary>
    /// Particle object tinted by AddGlow and hidden by Reset.
    /// </summary>
    public GameObject Glow;
    /// <summary>
    /// Holds the outline most recently spawned by SpawnOutline. Each call overwrites the reference.
    /// </summary>
    private GameObject Outline2;

    /// <summary>
    /// dist is the local-unit spacing between neighbouring pieces. Links use dist when straight and
    /// dist·√2 when diagonal, so OnDragOver reaches about 466 units with dist 330. max is the bound
    /// that OnDragOver compares current and order against.
    /// </summary>
    public int dist = 330, max = 1;

    // Use this for initialization
    void Start() {
        // Caches the sprite before the first Update, which dereferences it on every frame.
        sprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Puts the piece back to its starting values so the same component can serve another board.
    /// order becomes 10, the value at which Update shows the full shape sprites. checker.Clear
    /// drops only the list's references.
    /// </summary>
    public void Reset()
    {
        order = 10;
        current = 0;
        max = 1;
        num = 0;
        checker.Clear();
        currentcolor.Clear();
        targetcolor = string.Empty;
        isPioneer = false;
        isFinished = false;
        dragQualify = false;
        isHint = false;
        // Outline is null until OnDragOver first spawns it, so it has to be checked here.
        if (Outline != null)
        {
            Outline.GetComponent<OutlineController>().loop = false;
        }
        Outline2 = null;
        // Glow has no null check, so it must be assigned before Reset runs.
        Glow.SetActive(false);
    }

    /// <summary>
    /// Maps targetcolor to one of four glow materials on GameObjectHelper.Instance. For any other
    /// value, mat stays null and is assigned as it is. The glow is switched on in every case.
    /// </summary>
    public void AddGlow()
    {
        Material mat  = null;
        if (targetcolor == "green")
        {
            mat = GameObjectHelper.Instance.glowMaterial1;
        }
        else if (targetcolor == "orange")
        {
            mat = GameObjectHelper.Instance.glowMaterial2;
        }
        else if (targetcolor == "red")
        {
            mat = GameObjectHelper.Instance.glowMaterial3;
        }
        else if (targetcolor == "rainbow")
        {
            mat = GameObjectHelper.Instance.glowMaterial4;
        }
        Glow.particleSystem.renderer.material = mat;
        Glow.SetActive(true);
    }

    /// <summary>
    /// Coroutine that fades the glow's alpha in. t grows by deltaTime / 0.4 per frame while the
    /// loop runs until t reaches 0.4. The loop therefore lasts about 0.16 seconds (0.4 × 0.4) and
    /// Lerp raises alpha to about 0.4. The final line then sets alpha to 1.
    /// </summary>
    IEnumerator fadein()
    {
        // Starts fully transparent while keeping the material's current RGB.
        Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, 0.0f);
        var alpha = 0f;
        var t = 0f;
        while (t < 0.4f)
        {
            float newA = Mathf.Lerp(alpha, 1.0f, t);
            Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, newA);
            yield return null;

            t += Time.deltaTime / 0.4f;
        }
        Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, 1.0f);
    }

    /// <summary>
    /// Sets the sprite from order, num, targetcolor, isPioneer and isFinished on every frame. For
    /// example, order 8 with num 3 shows "con3-single", and order 10 with a green, unfinished
    /// pioneer shows "Shape-1-full". A combination not listed, such as order 5 or order 6 with num
    /// 2, leaves spriteName as it was.
    /// </summary>
    void Update() {
        if (order == 6)
        {
            if (num == 4)
            {
                sprite.spriteName = "con4-empty";
            }
        }
        else if (order == 7)
        {
            if (num == 3)
            {
                sprite.spriteName = "con3-empty";
            }
            else if (num == 4)
            {
                sprite.spriteName = "con4-single";
            }
        }
        else if (order == 8)
        {
            if (num == 2)
            {
                sprite.spriteName = "con2-empty";
            }
            else if (num == 3)
            {
                sprite.spriteName = "con3-single";
            }
            else if (num == 4)
            {
                sprite.spriteName = "con4-double";
            }
        }
        else if (order == 9)
        {
            // At order 9, the three solid colors depend only on isPioneer. Rainbow pieces pick a
            // connector sprite by num instead.
            if (targetcolor == "green")
            {
                sprite.spriteName = isPioneer ? "Shape-1" : "Shape-1-empty";
            }
            else if (targetcolor == "orange")
            {
                sprite.spriteName = isPioneer ? "Shape-2" : "Shape-2-empty";
            }
            else if (targetcolor == "red")
            {
                sprite.spriteName = isPioneer ? "Shape-3" : "Shape-3-empty";
            }
            else if (targetcolor == "rainbow")
            {
                if (num == 2)
                {
                    sprite.spriteName = "con2-single";
                }
                else if (num == 3)
                {
                    sprite.spriteName = "con3-double";
                }
                else if (num == 4)
                {
                    sprite.spriteName = "con4-triple";
                }
            }
        }
        else if (order == 10)
        {
            // At order 10, the shape sprites also switch to a "-fin" variant once isFinished is
            // set.
            if (targetcolor == "green")
            {
                sprite.spriteName = isPioneer ? (isFinished ? "Shape-1-full-fin" : "Shape-1-full") : (isFinished ? "Shape-1-empty-full-fin" : "Shape-1-empty-full");
            }
            else if (targetcolor == "orange")
            {
                sprite.spriteName = isPioneer ? (isFinished ? "Shape-2-full-fin" : "Shape-2-full") : (isFinished ? "Shape-2-empty-full-fin" : "Shape-2-empty-full");
            }
            else if (targetcolor == "red")
            {
                sprite.spriteName = isPioneer ? (isFinished ? "Shape-3-full-fin" : "Shape-3-full") : (isFinished ? "Shape-3-empty-full-fin" : "Shape-3-empty-full");
            }
            else if (targetcolor == "rainbow")
            {
                if (num == 2)
                {
                    sprite.spriteName = "con2-double";
                }
                else if (num == 3)
                {
                    sprite.spriteName = "con3-triple";
                }
                else if (num == 4)
                {
                    sprite.spriteName = "con4-quater";
                }
            }
        }
    }

    /// <summary>
    /// Handles press and release. A press chooses the active color and sets dragQualify. Pressing a
    /// pioneer clears that color's path, then either a new path starts here (current == 0) or
    /// rollback cuts the path back to here. Release hides the dragging checker and drops an
    /// unlinked start.
    /// </summary>
    void OnPress(bool pressed)
    {
        // Paused or power-up states ignore input completely, so neither the press nor the release
        // bookkeeping runs.
        if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP)
        {
            return;
        }

        if(pressed)
        {
            // Snapshot of current + 1 taken at the moment of the press.
            ct = current + 1;
            // A solid-colored piece always makes its own color the active one.
            if(targetcolor != "rainbow")
            {
                GameStageController.Instance.currentcolor = targetcolor;
            }else
            {
                // A rainbow piece picks the newest color passing through it whose two pioneers are
                // not both at order 10. If every such color is complete, it stays on
                // currentcolor.Last(). With no colors yet, the previous active color is kept.
                // Example: currentcolor = [red, green] with both green pioneers at order 10: i = 1
                // is skipped and red is chosen.
                if (currentcolor.Count > 0)
                {
                    GameStageController.Instance.currentcolor = currentcolor.Last();

                    for (int i = currentcolor.Count - 1; i >= 0; --i)
                    {
                        if (GameStageController.Instance.piecearray.Where(v => GameStageController.Instance.pioneer.Contains(v.name)).Count(v => v.order == 10 && v.targetcolor == currentcolor[i]) == 2)
                            continue;
                        GameStageController.Instance.currentcolor = currentcolor[i];
                        break;
                    }
                }
            }

            // A fresh piece (current == 0) may start a drag only if its name is in the pioneer
            // list and it is not rainbow. A piece already on a path may always continue, and
            // becomes CurrentPiece.
            if (current == 0 && !GameStageController.Instance.pioneer.Contains(this.gameObject.name))
            {
                dragQualify = false;
            }
            else if(current == 0 && targetcolor == "rainbow")
            {
                dragQualify = false;
            }else
            {
                GameObjectHelper.Instance.CurrentPiece = transform;
                dragQualify = true;
            }

            // Once a color hint has been used for the active color, the press stops here. There is
            // no clearing, no new checker and no ColorCheck.
            if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor))
                return;

            // Pressing a pioneer removes the active color's path from the pioneer's entry onward.
            // filtered holds that color's piece names in path order, and indices holds their
            // positions in solution. Slots are marked "deleted" inside the loop and removed only
            // afterwards, so the stored indices do not shift while the loop runs.
            if (isPioneer)
            {
                List<string> filtered = new List<string>();
                List<int> indices = new List<int>();
                for(int i = 0; i < GameStageController.Instance.solution.Count; i++)
                {
                    if (GameStageController.Instance.colorsolution[i] == GameStageController.Instance.currentcolor)
                    {
                        filtered.Add(GameStageController.Instance.solution[i]);
                        indices.Add(i);
                    }
                }
                // The pioneer's entry is the first one whose own targetcolor equals the active
                // color. Rainbow pieces never match, because their targetcolor is "rainbow".
                int pio = filtered.FindIndex(x => GameObject.Find(x).GetComponent<GamePieceController>().targetcolor == GameStageController.Instance.currentcolor);
                if (filtered.Count > 0)
                {
                    for (int i = pio; i <= filtered.Count - 1; i++)
                    {
                        string cache = filtered[i];
                        // Each entry except the last owns a linked checker from itself to the next
                        // entry. The last entry owns the still-open checker (to == null) of this
                        // color.
                        if (i < filtered.Count - 1)
                        {
                            List<Transform> linkedCheckers = GameObject.Find(cache).GetComponent<GamePieceController>().checker.Where(x => x.GetComponent<CheckerStatus>().to != null).ToList();
                            // The matching checker is hidden and its collider shrunk and disabled
                            // so raycasts stop seeing it. It is then renamed and moved to the
                            // "Deleted" layer before going back to the pool.
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<UISprite>().width = 0;
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().size = Vector3.zero;
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().center = Vector3.zero;
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().enabled = false;
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<CheckerStatus>().color = string.Empty;
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).name = "Deleted";
                            linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).gameObject.layer = LayerMask.NameToLayer("Deleted");
                            // Finds the checker again by the name set just above. The first entry
                            // named "Deleted" is the one taken, reset, renamed "Checker" and
                            // despawned.
                            GameObject tmp = linkedCheckers.Find(x => x.name == "Deleted").gameObject;
                            tmp.GetComponent<CheckerStatus>().Reset();
                            tmp.name = "Checker";
                            SelvilinPoolManager.Despawn(tmp);
                            // Pieces are located by GameObject.Find on their names, so piece names
                            // must be unique in the scene.
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Remove(tmp.transform);
                        }else
                        {
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<UISprite>().width = 0;
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().size = Vector3.zero;
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().center = Vector3.zero;
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().enabled = false;
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).name = "Deleted";
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).gameObject.layer = LayerMask.NameToLayer("Deleted");
                            GameObject tmp = GameObject.Find(cache).GetComponent<GamePieceController>().checker.Find(x => x.name == "Deleted").gameObject;
                            tmp.GetComponent<CheckerStatus>().Reset();
                            tmp.name = "Checker";
                            SelvilinPoolManager.Despawn(tmp);
                            GameObject.Find(cache).GetComponent<GamePieceController>().checker.Remove(tmp.transform);
                        }
                        // Each removed entry costs its piece one from current and one from order.
                        // If this pressed pioneer drops to current 0, the start branch below runs
                        // on the same press.
                        GameObject.Find(cache).GetComponent<GamePieceController>().current--;
                        GameObject.Find(cache).GetComponent<GamePieceController>().order--;
                        GameStageController.Instance.solution[indices[i]] = "deleted";
                        GameStageController.Instance.colorsolution[indices[i]] = "deleted";
                        GameObject.Find(cache).GetComponent<GamePieceController>().currentcolor.Remove(GameStageController.Instance.currentcolor);
                    }
                    GameStageController.Instance.solution.RemoveAll(x => x == "deleted");
                    GameStageController.Instance.colorsolution.RemoveAll(x => x == "deleted");
                }
            }
        }

        // Starting a path needs a non-rainbow pioneer with no current entries. Any other fresh
        // piece returns before its counters change.
        if(pressed && current == 0)
        {
            if (targetcolor == "rainbow" || !GameStageController.Instance.pioneer.Contains(this.gameObject.name))
            {
                return;
            }

            // Reuses an open checker of the active color if this piece still has one. Otherwise it
            // spawns one from the pool under CheckerPanel at the piece's position, with from set
            // to this piece.
            if(checker.FindLast(x=>x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor) == null)
            {
                GameObject ch = SelvilinPoolManager.Spawn(GameStageController.Instance.Checker, Vector3.zero, Quaternion.identity);
                ch.transform.parent = GameObjectHelper.Instance.CheckerPanel;
                ch.transform.localScale = Vector3.one;
                ch.transform.position = transform.position;
                ch.name = "checker" + (transform.name);
                ch.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
                ch.GetComponent<CheckerStatus>().from = transform;
                checker.Add(ch.transform);
                GameObjectHelper.Instance.CurrentChecker = ch.transform;
            }
            else
            {
                GameObjectHelper.Instance.CurrentChecker = checker.FindLast(x => x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
                GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
            }

            // Records the start as a one-entry path: this piece becomes CurrentPiece, and solution
            // and colorsolution each gain this piece and the color at the same index.
            GameObjectHelper.Instance.CurrentPiece = transform;
            currentcolor.Add(GameStageController.Instance.currentcolor);
            SpawnOutline();
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
            order++;
            current++;
            GameStageController.Instance.solution.Add(gameObject.name);   
            GameStageController.Instance.colorsolution.Add(GameStageController.Instance.currentcolor);
        }else if(pressed && current > 0)
        {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
            rollback();
        }

        // Release ends the gesture. The obstacle outline stops looping and the dragging checker is
        // hidden with its collider disabled.
        if (pressed)
        {
            GameStageController.Instance.ColorCheck();
        }else if (!pressed)
        {
            if(GameObjectHelper.Instance.OutlineObstacle != null)
            {
                GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
            }

            dragQualify = false;
            if (GameObjectHelper.Instance.CurrentChecker != null)
            {
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = Vector3.zero;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = Vector3.zero;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;
                GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
            }
            // If the active color has exactly one entry, the press started a path but no link was
            // made, so that start is undone on CurrentPiece.
            if(GameStageController.Instance.colorsolution.Count(x => x == GameStageController.Instance.currentcolor) == 1)
            {
                GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current--;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().order--;
                GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Remove(GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor[GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Count - 1]);
                // The index is taken from colorsolution before either list changes, and solution
                // is trimmed first. Both lists therefore lose the same position and stay aligned.
                GameStageController.Instance.solution.RemoveAt(GameStageController.Instance.colorsolution.FindLastIndex(x => x == GameStageController.Instance.currentcolor));
                GameStageController.Instance.colorsolution.RemoveAt(GameStageController.Instance.colorsolution.FindLastIndex(x => x == GameStageController.Instance.currentcolor));
            }
            // Clearing both shared references makes OnDrag and OnDragOver return early until the
            // next press.
            GameObjectHelper.Instance.CurrentPiece = null;
            GameObjectHelper.Instance.CurrentChecker = null;
        }
    }

    /// <summary>
    /// Spawns a pooled outline over this piece under PiecePanel. The outline's sprite is chosen by
    /// targetcolor, and any other value keeps the template's sprite.
    /// </summary>
    void SpawnOutline()
    {
        Outline2 = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.OutlineTemplate2.gameObject, Vector3.zero, Quaternion.identity);
        Outline2.transform.parent = GameObjectHelper.Instance.PiecePanel;
        Outline2.transform.localScale = Vector3.one;
        Outline2.transform.position = transform.position;
        if (targetcolor == "green")
        {
            Outline2.GetComponent<UISprite>().spriteName = "Shape-1-outerline";
        }
        else if (targetcolor == "orange")
        {
            Outline2.GetComponent<UISprite>().spriteName = "Shape-2-outerline";
        }
        else if (targetcolor == "red")
        {
            Outline2.GetComponent<UISprite>().spriteName = "Shape-3-outerline";
        }
        else if (targetcolor == "rainbow")
        {
            Outline2.GetComponent<UISprite>().spriteName = "con-outerline";
        }
    }

    /// <summary>
    /// Cuts the active color's path back to this piece, leaving this piece as the open end. The cut
    /// starts at the color's pioneer entry if this piece is a pioneer, otherwise at this piece's
    /// last entry. Example: filtered = [3, 7, 8, 12] and this piece is 7. The link 7→8 is reopened,
    /// 8's link to 12 and 12's open checker are despawned, and 8 and 12 lose one from current and
    /// order.
    /// </summary>
    void rollback()
    {
        List<string> filtered = new List<string>();
        int currentPioneer;
        List<int> indices = new List<int>();
        // solution and colorsolution are walked by the same index, so they must have equal
        // lengths.
        for (int i = 0; i < GameStageController.Instance.solution.Count; i++)
        {
            if (GameStageController.Instance.colorsolution[i] == GameStageController.Instance.currentcolor)
            {
                filtered.Add(GameStageController.Instance.solution[i]);
                indices.Add(i);
            }
        }
        if(transform.gameObject.GetComponent<GamePieceController>().isPioneer)
        {
            currentPioneer = filtered.FindIndex(x => GameObject.Find(x).GetComponent<GamePieceController>().targetcolor == GameStageController.Instance.currentcolor);
        }else
        {
            currentPioneer = filtered.LastIndexOf(transform.gameObject.name);
        }
        
        for (int i = currentPioneer; i <= filtered.Count - 1; i++)
        {
            // Looks the piece up by parsing its name as a 1-based number: the piece named "5" is
            // CachedGamePiece[4]. A name that is not numeric makes Convert.ToInt32 throw.
            GamePieceController cache = GameStageController.Instance.CachedGamePiece[Convert.ToInt32(filtered[i]) - 1];
            // Entries after the cut point lose their checker entirely, with the same hide, rename
            // and despawn steps as in OnPress.
            if (i > currentPioneer)
            {
                if (i < filtered.Count - 1)
                {
                    List<Transform> linkedCheckers = cache.checker.Where(x => x.GetComponent<CheckerStatus>().to != null).ToList();
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<UISprite>().width = 0;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().size = Vector3.zero;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().center = Vector3.zero;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().enabled = false;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<CheckerStatus>().color = string.Empty;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).name = "Deleted";
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).gameObject.layer = LayerMask.NameToLayer("Deleted");
                    GameObject tmp = linkedCheckers.Find(x => x.name == "Deleted").gameObject;
                    tmp.GetComponent<CheckerStatus>().Reset();
                    tmp.name = "Checker";
                    SelvilinPoolManager.Despawn(tmp);
                    cache.checker.Remove(tmp.transform);
                }else
                {
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<UISprite>().width = 0;
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().size = Vector3.zero;
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().center = Vector3.zero;
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().enabled = false;
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).name = "Deleted";
                    cache.checker.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).gameObject.layer = LayerMask.NameToLayer("Deleted");
                    GameObject tmp = cache.checker.Find(x => x.name == "Deleted").gameObject;
                    tmp.GetComponent<CheckerStatus>().Reset();
                    tmp.name = "Checker";
                    SelvilinPoolManager.Despawn(tmp);
                    cache.checker.Remove(tmp.transform);
                }
                cache.current--;
                cache.order--; 
                GameStageController.Instance.solution[indices[i]] = "deleted";
                GameStageController.Instance.colorsolution[indices[i]] = "deleted";
                cache.currentcolor.Remove(GameStageController.Instance.currentcolor);
            }
            else if(i == currentPioneer)
            {
                if (i < filtered.Count - 1)
                {
                    List<Transform> linkedCheckers = cache.checker.Where(x => x.GetComponent<CheckerStatus>().to != null).ToList();
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<UISprite>().width = 0;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().size = Vector3.zero;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().center = Vector3.zero;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<BoxCollider>().enabled = false;
                    linkedCheckers.Find(x => x.GetComponent<CheckerStatus>().from.name == filtered[i] && x.GetComponent<CheckerStatus>().to.name == filtered[i + 1]).GetComponent<CheckerStatus>().to = null;
                }
            }
        }
        // Compacts both lists only after the loop, because indices refer to positions in the
        // unmodified lists.
        GameStageController.Instance.solution.RemoveAll(x => x == "deleted");
        GameStageController.Instance.colorsolution.RemoveAll(x => x == "deleted");
        // Makes the cut-point piece and its newest checker of this color the drag targets again,
        // so the player can keep drawing from there.
        GameObjectHelper.Instance.CurrentPiece = GameObject.Find(filtered[currentPioneer]).transform;
        GameObjectHelper.Instance.CurrentChecker = GameObject.Find(filtered[currentPioneer]).GetComponent<GamePieceController>().checker.FindLast(x => x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
    }

    /// <summary>
    /// Returns the piece of the second-newest entry with the given color, or null when that color
    /// has fewer than two entries. Example: solution [1, 4, 6, 9] with colorsolution [red, green,
    /// red, red]: the scan passes 9, then returns CachedGamePiece[5] for piece 6.
    /// </summary>
    public GamePieceController prevPiece(string color)
    {
        GamePieceController result = null;
        bool isFound = false;
        for (int i = GameStageController.Instance.solution.Count - 1; i >= 0; i--)
        {
            if (GameStageController.Instance.colorsolution[i] == color)
            {
                if(isFound)
                {
                    result = GameStageController.Instance.CachedGamePiece[Convert.ToInt32(GameStageController.Instance.solution[i]) - 1];
                    break;
                }
                isFound = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Aims and sizes the open checker while the finger moves. It raycasts ahead to decide whether
    /// the line is free, runs into another checker, or reaches a piece.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor))
            return;

        if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP)
        {
            return;
        }

        // Only a press that set CurrentPiece can draw. A fresh rainbow piece and a fresh
        // non-pioneer return here as well.
        if (GameObjectHelper.Instance.CurrentPiece != null)
        {
            if (GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().targetcolor == "rainbow" &&
                GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current == 0
                )
            {
                return;
            }
            if (!GameStageController.Instance.pioneer.Contains(gameObject.name) && GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current == 0)
            {
                return;
            }
        }else
        {
            return;
        }

        // Two pioneers of the active color at order 10 mean that color is complete, so no further
        // drawing is allowed.
        if (GameStageController.Instance.piecearray.Where(v => GameStageController.Instance.pioneer.Contains(v.name)).Count(v => v.order == 10 && v.targetcolor == GameStageController.Instance.currentcolor) == 2)
            return;

        // DrawLine & DetectStop

        if (GameObjectHelper.Instance.CurrentChecker == null) return;

        // The touch offset from CurrentPiece is taken in hundredths of a world unit and truncated
        // to whole numbers.
        int x = (int)(((GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)).x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
        int y = (int)(((GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)).y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);
        float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        // Rounds the angle to a multiple of 45°. Angle 30 gives ceil(7.5 / 45) = 1, so 45. Angle
        // 20 gives ceil(−2.5 / 45) = 0, so 0. Angle −170 gives ceil(−4.28) = −4, so −180.
        float vsAngle = 45 * Mathf.CeilToInt(((angle - 22.5f) / 45));

        if (Mathf.Abs(vsAngle - angle) < 45)
        {
            GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0f, 0f, vsAngle);
        }

        // w is the offset length. The collider spans from 50 to w − 50 along the checker's local
        // x, so for w = 300 it covers 50 to 250.
        int w = (int)Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));
        GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(w - 100, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10f);
        GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(w / 2, 0f, 0f);
        GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = true;

        // Only x and y carry the direction of the checker's z rotation; the third component is
        // copied from the checker's position.
        Vector3 direction = new Vector3(Mathf.Cos(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), GameObjectHelper.Instance.CurrentChecker.position.z);
        // Casts 3.5·Mult along the snapped direction against the Piece and Checker layers. The
        // dragging checker is then filtered out of the results, which are published in rayhit.
        RaycastHit[] hits = Physics.RaycastAll(GameObjectHelper.Instance.CurrentChecker.position, direction, 3.5f * GameObjectHelper.Instance.Mult, (1 << LayerMask.NameToLayer("Piece")) | (1 << LayerMask.NameToLayer("Checker")));
        hits = hits.Where(hit => GameObjectHelper.Instance.CurrentChecker != hit.collider.transform).ToArray();


        GameObjectHelper.Instance.rayhit = new GameObject[hits.Length];
        for (int i = 0; i < hits.Length; i++)
        {
            GameObjectHelper.Instance.rayhit[i] = hits[i].collider.gameObject;
        }
        // With nothing ahead, the checker is drawn at zero width and any obstacle outline stops
        // looping.
        if (hits.Length == 0)
        {
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
            if(GameObjectHelper.Instance.OutlineObstacle != null)
            {
                GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
            }
        }
        else if (hits.Count(o => o.collider.gameObject.layer == LayerMask.NameToLayer("Checker")) > 0)
        {
            RaycastHit curresult = hits.First(o => o.collider.gameObject.layer == LayerMask.NameToLayer("Checker"));
            float resultangle = Mathf.Abs(curresult.collider.GetComponent<UISprite>().transform.rotation.eulerAngles.z < 0 ? curresult.collider.GetComponent<UISprite>().transform.rotation.eulerAngles.z + 360 : curresult.collider.GetComponent<UISprite>().transform.rotation.eulerAngles.z) ;
            float currentangle = GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z < 0 ? GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z + 360 : GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z;
            // A blocker running parallel or opposite, within 1°, hides the dragging line entirely.
            if (Mathf.Abs(Mathf.Abs(currentangle - resultangle) - 180) < 1f || Mathf.Abs(currentangle - resultangle) < 1f)
            {
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                // The blocker is flagged only when the touch is more than 2 world units away and
                // the blocker does not belong to the previous piece of this color, so the segment
                // just drawn is not treated as an obstacle.
                if (Vector3.Distance(GameObjectHelper.Instance.CurrentChecker.position, GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)) > 2f && (prevPiece(GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color) == null || !prevPiece(GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color).checker.Contains(curresult.collider.transform)))
                {
                    if (GameObjectHelper.Instance.OutlineObstacle == null)
                    {
                        GameObjectHelper.Instance.OutlineObstacle = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.OutlineTemplate3.gameObject, Vector3.zero, Quaternion.identity);
                        GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.PiecePanel;
                        // Places the obstacle outline along the blocker's own direction: 165 units
                        // if the blocker sits at an even multiple of 45° (straight), else 233. 233
                        // ≈ 165·√2, and 165 is half of dist 330.
                        GameObjectHelper.Instance.OutlineObstacle.transform.localPosition = RotatePointAroundPivot(new Vector3(curresult.collider.transform.localPosition.x + ((Mathf.Round(curresult.collider.transform.localRotation.eulerAngles.z) / 45) % 2 == 0 ? 165f : 233f), curresult.collider.transform.localPosition.y, curresult.collider.transform.localPosition.z), curresult.collider.transform.localPosition, curresult.collider.transform.localRotation.eulerAngles);
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().activate(true);
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = true;
                    }
                }else
                {
                    if (GameObjectHelper.Instance.OutlineObstacle != null)
                    {
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
                    }
                }
            }
            else
            {

                // A crossing, non-parallel blocker shows the obstacle outline once the touch is
                // beyond 2.12 world units.
                if (Vector3.Distance(GameObjectHelper.Instance.CurrentChecker.transform.position, GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)) > (2.12f))
                {
                    if (GameObjectHelper.Instance.OutlineObstacle == null)
                    {
                        GameObjectHelper.Instance.OutlineObstacle = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.OutlineTemplate3.gameObject, Vector3.zero, Quaternion.identity);
                        GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.PiecePanel;
                        GameObjectHelper.Instance.OutlineObstacle.transform.localPosition = RotatePointAroundPivot(new Vector3(curresult.collider.transform.localPosition.x + ((Mathf.Round(curresult.collider.transform.localRotation.eulerAngles.z) / 45) % 2 == 0 ? 165f : 233f), curresult.collider.transform.localPosition.y, curresult.collider.transform.localPosition.z), curresult.collider.transform.localPosition, curresult.collider.transform.localRotation.eulerAngles);
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().activate(true);
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = true;
                    }
                }
                else
                {
                    if (GameObjectHelper.Instance.OutlineObstacle != null)
                    {
                        GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
                    }
                }
                // The line stops short of the crossing at min(w / Mult, half the spacing) − 24.
                // With dist 330, a straight line is capped at 165 − 24 = 141 and a diagonal one at
                // 233 − 24 = 209. The blocking checker is tinted red.
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min((w / GameObjectHelper.Instance.Mult), (((dist / 2f) * (((Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0) ? 1 : Mathf.Sqrt(2))))) - 24;
                curresult.collider.transform.GetComponent<UISprite>().color = Color.red;
            }

        }
        else
        {
            // Only pieces ahead: no obstacle. The line follows the finger, capped at dist − 115 =
            // 215 when straight or about 466.7 − 115 ≈ 351 when diagonal, for dist 330.
            if(GameObjectHelper.Instance.OutlineObstacle != null)
            {
                GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
            }
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min((w / GameObjectHelper.Instance.Mult), (dist * (((Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0) ? 1 : Mathf.Sqrt(2)) - 115));
        }
    }

    /// <summary>
    /// Rotates point about pivot by the given Euler angles. Example: point (165, 0, 0) around the
    /// origin with angles (0, 0, 90) becomes (0, 165, 0).
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }

    /// <summary>
    /// Runs on the piece the finger passes over while another piece is dragged. It commits a new
    /// link to this piece, undoes the last link when the drag returns to the previous piece, or
    /// shows a wrong-color outline.
    /// </summary>
    void OnDragOver(GameObject draggedObject)
    {
        // Drags coming from objects named ColorSolution or Trackback never affect pieces.
        if(draggedObject.name == "ColorSolution" || draggedObject.name == "Trackback")
        {
            return;
        }

        if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor))
            return;

        if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP)
        {
            return;
        }

        if (GameObjectHelper.Instance.CurrentPiece == null) return;

        if (GameObjectHelper.Instance.CurrentChecker == null ) return;

        // Neighbour reach in local units: dist·√2, about 466 for dist 330, so diagonal neighbours
        // count as well. The distance is floored before it is compared.
        float dis = this.dist * Mathf.Sqrt(2);

        if (GameObjectHelper.Instance.CurrentPiece != this.transform && Mathf.FloorToInt(Vector3.Distance(this.transform.localPosition, GameObjectHelper.Instance.CurrentPiece.localPosition)) <= dis)
        {
            // The dragged piece must have been cleared for dragging by its OnPress.
            if (!draggedObject.GetComponent<GamePieceController>().dragQualify)
            {
                return;
            }

            // Unlike OnDrag, the checker here is aimed exactly at this piece's centre, without 45°
            // snapping.
            int x = (int)((this.transform.position.x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
            int y = (int)((this.transform.position.y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);
            float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;

            GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            Vector3 direction = new Vector3(Mathf.Cos(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), GameObjectHelper.Instance.CurrentChecker.position.z);
            // Any other checker within 2.4·Mult on the way from CurrentPiece blocks the new link.
            RaycastHit[] hits = Physics.RaycastAll(GameObjectHelper.Instance.CurrentPiece.position, direction, 2.4f * GameObjectHelper.Instance.Mult, (1 << LayerMask.NameToLayer("Checker")));
            hits = hits.Where(hit => GameObjectHelper.Instance.CurrentChecker != hit.collider.transform).ToArray();
            GameObjectHelper.Instance.rayhit = new GameObject[hits.Length];

            // A new link needs current and order below max, no crossing checker, and either a
            // rainbow piece or the matching color.
            if (current < max && order < max && hits.Length < 1)
            {
                if (targetcolor == "rainbow" || GameStageController.Instance.currentcolor == targetcolor)
                {
                    if (GameStageController.Instance.piecearray.Where(v => GameStageController.Instance.pioneer.Contains(v.name)).Count(v => v.order == 10 && v.targetcolor == GameStageController.Instance.currentcolor) == 2)
                        return;

                    // Stretches the checker to the full spacing minus 24: 330 − 24 = 306 when
                    // straight, or (int)466.69 − 24 = 442 when diagonal. The collider is 200
                    // shorter and centred at half the width, so a 306-wide link gets a 106-long
                    // collider centred at 153.
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)(dist * (((int)((Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45)) % 2 == 0) ? 1f : Mathf.Sqrt(2))) - 24;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width - 200, (GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height), 10f);
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width / 2, 0f, 0f);
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = true;
                    // Setting to closes the link at this piece. The code that follows gives this
                    // piece its own open checker for the next segment, spawning one or reusing
                    // one.
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().to = transform;
                    if (checker.FindLast(v => v.GetComponent<CheckerStatus>().to == null && v.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor) == null)
                    {
                        GameObject ch = SelvilinPoolManager.Spawn(GameStageController.Instance.Checker, Vector3.zero, Quaternion.identity);
                        ch.transform.parent = GameObjectHelper.Instance.CheckerPanel;
                        ch.transform.localScale = Vector3.one;
                        ch.transform.position = transform.position;
                        ch.name = "checker" + (transform.name);
                        ch.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
                        ch.GetComponent<CheckerStatus>().from = transform;
                        GameObjectHelper.Instance.CurrentChecker = ch.transform;
                        checker.Add(ch.transform);
                    }
                    else
                    {
                        GameObjectHelper.Instance.CurrentChecker = checker.FindLast(v => v.GetComponent<CheckerStatus>().to == null && v.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
                        GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
                    }

                    // The new open checker starts at zero width until OnDrag stretches it.
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                    GameObjectHelper.Instance.CurrentPiece = transform;
                    // Each committed link counts as one stage move. The piece is then recorded in
                    // solution and colorsolution, and the win check runs.
                    GameStageController.Instance.currentStageMoves ++;
                    order++;
                    SpawnOutline();
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
                    currentcolor.Add(GameStageController.Instance.currentcolor);
                    this.current++;
                    GameStageController.Instance.solution.Add(gameObject.name);
                    GameStageController.Instance.colorsolution.Add(GameStageController.Instance.currentcolor);
                    GameStageController.Instance.WinLoseCondition();
                    GameObjectHelper.Instance.UpdateMovesText();
                    // Returns so that the undo and wrong-color handling below do not run after a
                    // committed link.
                    return;
                }
            }

            // This piece already carries the active color (rainbow) or matches it. The code finds
            // the newest entry of that color (curp, at index) and the one before it (prev).
            if (targetcolor == "rainbow" ? currentcolor.Contains(GameStageController.Instance.currentcolor) : GameStageController.Instance.currentcolor == targetcolor)
            {
                int index = 0;
                bool isFound = false;
                string curp = string.Empty;
                string prev = string.Empty;
                for (int i = GameStageController.Instance.solution.Count - 1; i >= 0; i--)
                {
                    if (GameStageController.Instance.colorsolution[i] == GameStageController.Instance.currentcolor)
                    {
                        if (!isFound)
                        {
                            curp = GameStageController.Instance.solution[i];
                            index = i;
                            isFound = true;
                        }else
                        {
                            prev = GameStageController.Instance.solution[i];
                            break;
                        }
                    }
                }

                // Dragging back onto the previous piece undoes the last link. The newest piece
                // loses one from order and current and drops the color, and its open checker is
                // hidden.
                if(prev == gameObject.name)
                {
                    GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().order--;
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
                    GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Remove(GameStageController.Instance.currentcolor);
                    GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current--;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = Vector3.zero;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = Vector3.zero;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;

                    // This piece's checker that pointed at curp is hidden and reopened (to =
                    // null). It becomes CurrentChecker, so the drag continues from here.
                    List<Transform> linkedCheckers = checker.Where(v => v.GetComponent<CheckerStatus>().to != null).ToList();
                    GameObjectHelper.Instance.CurrentChecker = linkedCheckers.FindLast(v => v.GetComponent<CheckerStatus>().to.name == curp && v.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = Vector3.zero;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = Vector3.zero;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;
                    GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().to = null;

                    // Both lists lose the same index, so they stay aligned.
                    GameStageController.Instance.colorsolution.RemoveAt(index);
                    GameStageController.Instance.solution.RemoveAt(index);
                    GameObjectHelper.Instance.CurrentPiece = transform;
                }

                GameStageController.Instance.ColorCheck();
            }else
            {
                if(GameObjectHelper.Instance.OutlineObstacle != null)
                {
                    return;
                }

                // The outline is spawned only once per piece and kept for reuse. The steps below
                // reassign its sprite and owner on every visit.
                if (Outline == null)
                {
                    Outline = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.OutlineTemplate.gameObject, Vector3.zero, Quaternion.identity);
                    Outline.transform.parent = GameObjectHelper.Instance.PiecePanel;
                    Outline.transform.localScale = Vector3.one;
                    Outline.transform.position = transform.position;
                    Outline.GetComponent<OutlineController>().activate(true);
                }

                if (targetcolor == "green")
                {
                    Outline.GetComponent<UISprite>().spriteName = "Shape-1-outerline";
                }
                else if (targetcolor == "orange")
                {
                    Outline.GetComponent<UISprite>().spriteName = "Shape-2-outerline";
                }
                else if (targetcolor == "red")
                {
                    Outline.GetComponent<UISprite>().spriteName = "Shape-3-outerline";
                }
                else if (targetcolor == "rainbow")
                {
                    Outline.GetComponent<UISprite>().spriteName = "con-outerline";
                }
                Outline.GetComponent<OutlineController>().owner = this;
                Outline.GetComponent<OutlineController>().loop = true;
            }  
        }
        // Refreshes the moves counter on every path through this method except those that return
        // early.
        GameObjectHelper.Instance.UpdateMovesText();
    }

    /// <summary>
    /// Stops the wrong-color outline's loop when the drag leaves this piece. The outline object
    /// itself is kept.
    /// </summary>
    void OnDragOut()
    {
        if(Outline != null)
        {
            Outline.GetComponent<OutlineController>().loop = false;
        }

    }

}
