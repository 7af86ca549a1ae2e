// Stand-in for the ad service: answers unpaid, shows no ad; holds the two server fields the menu puts in its links.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager manager { get; private set; }

	public string applicationNameOnServer = "";
	public string applicationVersionOnServer = "";

	/// <summary>The first one is kept across scenes, as the levels manager is; a later copy removes itself.</summary>
	void Awake()
	{
		if (manager != null)
		{
			Destroy(this);
			return;
		}
		manager = this;
		DontDestroyOnLoad(gameObject);
	}
}
