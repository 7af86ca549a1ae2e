using UnityEngine;
using System;

/// <summary>
/// Charges earned one per secondsPerCharge of real time since StartCharging. The start time is kept
/// in PlayerPrefs, so charges keep coming while the game is closed.
/// </summary>
public class RealTimeReloadableCurrency : MonoBehaviour_CustomBase {

	/// <summary>PlayerPrefs key of the start time (UTC ticks, as a string).</summary>
	public string playerPrefsKey = "REAL_TIME_RELOADABLE_CURRENCY_START";
	public float secondsPerCharge = 600f;

	/// <summary>Starts the clock afresh: no charge until secondsPerCharge have passed.</summary>
	public void StartCharging() {
		SetStartTime(DateTime.UtcNow);
	}

	public bool HasSomeCharges() {
		return GetChargesCount() > 0;
	}

	/// <summary>Returns the whole charges earned; the time towards the next one keeps running.</summary>
	public int ConsumeAllCharges() {
		int charges = GetChargesCount();
		if (charges > 0) {
			SetStartTime(GetStartTime().AddSeconds(charges * (double)secondsPerCharge));
		}
		return charges;
	}

	/// <summary>Whole charges since the start time; none before the first StartCharging.</summary>
	protected int GetChargesCount() {
		if (!PlayerPrefs.HasKey(playerPrefsKey)) {
			return 0;
		}
		double elapsedSeconds = (DateTime.UtcNow - GetStartTime()).TotalSeconds;
		return Math.Max(0, (int)Math.Floor(elapsedSeconds / secondsPerCharge));
	}

	protected DateTime GetStartTime() {
		return new DateTime(long.Parse(PlayerPrefs.GetString(playerPrefsKey)), DateTimeKind.Utc);
	}

	protected void SetStartTime(DateTime startTime) {
		PlayerPrefs.SetString(playerPrefsKey, startTime.Ticks.ToString());
		PlayerPrefs.Save();
	}
}
