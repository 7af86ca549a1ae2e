/*
 * Holds per-level settings edited in the Unity Inspector: brick path setups with a speed
 * multiplier kept between -100 and 100, element presence flags and a starting ball speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WallBreaker_Level_Data : MonoBehaviour_CustomBase
{
	[Serializable]
	public class BrickPath_Configuration
	{
		public string name;

		[Range(-100f, 100f)]
		public float inputSpeedMultiplier = 1f;
		public float personnalOffset;

		public List<GameObject> configWithPrefabs;
	}

    public List<BrickPath_Configuration> brickPathConfigurations;

	public bool[] levelElementsPresence;

	public float ballInitialSpeed = 1.5f;
}
