using UnityEngine;

/// <summary>
/// A looping sound whose volume and pitch follow a value: minValue gives minVolume and minPitch,
/// maxValue gives maxVolume and maxPitch (clamped between). Silent while selfMute is set or while
/// the sounds are switched off in the options.
/// </summary>
public class SoundWithVolumeAndPitchFromFloat : MonoBehaviour_CustomBase
{
	/// <summary>When null, the AudioSource on this object.</summary>
	public AudioSource audioSource = null;

	public bool selfMute = false;

	#region Bounds
	public float minValue = 0f;
	public float maxValue = 10f;
	public float minVolume = 0f;
	public float maxVolume = 1f;
	public float minPitch = 1f;
	public float maxPitch = 1.5f;
	#endregion Bounds

	/// <summary>The value the sound follows.</summary>
	public float value = 0f;

	protected void Awake()
	{
		if(audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
		}
	}

	protected void Start()
	{
		audioSource.loop = true;
		ApplyValue();
		if(!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}

	public void SetValue(float newValue)
	{
		value = newValue;
		ApplyValue();
	}

	// Applied every frame too, so muting takes effect even when nobody sets the value any more.
	protected void Update()
	{
		ApplyValue();
	}

	protected void ApplyValue()
	{
		float t = Mathf.InverseLerp(minValue, maxValue, value);
		audioSource.pitch = Mathf.Lerp(minPitch, maxPitch, t);
		if(selfMute || !OptionsManager.manager.isSoundsOn)
		{
			audioSource.volume = 0f;
		}
		else
		{
			audioSource.volume = Mathf.Lerp(minVolume, maxVolume, t);
		}
	}
}
