// Stand-in for NGUI's TweenAlpha: tweens the alpha of the UIWidget on its GameObject linearly from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	float mValue = 1f;

	/// <summary>The current alpha: the widget's on this GameObject, or the tween's own when there is none.</summary>
	public float value
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget != null ? mWidget.alpha : mValue;
		}
		set
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			mValue = value;
			if (mWidget != null) mWidget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = isFinished ? to : Mathf.Lerp(from, to, factor);
	}

	/// <summary>Tweens the alpha of the widget on go from its current alpha to alpha over duration seconds (at once when 0).</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null) comp = go.AddComponent<TweenAlpha>();
		comp.duration = duration;
		comp.from = comp.value;
		comp.to = alpha;
		comp.ResetAndPlay();
		if (duration <= 0f)
		{
			comp.OnUpdate(1f, true);
			comp.tweenFactor = 1f;
			comp.Finish();
		}
		return comp;
	}
}
