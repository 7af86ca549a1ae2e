// Stand-in for NGUI's UITweener: runs while enabled, from factor 0 to 1 over duration, then disables itself
// and sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	/// <summary>When true the tween runs on unscaled time, so it also runs while Time.timeScale is 0.</summary>
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mElapsed = 0f;
	float mFactor = 0f;

	/// <summary>Progress of the tween, 0 at the start and 1 at the end.</summary>
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	/// <summary>Restarts the tween from factor 0 and enables it.</summary>
	public void ResetAndPlay()
	{
		mElapsed = 0f;
		mFactor = 0f;
		enabled = true;
	}

	protected void Update()
	{
		mElapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mElapsed / duration) : 1f;
		OnUpdate(mFactor, mFactor >= 1f);
		if (mFactor >= 1f) Finish();
	}

	/// <summary>Disables the tween and sends the finished message.</summary>
	protected void Finish()
	{
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Applies the tween at the given factor (0..1).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
