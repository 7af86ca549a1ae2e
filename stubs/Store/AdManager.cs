// Stand-in for the ad service: answers unpaid, shows no ad; holds the two server fields the menu puts in its links.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager manager { get; private set; }

	public string applicationNameOnServer = "";
	public string applicationVersionOnServer = "";

	void Awake()
	{
		manager = this;
	}
}
