/*
 * Shows one level's entry on the level selection screen and reports clicks on it. Setup must be
 * called first: it stores the level index and sets the number label, the state icons, up to three
 * bloom-element slots and the best score from the passed values. A later click sends the stored
 * index to the main menu GUI manager, if one exists.
 */
using UnityEngine;

public class WallBreaker_MainMenu_LevelButton : PoolableObject {

	public UILabel levelNumberLabel;
	public UILabel levelBestScoreLabel;

	public UISprite lockedIcon;
	public UISprite playedIcon;
	public UISprite newIcon;
	public UISprite lastLevelPlayedIcon;

	public GameObject bloomAbleElementIcon_Support_0;
	public GameObject bloomAbleElementIcon_Support_1;
	public GameObject bloomAbleElementIcon_Support_2;

	public GameObject bloomAbleElementIcon_Done_0;
	public GameObject bloomAbleElementIcon_Done_1;
	public GameObject bloomAbleElementIcon_Done_2;

	public int levelNumber = 0;

	/// <summary>
	/// The level index is zero-based, so the label shows one more than it: index 0 shows "1".
	/// </summary>
	public void Setup (int _levelNumber, string levelName, bool alreadyPlayed = false, bool locked = true, int bestScore = 0, bool alreadyDone = false, int maxBloomAbleElements = 0, int numberOfFullBloomElements = 0, bool isLastLevelPlayed = false) {

		levelNumber = _levelNumber;
		levelNumberLabel.text = (levelNumber + 1).ToString();

		// Exactly one of the three state icons ends up active: played for locked and played,
		// locked for locked and unplayed, new whenever locked is false, whatever alreadyPlayed
		// says.
		if(locked)
		{
			if(alreadyPlayed)
			{
				lockedIcon.cachedGameObject.SetActive(false);
				playedIcon.cachedGameObject.SetActive(true);
				newIcon.cachedGameObject.SetActive(false);
			}
			else
			{
				lockedIcon.cachedGameObject.SetActive(true);
				playedIcon.cachedGameObject.SetActive(false);
				newIcon.cachedGameObject.SetActive(false);
			}
		}
		else
		{
			lockedIcon.cachedGameObject.SetActive(false);
			playedIcon.cachedGameObject.SetActive(false);
			newIcon.cachedGameObject.SetActive(true);
		}

		// Slot k is shown when maxBloomAbleElements is greater than k, so a value of 2 shows slots
		// 0 and 1 and 0 hides all three; unassigned slot objects are skipped.
		if(bloomAbleElementIcon_Support_0 != null)
			bloomAbleElementIcon_Support_0.SetActive(0 < maxBloomAbleElements);
		if(bloomAbleElementIcon_Support_1 != null)
			bloomAbleElementIcon_Support_1.SetActive(1 < maxBloomAbleElements);
		if(bloomAbleElementIcon_Support_2 != null)
			bloomAbleElementIcon_Support_2.SetActive(2 < maxBloomAbleElements);

		// A done mark k needs both counts above k: with max 2 and full 3, only marks 0 and 1 turn
		// on.
		if(bloomAbleElementIcon_Done_0 != null)
			bloomAbleElementIcon_Done_0.SetActive(0 < numberOfFullBloomElements && 0 < maxBloomAbleElements);
		if(bloomAbleElementIcon_Done_1 != null)
			bloomAbleElementIcon_Done_1.SetActive(1 < numberOfFullBloomElements && 1 < maxBloomAbleElements);
		if(bloomAbleElementIcon_Done_2 != null)
			bloomAbleElementIcon_Done_2.SetActive(2 < numberOfFullBloomElements && 2 < maxBloomAbleElements);

		// A best score of zero or below hides the score label instead of showing "0".
		if(bestScore > 0)
		{
			levelBestScoreLabel.cachedGameObject.SetActive(true);
			levelBestScoreLabel.text = bestScore.ToString();
		}
		else
		{
			levelBestScoreLabel.cachedGameObject.SetActive(false);
		}

		if(lastLevelPlayedIcon != null)
			lastLevelPlayedIcon.cachedGameObject.SetActive(isLastLevelPlayed);
	}

	void OnClick()
	{
		LevelButtonPressed();
	}

	/// <summary>
	/// Does nothing when no GUI manager instance is available.
	/// </summary>
	void LevelButtonPressed()
	{
		if(WallBreaker_MainMenu_GuiManager.manager != null)
		{
			WallBreaker_MainMenu_GuiManager.manager.LevelSelectionScreen_LevelButtonPressed(levelNumber);
		}
	}
}
