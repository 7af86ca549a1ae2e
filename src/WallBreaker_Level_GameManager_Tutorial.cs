/*
 * Plays up to two one-time tutorial steps, recorded through WallBreaker_TutorialManager, before
 * doing the base watcher's work. The first step lasts at least a minimum time and until the slider
 * has moved, in total, a set share of the smaller screen side; the second shows the goal text for
 * a few seconds. Only after them is the first ball spawned, so play starts once the prompts are
 * gone.
 */
using System.Collections;
using UnityEngine;

public class WallBreaker_Level_GameManager_Tutorial : WallBreaker_Level_GameManager
{
	/// <summary>
	/// Sum of absolute slider deltas; it is never reset, so movement counted before a coroutine
	/// restart still counts.
	/// </summary>
	protected float slideGlissiere = 0f;
	public float waitingTimeBeforeTutorial = 4f;
	public float waitingTimeMinBeforeHideDigit = 5f;
	public float waitingTimeBeforeHideGoalText = 4f;
	public float slideGlissiereForNextTutorialPart_RelativeToSmallestScreenDimension = 0.5f;

	protected override IEnumerator CheckForBallOutOfScreen_Coroutine()
	{
		if(!WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GLISSIERE))
		{
			yield return new WaitForSeconds(waitingTimeBeforeTutorial);

			if(WallBreaker_Level_GuiManager.manager != null)
			{
				WallBreaker_Level_GuiManager.manager.ShowTutorialPart1();
			}

			float minimalTimeToWaitUntil = Time.time + waitingTimeMinBeforeHideDigit;
			
			// Example: on a 1920 x 1080 screen with 0.5, the threshold is 1080 * 0.5 = 540.
			float slideGlissiereForNextTutorialPart = Mathf.Min(Screen.height, Screen.width) * slideGlissiereForNextTutorialPart_RelativeToSmallestScreenDimension;
			
			// The loop keeps going while either the minimum time or the slide distance is not yet
			// reached, so both must be met.
			while((Time.time < minimalTimeToWaitUntil || slideGlissiere < slideGlissiereForNextTutorialPart))
			{
				// Deltas are refreshed here every frame before deltaSliderValue is read; yield
				// null resumes on the next frame.
				bricksManager.sliderInput.UpdateDeltaInputs();
				slideGlissiere += Mathf.Abs(bricksManager.sliderInput.deltaSliderValue);

				yield return null;
			}

			if(WallBreaker_Level_GuiManager.manager != null)
			{
				WallBreaker_Level_GuiManager.manager.HideTutorialPart1();
			}
			// Recorded as passed so later runs and coroutine restarts skip this step.
			WallBreaker_TutorialManager.TutorialPassed(WallBreaker_TutorialManager.TutorialID.GLISSIERE);
		}

		if(!WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GAME_GOAL))
		{
			if(WallBreaker_Level_GuiManager.manager != null)
			{
				WallBreaker_Level_GuiManager.manager.ShowTutorialPart2();
			}

			yield return new WaitForSeconds(waitingTimeBeforeHideGoalText);

			if(WallBreaker_Level_GuiManager.manager != null)
			{
				WallBreaker_Level_GuiManager.manager.HideTutorialPart2();
			}

			WallBreaker_TutorialManager.TutorialPassed(WallBreaker_TutorialManager.TutorialID.GAME_GOAL);
		}
		else
		{
			// When the goal step was passed before, a 1 s wait takes the place of its display
			// time.
			yield return new WaitForSeconds(1f);
		}

		///////////////////////////////////////////////////
		///	WARNING : Repeat of the Base method !!!
		///////////////////////////////////////////////////

		bool continueCheck = true;
		// A life is spent for the first ball only here, after both tutorial steps are done.
		if(balls.Count <= 0)
		{
			if(WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives())
			{
				WallBreaker_LevelsManager.manager.ConsumeLife();
				SpawnInitialBall();
			}
			else
			{
				continueCheck = false;
				
				GameIsOver();
			}
		}

		yield return new WaitForSeconds(1f);

		while(spawnInitialBallCalled)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(1f);
				
		while(continueCheck)
		{
			if(balls.Count <= 0)
			{
				if(WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives())
				{
					AllBallsLost();
				}
				else
				{
					continueCheck = false;
					
					GameIsOver();
				}
			}

			for(int iBall = balls.Count - 1; 0 <= iBall; iBall--)
			{
				Ball_Base ball = balls[iBall];

				if(Vector3.Distance(ball._transform.position, _transform.position) > maxDistanceBeforeGameOver)
				{
					DestroyBall(ball);
				}
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
