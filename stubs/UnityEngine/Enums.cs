// Stand-in for the Unity engine's enums and constant holders, with Unity's numeric values.
using System;

namespace UnityEngine
{
	public enum DeviceOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6
	}

	public enum ScreenOrientation
	{
		Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5
	}

	/// <summary>
	/// Only two of Unity's key codes are defined here; Unity's KeyCode has many more members.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
		Menu = 319,
	}

	public enum NetworkReachability
	{
		NotReachable = 0, ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		English = 10,
	}

	public enum Space
	{
		Self = 1
	}

	[Flags]
	public enum HideFlags
	{
		HideAndDontSave = 13
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0, DontRequireReceiver = 1
	}
}
