/*
 * Drives the end-of-stage score board. UpdateText fills the labels from the current stage results
 * and snapshots the balance values, then Animate plays or reverses the board, star and glow
 * tweens. Coroutines time the star sounds, the small time and moves stars, and the balance count.
 * The left star always plays, the right star needs a point of 6 or more and the middle star needs
 * exactly 7. UpdateText must run before Animate, because TweenBalance starts from the values it
 * stores.
 */
using UnityEngine;
using System.Collections;

public class ScoreBoardAnimation : MonoBehaviour {
	
	public TweenPosition Board;
	public TweenAlpha StarOutlineAlphaLeft;
	public TweenAlpha StarShineAlphaLeft;
	public TweenAlpha StarOutlineAlphaMiddle;
	public TweenAlpha StarShineAlphaMiddle;
	public TweenAlpha StarOutlineAlphaRight;
	public TweenAlpha StarShineAlphaRight;
	public TweenAlpha Glow;
	public TweenAlpha StarTimeAlpha;
	public TweenAlpha StarMovesAlpha;
	public TweenPosition StarOutlinePosLeft;
	public TweenPosition StarOutlinePosMiddle;
	public TweenPosition StarOutlinePosRight;
	public TweenPosition StarTimePos;
	public TweenPosition StarMovesPos;
	public TweenScale StarLeft;
	public TweenScale StarMiddle;
	public TweenScale StarRight;
	public TweenScale StarShineScaleLeft;
	public TweenScale StarShineScaleMiddle;
	public TweenScale StarShineScaleRight;
	public UILabel CurrentMovesText;
	public UILabel CurrentTimeText;
	public UILabel TotalMovesText;
	public UILabel TotalTimeText;
	public UILabel StageLabel;
	public UILabel Balance;
	public UILabel GainedBalance;
	/// <summary>
	/// These are the starting values for TweenBalance, captured by UpdateText; the gained value is
	/// doubled in place when the point doubler is on.
	/// </summary>
	public float balanceTween;
	public float gainedBalanceTween;
	public UILabel x2;
	
	// Use this for initialization
	void Start () {
	}
	
	public void UpdateText()
	{
		// Float division means a move count at or below the stage limit gives a ratio of at most
		// 1: 12 of 15 gives 0.8 and passes, while 18 of 15 gives 1.2 and fails.
		float moves = (GameStageController.Instance.currentStageMoves / (float)GameStageController.Instance.stageMoves);
		float times = (Mathf.FloorToInt(GameStageController.Instance.currentStageTimes) / GameStageController.Instance.stageTime);
		bool movepass = false;
		bool timepass = false;
		
		if(moves <= 1)
			movepass = true;
		if(times <= 1)
			timepass = true;
		
		// The leading colour tag switches to ff0000 for a failed count, and the tag after the
		// number sets the rest of the text back.
		CurrentMovesText.text = ((movepass) ? "[393939]" : "[ff0000]") + GameStageController.Instance.currentStageMoves.ToString() + "[393939] / " + GameStageController.Instance.stageMoves.ToString();
		CurrentTimeText.text = ((timepass) ? "[393939]" : "[ff0000]") + Mathf.FloorToInt(GameStageController.Instance.currentStageTimes).ToString() + " s[393939] / " + GameStageController.Instance.stageTime.ToString() + " s";
		// Stages come in groups of 40 and are counted from zero: stageNumber 45 gives group 2 as a
		// Roman numeral and stage 6 within it.
		StageLabel.text = Roman.ToRoman((Mathf.FloorToInt((GameStageController.Instance.stageNumber / 40) + 1))) + " - " + ((GameStageController.Instance.stageNumber % 40) + 1);
		Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
		// These lines snapshot the shown balance and the gain; TweenBalance later counts from them
		// toward whatever balance is stored at that time.
		balanceTween = (float)GameData.Instance.data.Balance;
		gainedBalanceTween = (float)GameStageController.Instance.GainedBalance;
		GainedBalance.text = "[999999]( +   [ffb638]" + GameStageController.Instance.GainedBalance.ToString("#,##0") + " [999999])";
	}
	
	public void Reset()
	{	
		Board.ResetToBeginning();
		StarOutlinePosLeft.ResetToBeginning();
		StarOutlinePosMiddle.ResetToBeginning();
		StarOutlinePosRight.ResetToBeginning();
		StarOutlineAlphaLeft.ResetToBeginning();
		StarShineAlphaLeft.ResetToBeginning();
		StarOutlineAlphaMiddle.ResetToBeginning();
		StarShineAlphaMiddle.ResetToBeginning();
		StarOutlineAlphaRight.ResetToBeginning();
		StarShineAlphaRight.ResetToBeginning();
		// Glow is hidden by setting the sprite alpha directly rather than by rewinding its tween.
		Glow.GetComponent<UISprite>().alpha = 0;
		StarLeft.ResetToBeginning();
		StarMiddle.ResetToBeginning();
		StarRight.ResetToBeginning();
		StarShineScaleLeft.ResetToBeginning();
		StarShineScaleMiddle.ResetToBeginning();
		StarShineScaleRight.ResetToBeginning();
		StarTimePos.ResetToBeginning();
		StarMovesPos.ResetToBeginning();
		x2.alpha = 0;


		GameObjectHelper.Instance.ShowGradient(false);
	}
	
	void boardsound()
	{
		if (!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ScoreBoardSound);
	}

	void sale()
	{
		GameObjectHelper.Instance.ShowSaleIcon(true);
	}

	/// <summary>
	/// Mute is checked once at the start; if sound is on, eight coin sounds play 0.1 seconds apart.
	/// </summary>
	IEnumerator coinsound()
	{
		if (!GameObjectHelper.Instance.sound.mute)
			for(int i = 0; i < 8; i++)
			{
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CoinSound);
				yield return new WaitForSeconds(0.1f);
			}
	}

	/// <summary>
	/// The star chimes land 1.35, 1.55 and 1.75 seconds after the start, in step with the star
	/// tweens. The second needs a point of 6 or more and the third needs exactly 7, and mute is
	/// checked before each one.
	/// </summary>
	IEnumerator sound(int point)
	{
		yield return new WaitForSeconds(1.35f);
		if (!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound1);
		
		yield return new WaitForSeconds(0.2f);
		if (!GameObjectHelper.Instance.sound.mute && point >= 6)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound2);
		
		yield return new WaitForSeconds(0.2f);
		if (!GameObjectHelper.Instance.sound.mute && point == 7)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound3);
	}


	/// <summary>
	/// A toggle of true shows the board and false hides it. The point picks which stars light up: 7
	/// lights all three, 6 lights the left and right, and anything lower lights only the left.
	/// </summary>
	public void Animate(int point, bool toggle = true)
	{
		GameObjectHelper.Instance.ShowGradient(toggle);
		
		if(toggle)
		{
			// On the title screen the sounds and the sale icon are skipped, but the tweens and the
			// balance count still run.
			if(GameObjectHelper.Instance.gameState != GameState.TITLE)
			{
				// The sale icon is rewound now and shown after one second, but only while the
				// newbie sale flag is 1 and its deadline is still ahead of the local clock.
				if(GameData.Instance.isNewbieSale == 1 && GameData.Instance.newbieSaleLimit > System.DateTime.Now )
				{
					GameObjectHelper.Instance.SaleIcon.ResetToBeginning();
					Invoke("sale", 1);
				}
				
				Invoke("boardsound", .6f);
				StartCoroutine("sound", point);
			}

			x2.alpha = 0;

			StartCoroutine("small");

			// Each tween runs enabled, PlayForward, ResetToBeginning, PlayForward. The first call
			// sets the forward direction so the reset rewinds to the start, and the second plays
			// from there even if the tween had finished or was running in reverse.
			Board.enabled = true;
			Board.PlayForward();
			Board.ResetToBeginning();
			Board.PlayForward();
			Glow.enabled = true;
			Glow.PlayForward();
			Glow.ResetToBeginning();
			Glow.PlayForward();
			StarOutlineAlphaLeft.enabled = true;
			StarOutlineAlphaLeft.PlayForward();
			StarOutlineAlphaLeft.ResetToBeginning();
			StarOutlineAlphaLeft.PlayForward();
			StarShineAlphaLeft.enabled = true;
			StarShineAlphaLeft.PlayForward();
			StarShineAlphaLeft.ResetToBeginning();
			StarShineAlphaLeft.PlayForward();	
			StarOutlineAlphaMiddle.enabled = true;
			StarOutlineAlphaMiddle.PlayForward();
			StarOutlineAlphaMiddle.ResetToBeginning();
			StarOutlineAlphaMiddle.PlayForward();
			// The middle star's shine plays only for a point of 7 and the right star's for 6 or
			// more; stars that don't light are left untouched.
			if(point == 7)
			{
				StarShineAlphaMiddle.enabled = true;
				StarShineAlphaMiddle.PlayForward();
				StarShineAlphaMiddle.ResetToBeginning();
				StarShineAlphaMiddle.PlayForward();
			}
			StarOutlineAlphaRight.enabled = true;
			StarOutlineAlphaRight.PlayForward();
			StarOutlineAlphaRight.ResetToBeginning();
			StarOutlineAlphaRight.PlayForward();
			if(point >= 6)
			{
				StarShineAlphaRight.enabled = true;
				StarShineAlphaRight.PlayForward();
				StarShineAlphaRight.ResetToBeginning();
				StarShineAlphaRight.PlayForward();
			}				
			StarOutlinePosLeft.enabled = true;
			StarOutlinePosLeft.PlayForward();
			StarOutlinePosLeft.ResetToBeginning();
			StarOutlinePosLeft.PlayForward();
			StarOutlinePosMiddle.enabled = true;
			StarOutlinePosMiddle.PlayForward();
			StarOutlinePosMiddle.ResetToBeginning();
			StarOutlinePosMiddle.PlayForward();
			StarOutlinePosRight.enabled = true;
			StarOutlinePosRight.PlayForward();
			StarOutlinePosRight.ResetToBeginning();
			StarOutlinePosRight.PlayForward();
			
			StarLeft.enabled = true; 
			StarLeft.PlayForward();
			StarLeft.ResetToBeginning();
			StarLeft.PlayForward();
			if(point == 7)
			{
				StarMiddle.enabled = true; 
				StarMiddle.PlayForward();
				StarMiddle.ResetToBeginning();
				StarMiddle.PlayForward();
				StarShineScaleMiddle.enabled = true;
				StarShineScaleMiddle.PlayForward();
				StarShineScaleMiddle.ResetToBeginning();
				StarShineScaleMiddle.PlayForward();
			}
			if(point >= 6)
			{
				StarRight.enabled = true; 
				StarRight.PlayForward();
				StarRight.ResetToBeginning();
				StarRight.PlayForward();
				StarShineScaleRight.enabled = true;
				StarShineScaleRight.PlayForward();
				StarShineScaleRight.ResetToBeginning();
				StarShineScaleRight.PlayForward();
			}
			StarShineScaleLeft.enabled = true;
			StarShineScaleLeft.PlayForward();
			StarShineScaleLeft.ResetToBeginning();
			StarShineScaleLeft.PlayForward();

			StartCoroutine("TweenBalance");
			

		}
		else{
			// Hiding reverses every star tween whatever the point was, using the same pattern.
			// PlayReverse sets the direction, so the reset jumps to the end and the second call
			// plays back to the start. Glow and the small time and moves stars are not reversed
			// here.
			Board.enabled = true;
			Board.PlayReverse();
			Board.ResetToBeginning();
			Board.PlayReverse();
			StarOutlineAlphaLeft.enabled = true;
			StarOutlineAlphaLeft.PlayReverse();
			StarOutlineAlphaLeft.ResetToBeginning();
			StarOutlineAlphaLeft.PlayReverse();
			StarShineAlphaLeft.enabled = true;
			StarShineAlphaLeft.PlayReverse();
			StarShineAlphaLeft.ResetToBeginning();
			StarShineAlphaLeft.PlayReverse();
			StarOutlineAlphaMiddle.enabled = true;
			StarOutlineAlphaMiddle.PlayReverse();
			StarOutlineAlphaMiddle.ResetToBeginning();
			StarOutlineAlphaMiddle.PlayReverse();
			StarShineAlphaMiddle.enabled = true;
			StarShineAlphaMiddle.PlayReverse();
			StarShineAlphaMiddle.ResetToBeginning();
			StarShineAlphaMiddle.PlayReverse();
			StarOutlineAlphaRight.enabled = true;
			StarOutlineAlphaRight.PlayReverse();
			StarOutlineAlphaRight.ResetToBeginning();
			StarOutlineAlphaRight.PlayReverse();
			StarShineAlphaRight.enabled = true;
			StarShineAlphaRight.PlayReverse();
			StarShineAlphaRight.ResetToBeginning();
			StarShineAlphaRight.PlayReverse();
			StarOutlinePosLeft.enabled = true;
			StarOutlinePosLeft.PlayReverse();
			StarOutlinePosLeft.ResetToBeginning();
			StarOutlinePosLeft.PlayReverse();
			StarOutlinePosMiddle.enabled = true;
			StarOutlinePosMiddle.PlayReverse();
			StarOutlinePosMiddle.ResetToBeginning();
			StarOutlinePosMiddle.PlayReverse();
			StarOutlinePosRight.enabled = true;
			StarOutlinePosRight.PlayReverse();
			StarOutlinePosRight.ResetToBeginning();
			StarOutlinePosRight.PlayReverse();
			StarLeft.enabled = true; 
			StarLeft.PlayReverse();
			StarLeft.ResetToBeginning();
			StarLeft.PlayReverse();
			StarMiddle.enabled = true; 
			StarMiddle.PlayReverse();
			StarMiddle.ResetToBeginning();
			StarMiddle.PlayReverse();
			StarRight.enabled = true; 
			StarRight.PlayReverse();
			StarRight.ResetToBeginning();
			StarRight.PlayReverse();
			StarShineScaleLeft.enabled = true;
			StarShineScaleLeft.PlayReverse();
			StarShineScaleLeft.ResetToBeginning();
			StarShineScaleLeft.PlayReverse();
			StarShineScaleMiddle.enabled = true;
			StarShineScaleMiddle.PlayReverse();
			StarShineScaleMiddle.ResetToBeginning();
			StarShineScaleMiddle.PlayReverse();
			StarShineScaleRight.enabled = true;
			StarShineScaleRight.PlayReverse();
			StarShineScaleRight.ResetToBeginning();
			StarShineScaleRight.PlayReverse();
		}
	}

	/// <summary>
	/// The time star shows 1.35 seconds in if the time check passes. The moves star waits whatever
	/// is left of 1.7 seconds, so it shows at 1.7 seconds either way; after the time star that is
	/// 0.35 seconds more.
	/// </summary>
	IEnumerator small()
	{	
		float wait = 1.7f;
		float moves = (GameStageController.Instance.currentStageMoves / (float)GameStageController.Instance.stageMoves);
		float times = (Mathf.FloorToInt(GameStageController.Instance.currentStageTimes) / GameStageController.Instance.stageTime);
	
		if(times <= 1)
		{
			wait -= 1.35f;
			yield return new WaitForSeconds(1.35f);
			// These alpha tweens are only reset and played forward, without the leading
			// PlayForward used elsewhere.
			StarTimeAlpha.enabled = true;
			StarTimeAlpha.ResetToBeginning();
			StarTimeAlpha.PlayForward();
			StarTimePos.enabled = true;
			StarTimePos.PlayForward();
			StarTimePos.ResetToBeginning();
			StarTimePos.PlayForward();
		}
		if(moves <= 1)
		{
			yield return new WaitForSeconds(wait);
			StarMovesAlpha.enabled = true;
			StarMovesAlpha.ResetToBeginning();
			StarMovesAlpha.PlayForward();
			StarMovesPos.enabled = true;
			StarMovesPos.PlayForward();
			StarMovesPos.ResetToBeginning();
			StarMovesPos.PlayForward();
		}
	}
	
	public IEnumerator TweenBalance()
	{

		// Both branches wait 2.7 seconds in total. With the doubler on, x2 appears and the gained
		// value doubles at the 2-second mark, so 150 becomes 300.
		if(GameData.Instance.data.pointDoubler == 1)
		{
			yield return new WaitForSeconds(2f);
			x2.alpha = 1;
			gainedBalanceTween *= 2;
			GainedBalance.text = "[ffb638]" + gainedBalanceTween.ToString("#,##0") + " [999999])";
			yield return new WaitForSeconds(.7f);
		}
		else
			yield return new WaitForSeconds(2.7f);

		if(gainedBalanceTween > 0)
			StartCoroutine("coinsound");

		// t advances by scaled frame time, so the count takes about one second and stalls while
		// timeScale is 0. Going from 1,000 to 1,200, the balance shows 1,100 halfway and the gain
		// label shows half the gain.
		float t = 0.0f;
		while(t < 1.0f)
		{
			float newA = Mathf.Lerp(balanceTween, (float)GameData.Instance.data.Balance, t);
			float newB = Mathf.Lerp(gainedBalanceTween, 0f, t);

			Balance.text = "[ffb628]" + newA.ToString("#,##0");
			GainedBalance.text = "[ffb638]" + newB.ToString("#,##0") + " [999999])";
			yield return null;
			t += Time.deltaTime / 1f;
		}
		
		// The loop exits before t reaches 1, so the exact final values are written here.
		Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
		GainedBalance.text = "[ffb638]0 [999999])";
	}
}
