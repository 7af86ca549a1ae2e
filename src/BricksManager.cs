using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The wall: the bricks' paths and the level elements of a level. The finger's slide (SliderInput)
/// sets a target position; the wall's position eases toward it (inertia) and every path places its
/// bricks at that position. The wall's signed speed feeds the elements that read it and a sound.
/// </summary>
public class BricksManager : MonoBehaviour_CustomBase
{
	public List<BricksManager_BricksPath> bricksPaths = new List<BricksManager_BricksPath>();
	public List<LevelElement> levelElements = new List<LevelElement>();

	public SliderInput sliderInput;
	public SoundWithVolumeAndPitchFromFloat soundWithVolumeAndPitchFromFloat = null;

	/// <summary>Optional per-level settings applied by Init.</summary>
	public WallBreaker_Level_Data levelData = null;

	/// <summary>Angle, in degrees from the path, at which a ball leaves a brick's side.</summary>
	public float brickSideTrajectoryAngleFromPath = 45f;

	#region Movement
	/// <summary>Path units the wall moves when the finger slides along its circle by the smaller screen side.</summary>
	public float positionPerScreenSide = 10f;

	/// <summary>How fast the wall's position eases toward its target (lerp factor per second).</summary>
	public float inertiaLerp = 8f;

	[HideInInspector]
	public float positionValueCurrent = 0f;
	[HideInInspector]
	public float positionValueTarget = 0f;

	/// <summary>Signed change of positionValueCurrent per second.</summary>
	[HideInInspector]
	public float inertialSpeed = 0f;
	#endregion Movement

	#region Events
	public event Action<Brick_Base, Ball_Base> onBrickSuccessfullyCollideWithBall;
	#endregion Events

	protected bool isUpdateRegistered = false;

	#region Init

	public void Init()
	{
		ApplyLevelData();

		for(int i = 0; i < bricksPaths.Count; i++)
		{
			BricksManager_BricksPath bricksPath = bricksPaths[i];
			bricksPath.Init(this);
			for(int iBrick = 0; iBrick < bricksPath.bricksCount; iBrick++)
			{
				bricksPath.GetBrick(iBrick).onBrickSuccessfullyCollideWithBall += OnBrickSuccessfullyCollideWithBall;
			}
		}

		for(int i = 0; i < levelElements.Count; i++)
		{
			levelElements[i].Init(this);
		}

		for(int i = 0; i < bricksPaths.Count; i++)
		{
			bricksPaths[i].PlaceBricks(true);
		}

		RegisterUpdate();
	}

	/// <summary>
	/// Path i takes configuration i's speed, offset and bricks (when it lists prefabs); level element
	/// i is deactivated and left out when not present; the ball's initial speed goes to the level.
	/// </summary>
	protected void ApplyLevelData()
	{
		if(levelData == null)
		{
			return;
		}

		if(levelData.brickPathConfigurations != null)
		{
			for(int i = 0; i < levelData.brickPathConfigurations.Count && i < bricksPaths.Count; i++)
			{
				WallBreaker_Level_Data.BrickPath_Configuration configuration = levelData.brickPathConfigurations[i];
				bricksPaths[i].inputSpeedMultiplier = configuration.inputSpeedMultiplier;
				bricksPaths[i].personnalOffset = configuration.personnalOffset;
				if(configuration.configWithPrefabs != null && configuration.configWithPrefabs.Count > 0)
				{
					bricksPaths[i].SetBricksFromPrefabs(configuration.configWithPrefabs);
				}
			}
		}

		if(levelData.levelElementsPresence != null)
		{
			List<LevelElement> presentElements = new List<LevelElement>(levelElements.Count);
			for(int i = 0; i < levelElements.Count; i++)
			{
				if(i < levelData.levelElementsPresence.Length && !levelData.levelElementsPresence[i])
				{
					levelElements[i].gameObject.SetActive(false);
				}
				else
				{
					presentElements.Add(levelElements[i]);
				}
			}
			levelElements = presentElements;
		}

		if(WallBreaker_Level_GameManager.manager != null)
		{
			WallBreaker_Level_GameManager.manager.ballInitialSpeed = levelData.ballInitialSpeed;
		}
	}

	protected void OnBrickSuccessfullyCollideWithBall(Brick_Base brick, Ball_Base ball)
	{
		if(onBrickSuccessfullyCollideWithBall != null)
		{
			onBrickSuccessfullyCollideWithBall(brick, ball);
		}
	}
	#endregion Init

	#region Update

	public void RegisterUpdate()
	{
		if(!isUpdateRegistered)
		{
			isUpdateRegistered = true;
			GameManager.manager.OnUpdate += ManualUpdate;
		}
	}

	/// <summary>Stops following the finger; the wall stops where it is.</summary>
	public void UnregisterUpdate()
	{
		if(isUpdateRegistered)
		{
			isUpdateRegistered = false;
			GameManager.manager.OnUpdate -= ManualUpdate;
		}
		positionValueTarget = positionValueCurrent;
		inertialSpeed = 0f;
		if(soundWithVolumeAndPitchFromFloat != null)
		{
			soundWithVolumeAndPitchFromFloat.SetValue(0f);
		}
	}

	protected void ManualUpdate()
	{
		// While time is stopped (pause), the finger presses buttons and does not turn the wall.
		if(sliderInput != null && Time.deltaTime > 0f)
		{
			sliderInput.UpdateDeltaInputs();
			positionValueTarget += sliderInput.deltaSliderValue / Mathf.Min(Screen.width, Screen.height) * positionPerScreenSide;
		}

		float previousPosition = positionValueCurrent;
		positionValueCurrent = Mathf.Lerp(positionValueCurrent, positionValueTarget, inertiaLerp * Time.deltaTime);
		inertialSpeed = Time.deltaTime > 0f ? (positionValueCurrent - previousPosition) / Time.deltaTime : 0f;

		for(int i = 0; i < bricksPaths.Count; i++)
		{
			bricksPaths[i].PlaceBricks(false);
		}

		if(soundWithVolumeAndPitchFromFloat != null)
		{
			soundWithVolumeAndPitchFromFloat.SetValue(Mathf.Abs(inertialSpeed));
		}
	}
	#endregion Update

	#region Spores

	/// <summary>
	/// Gives sporeLayerIncreaseValue spores to every spore collector, brick or level element, within
	/// sporeSpreadRadius of origin, and shows sporeSpreadPrefab there when set. Balls and sporadic
	/// bricks spread through it.
	/// </summary>
	public void SpreadSpores(Vector3 origin, float sporeSpreadRadius, int sporeLayerIncreaseValue, GameObject sporeSpreadPrefab)
	{
		// Squared distances are compared to avoid a square root per brick.
		float sqrRadius = sporeSpreadRadius * sporeSpreadRadius;
		for(int i = 0; i < bricksPaths.Count; i++)
		{
			BricksManager_BricksPath path = bricksPaths[i];
			for(int j = 0; j < path.bricksCount; j++)
			{
				Brick_Base brick = path.GetBrick(j);
				if(brick is ISporeCollector && (brick._transform.position - origin).sqrMagnitude <= sqrRadius)
				{
					(brick as ISporeCollector).TakeSpores(sporeLayerIncreaseValue);
				}
			}
		}

		for(int i = 0; i < levelElements.Count; i++)
		{
			LevelElement levelElement = levelElements[i];
			if(levelElement is ISporeCollector && (levelElement._transform.position - origin).sqrMagnitude <= sqrRadius)
			{
				(levelElement as ISporeCollector).TakeSpores(sporeLayerIncreaseValue);
			}
		}

		if(sporeSpreadPrefab != null)
		{
			GameObject go = Instantiate(sporeSpreadPrefab, origin, Quaternion.identity) as GameObject;
			AutoDestructibleParticleCustomSystem autoDestructible = go.GetComponent<AutoDestructibleParticleCustomSystem>();
			autoDestructible.Init(string.Empty);
			autoDestructible.SetParticleShapeScale(sporeSpreadRadius);
			autoDestructible.Activate();
		}
	}
	#endregion Spores
}
