/*
 * Keeps a passed or not-passed flag for each tutorial in PlayerPrefs under the key "Tutorial."
 * plus the enum name, stored as 1 or 0. Resetting writes 0 for every enum value.
 */
using UnityEngine;

public class WallBreaker_TutorialManager : MonoBehaviour {

	public enum TutorialID {
		GLISSIERE,
		GAME_GOAL
	}



	[ContextMenu("Reset Tutorial")]
	static public void ResetTutorial () {

		// Walks the enum names and parses each back, so every TutorialID, including ones added
		// later, is reset to not passed.
		string[] tutorialslist = System.Enum.GetNames (typeof(TutorialID));

		for(int i = 0;i < tutorialslist.Length; ++i)
		{
			SetTutorial((TutorialID)System.Enum.Parse(typeof(TutorialID), tutorialslist[i]));
		}
	}

	[ContextMenu("Reset Tutorial")]
	static public void LogTutorial () {
		
		string[] tutorialslist = System.Enum.GetNames (typeof(TutorialID));
		
		for(int i = 0;i < tutorialslist.Length; ++i)
		{
			TutorialID t = (TutorialID)System.Enum.Parse(typeof(TutorialID), tutorialslist[i]);
			Debug.Log(t.ToString() + " : " + HasTutorialBeenPassed(t));
		}
	}
	
	static public bool HasTutorialBeenPassed (TutorialID tutoId) {
		// A missing key reads as 0, so a tutorial never stored counts as not passed; any positive
		// value counts as passed.
		return (PlayerPrefs.GetInt("Tutorial." + tutoId.ToString(),0) > 0);
	}

	static public void TutorialPassed (TutorialID tutoId) {
		SetTutorial(tutoId, true);
	}

	static public void SetTutorial (TutorialID tutoId, bool passed = false) {
		PlayerPrefs.SetInt("Tutorial." + tutoId.ToString(),passed? 1 : 0);
	}

}
