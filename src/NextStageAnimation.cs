/*
 * Leaves the scoreboard when clicked. It stops the score animations, shows the final balance,
 * moves the stage number by stageMod and starts the stage transition, keeping this button's
 * collider off for one second.
 */
using UnityEngine;

public class NextStageAnimation : MonoBehaviour
{

    public int stageMod;
    public ScoreBoardAnimation score;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        print(GameObjectHelper.Instance.gameState);
        if (GameObjectHelper.Instance.gameState == GameState.SCOREBOARD)
        {
            score.StopCoroutine("coinsound");
            score.StopCoroutine("sound");
            score.StopCoroutine("TweenBalance");
            // Format #,##0 adds group separators, so 12345 shows as 12,345.
            score.Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
            score.GainedBalance.text = "[ffb638]0 [999999])";

            if (!GameObjectHelper.Instance.sound.mute)
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
            collider.enabled = false;
            // With the state set to NONE, the SCOREBOARD check fails on repeat clicks; a stageMod
            // of -1 also marks the move as a retry.
            GameObjectHelper.Instance.gameState = GameState.NONE;
            GameStageController.Instance.stageNumber += stageMod;
            if (stageMod == -1)
            {
                GameObjectHelper.Instance.isRetrying = true;
            }
            GameObjectHelper.Instance.NextStageAnimation();
            Invoke("coll", 1f);
        }
    }
    void coll()
    {
        collider.enabled = true;
    }
}
