/*
 * Runs one brick-breaking level through a game state whose setter mutes brick sounds outside play,
 * freezes time on pause, lowers music and raises a change event. Init prepares the bricks manager
 * and a green coverage grid, then starts a once-a-second watcher coroutine that spends a life to
 * spawn the first ball, destroys balls that drift too far and ends play when none remain. Each
 * ball hit on a brick schedules one check that counts disappearing bricks and elements and
 * finishes the level when all are gone. Green disks paint the grid, and its coverage percentage
 * feeds the score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallBreaker_Level_GameManager : Balls_GameManager
{
	/// <summary>
	/// PAUSE is the only state whose setter sets Time.timeScale to 0; every other state sets it
	/// back to 1.
	/// </summary>
	public enum GameState
	{
		WAITING_FOR_START_GAME		=	0,
		PLAYING						=	1,
		ALL_BALLS_LOST				=	2,
		PAUSE						=	3,	// -> Pause menu
		SUCCESS						=	4,
		FAIL						=	5,
		LOADING_SCENE				=	6,
	}
	
	/// <summary>Hold prefab of ball to spawn</summary>
	public GameObject ballPrefab;

	/// <summary>Hold position to spawn the first ball.</summary>
	public Transform ballSpawnPlaceholder;

	/// <summary>Hold initial speed of the ball</summary>
	[Range(0.0001f, 100f)]
	public float ballInitialSpeed = 3f;

	/// <summary>Hold initial angle of spawn of the first ball</summary>
	public float ballSpawnAngleInDegrees = -90f;
	/// <summary>
	/// Pool code of the particle played at the spawn point, delayBetweenParticleAndBallSpawn
	/// seconds before the initial ball appears.
	/// </summary>
	public string ballSpawnParticlePrefabCode = "BALL_BIRTH";
	public float delayBetweenParticleAndBallSpawn = 1f;
	
	/// <summary>Hold reference to the manager handling the brick on scene</summary>
	public BricksManager bricksManager;

	public int temporaryLives;
	private GameState _gameState;
	/// <summary>
	/// The setter does nothing when the value is unchanged, so the event, time scale and music only
	/// react to a real transition. Subscribers run before the sound, time and music effects are
	/// applied.
	/// </summary>
	public GameState gameState
	{
		get
		{
			return _gameState;
		}

		private set
		{
			if(value != _gameState)
			{
				_gameState = value;
                if (onGameStateChange != null)
                {
                    onGameStateChange(_gameState);
                }

				if(bricksManager != null && bricksManager.soundWithVolumeAndPitchFromFloat != null)
				{
					// Brick sounds are muted in every state except PLAYING, including PAUSE,
					// SUCCESS and FAIL.
					bricksManager.soundWithVolumeAndPitchFromFloat.selfMute = (gameState != GameState.PLAYING);
				}

				if(gameState == GameState.PAUSE)
				{
					// A time scale of 0 stops Time.deltaTime and scaled WaitForSeconds, so
					// coroutines and the level timer freeze too; OnDestroy resets it because the
					// setting outlives the scene.
					Time.timeScale = 0f;
				}
				else
				{
					Time.timeScale = 1f;
				}

				if(gameState == GameState.PLAYING)
				{
					if(MainMusicManager.manager != null)
					{
						MainMusicManager.manager.RestoreVolume();
					}
				}
				else
				{
					if(MainMusicManager.manager != null)
					{
						MainMusicManager.manager.DecreaseTemporarilyVolume();
					}
				}
			}
		}
	}

	public delegate void OnGameStateChange(GameState newGameState);
	public event OnGameStateChange onGameStateChange;

	public event System.Action onLevelDone;
	public event System.Action onGameOver;


	// To call to start game.
	public void StartGame()
	{
		// WARNING : Statement below is very dirty. It should REALLY be put in a better way.
		if(WallBreaker_LevelsManager.manager == null)
		{
			// Init runs only when no levels manager exists; otherwise this call does nothing.
			Init();
		}
	}


	#region Level state

	/// <summary>
	/// Hides the base accessor; the `as` cast returns null when the shared GameManager.manager is
	/// another type.
	/// </summary>
	public static new WallBreaker_Level_GameManager manager
	{
		get
		{
			return GameManager.manager as WallBreaker_Level_GameManager;
		}
	}

	/// <summary>
	/// Guards SpawnInitialBall so one spawn coroutine runs at a time; the watcher coroutine polls
	/// it to wait until the spawn has finished.
	/// </summary>
	protected bool spawnInitialBallCalled = false;

	/// <summary>
	/// Ball whose combo index the GUI shows; DestroyBall passes the link on to balls[0] when this
	/// ball goes.
	/// </summary>
	protected Ball_Base comboGuiBallLinked;

	/// <summary>
	/// The state is set to PLAYING last, so through the setter brick sounds unmute, time scale is 1
	/// and music is restored only after everything below is ready.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		bricksManager.Init();
		// From here each successful ball hit on a brick schedules CheckLevelDone.
		bricksManager.onBrickSuccessfullyCollideWithBall += OnBrickSuccessfullyCollideWithBall;

		Init_GreenZone();

		// The first check fills the objective counter display; with no object able to disappear, 0
		// <= 0 also ends the level straight away.
		CheckLevelDone();

		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetScoreDisplay(levelCurrentScore);
			// -1 is the value sent whenever no ball is linked, as in OnComboDataIndexChange.
			WallBreaker_Level_GuiManager.manager.SetComboDataIndexDisplay(-1);
		}

		// Started by name so StopCoroutine with the same string can stop it in AllBallsLost,
		// LevelDone and GameIsOver.
		StartCoroutine("CheckForBallOutOfScreen_Coroutine");
		
		gameState = GameState.PLAYING;
	}
	
	protected void SpawnInitialBall() 
	{
		if(!spawnInitialBallCalled)
		{
			spawnInitialBallCalled = true;
			StartCoroutine(SpawnInitialBall_Coroutine());
		}
	}

	/// <summary>
	/// Waits to end of frame, then refuses to spawn when balls already exist, clearing the guard so
	/// a later call can retry; otherwise it plays the birth particle, waits the delay and spawns
	/// one ball.
	/// </summary>
	protected IEnumerator SpawnInitialBall_Coroutine()
	{
		yield return new WaitForEndOfFrame();

		if(balls != null && 0 < balls.Count)
		{
			Debug.LogWarning("Trying to spawn initial ball even if there is already some.");
			spawnInitialBallCalled = false;
			yield break;
		}

		if(balls == null)
		{
			balls = new System.Collections.Generic.List<Ball_Base>(1);
		}
		else
		{
			balls.Clear();
		}

		// Rotating by the negated angle about Y turns the particle's local X axis onto (cos a, 0,
		// sin a), the same direction the ball gets below.
		GameObjectPoolManager.manager.CreateNewInstanceOf(ballSpawnParticlePrefabCode, ballSpawnPlaceholder.position, new Vector3(0f, -ballSpawnAngleInDegrees, 0f));
		yield return new WaitForSeconds(delayBetweenParticleAndBallSpawn);

		// With the default -90 degrees the direction is (cos -90°, 0, sin -90°) = (0, 0, -1),
		// straight toward -Z.
		SpawnBall(ballSpawnPlaceholder.position, new Vector3(Mathf.Cos(ballSpawnAngleInDegrees * Mathf.Deg2Rad), 0f, Mathf.Sin(ballSpawnAngleInDegrees * Mathf.Deg2Rad)));
		
		spawnInitialBallCalled = false;
	}

	/// <summary>
	/// Sets speed to ballInitialSpeed and turns off the ball's random start so the given direction
	/// is kept; the first ball spawned while none is linked becomes the combo GUI source.
	/// </summary>
	public void SpawnBall(Vector3 spawnPosition, Vector3 spawnVelocityDirection, float withAngle = 0f)
	{
		GameObject ballGO = (GameObject)Instantiate(ballPrefab, spawnPosition, Quaternion.identity);
		Ball_Base ball = ballGO.GetComponent<Ball_Base>();

		ball.targetSpeed = ballInitialSpeed;
		ball.SetSpeed(ball.targetSpeed);

		// An angle of exactly 0 leaves the graphics unrotated.
		if(withAngle != 0f)
		{
			ball.RotateGraphics(withAngle);
		}

		ball.initRandomMovementAtStart = false;
		ball.velocityDirection = spawnVelocityDirection;

		balls.Add(ball);

		if(comboGuiBallLinked == null)
		{
			comboGuiBallLinked = ball;
			comboGuiBallLinked.onComboDataIndexChange += OnComboDataIndexChange;

			// Called once directly so the GUI shows the new ball's index at once instead of
			// waiting for its first change.
			OnComboDataIndexChange();
		}
	}

	protected void OnComboDataIndexChange()
	{
		if(WallBreaker_Level_GuiManager.manager != null)
		{
			if(comboGuiBallLinked != null)
				WallBreaker_Level_GuiManager.manager.SetComboDataIndexDisplay(comboGuiBallLinked.GetCurrentComboDataIndex());
			else
				WallBreaker_Level_GuiManager.manager.SetComboDataIndexDisplay(-1);
		}
	}
	
	/// <summary>
	/// Unity calls this when the application is paused or resumed; only PLAYING is turned into
	/// PAUSE, so end screens keep their state.
	/// </summary>
	public void OnApplicationPause(bool willBePaused)
	{
		if(willBePaused && gameState == GameState.PLAYING)
		{
			PauseGame();
		}
	}
	
	/// <summary>
	/// Time.timeScale is global, so leaving the scene while paused would otherwise keep the next
	/// scene frozen.
	/// </summary>
	public void OnDestroy()
	{
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// The timer advances only in PLAYING, which keeps pause and end screens out of the time bonus
	/// computed in LevelDone.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if(gameState == GameState.PLAYING)
		{
			levelCurrentTime += Time.deltaTime;

			if(WallBreaker_Level_GuiManager.manager != null)
			{
				WallBreaker_Level_GuiManager.manager.SetGameTime(levelCurrentTime);
			}
		}

		// Pause the game.
		if (Input.GetKey (KeyCode.Escape) && gameState == GameState.PLAYING)
		{
			// GetKey is true on every held frame, but after the first one the state is PAUSE and
			// the check fails, so the pause happens once.
			PauseGame();
		}
	
		// Pause the game.
		if (Input.GetKey (KeyCode.Menu) && gameState == GameState.PLAYING) 
		{
			PauseGame();
		}
	}

	#endregion
	
	
	#region Score/GoldenElement/GreenRate

	/// <summary>
	/// Seconds played in this level, compared with the level's target time in LevelDone.
	/// </summary>
	protected float levelCurrentTime;
	protected int levelCurrentScore;
	/// <summary>
	/// Green share already added to the score, so MakesGridPointsGreen adds only the change since
	/// the last disk.
	/// </summary>
	protected int levelGreenScore;
	/// <summary>
	/// Number of golden elements hit before the current one; the first hit passes 0.
	/// </summary>
	protected int numberOfGoldenElementsHit = 0;

	protected int numberOfPointsHorizontaly;
	/// <summary>
	/// Indexed [row, column]; row i lies at y = origin.y + i * spacing and column j at x = origin.x
	/// + j * spacing.
	/// </summary>
	[HideInInspector]	public bool[,] greenPointsGrid;
	public int greenZoneRate_TotalNumberOfPoints;
	public int greenZoneRate_NumberOfGreenPoints;
	public float greenZoneRate_Width = 18f;
	public float greenZoneRate_Height = 12f;
	public int greenZoneRate_PointsNumber_Vertical = 20;

	[HideInInspector]	public Vector2 greenZone_GridOrigin;
	[HideInInspector]	public float greenZone_PointsSpacing;

	/// <summary>
	/// Forwards to IncreaseScore exactly as AddScore does.
	/// </summary>
	public void AddScoreForBrick(int scoreToAdd = 0, int scoreMultiplier = 1, Brick_Base brick = null)
	{
		IncreaseScore(scoreToAdd, scoreMultiplier);
	}
	
	public void AddScore(int scoreToAdd = 0, int scoreMultiplier = 1)
	{
		IncreaseScore(scoreToAdd, scoreMultiplier);
	}
	
	/// <summary>
	/// Adds increaseAmount x scoreMultiplier to the level score and the global score, and shows it.
	/// Bonus points from bricks, golden elements and remaining time all pass here.
	/// </summary>
	protected void IncreaseScore(int increaseAmount, int scoreMultiplier = 1)
	{
		// Example: 50 points with multiplier 3 adds 150 to the level and global scores, and the
		// GUI receives the new total, 150 and 3.
		int addedScore = increaseAmount * scoreMultiplier;
		levelCurrentScore += addedScore;
		if(WallBreaker_LevelsManager.manager != null)
		{
			WallBreaker_LevelsManager.manager.IncreaseGlobalScore(addedScore);
		}
		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetScoreDisplay(levelCurrentScore, addedScore, scoreMultiplier);
		}
	}
	
	public void GoldenElementHit(IGoldenElement goldenElement)
	{
		if(WallBreaker_LevelsManager.manager != null)
		{
			// Points depend on how many golden elements came before; the counter below increases
			// even with no levels manager.
			IncreaseScore(WallBreaker_LevelsManager.manager.GetPointsForGoldenElement(numberOfGoldenElementsHit));
		}
		numberOfGoldenElementsHit++;
	}

	/// <summary>
	/// With defaults 18 x 12 and 20 rows: floor(18 / 12 * 20) = 30 columns, 600 points, spacing 12
	/// / 19 ≈ 0.632, origin ≈ (-9.16, -6), so the grid spans y -6 to 6 centred on the world origin.
	/// </summary>
	protected void Init_GreenZone()
	{
		// Computes grid informations.
		numberOfPointsHorizontaly = Mathf.FloorToInt(greenZoneRate_Width / greenZoneRate_Height * (float)greenZoneRate_PointsNumber_Vertical);
		greenPointsGrid = new bool[greenZoneRate_PointsNumber_Vertical, numberOfPointsHorizontaly];
		for(int i = 0; i < greenZoneRate_PointsNumber_Vertical; i++)
		{
			for(int j = 0; j < numberOfPointsHorizontaly; j++)
			{
				greenPointsGrid[i, j] = false;
			}
		}

		// Computing the number of cell we will have in the grid.
		greenZoneRate_TotalNumberOfPoints = greenZoneRate_PointsNumber_Vertical * numberOfPointsHorizontaly;
		greenZoneRate_NumberOfGreenPoints = 0;

		// Dividing by rows minus one puts the first and last rows exactly on the bottom and top
		// edges; the same spacing is used horizontally.
		greenZone_PointsSpacing = greenZoneRate_Height / (float)(greenZoneRate_PointsNumber_Vertical - 1);
		greenZone_GridOrigin = new Vector2(-greenZone_PointsSpacing * (float)(numberOfPointsHorizontaly - 1) * 0.5f, -greenZoneRate_Height * 0.5f);

		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetGreenRateDisplay(0f);
		}
	}

	/// <summary>
	/// Each spawned disk is raised 0.001 above the previous one, so overlapping disks sit at
	/// distinct heights.
	/// </summary>
	protected float greenDiskVerticalPosition = 0f;
	protected float greenDiskVerticalPositionStep = 0.001f;
	/// <summary>
	/// Marks each grid point within the disk as green, counting each point once, then updates the
	/// rate display and the green share of the score.
	/// </summary>
	protected void MakesGridPointsGreen(Vector2 disk2DOrigin, float diskTargetRadius)
	{
		// Get the minimal box containing the disk in it that isn't outside of the grid
		int iMin = Mathf.FloorToInt((disk2DOrigin.y - diskTargetRadius - greenZone_GridOrigin.y) / greenZone_PointsSpacing);
		int jMin = Mathf.FloorToInt((disk2DOrigin.x - diskTargetRadius - greenZone_GridOrigin.x) / greenZone_PointsSpacing);
		
		float diskSquaredRadius = diskTargetRadius * diskTargetRadius;
		int iLimitNumber = Mathf.CeilToInt(diskTargetRadius * 2f / greenZone_PointsSpacing) + 2;
		int jLimitNumber = iLimitNumber;
		
		for(int i = iMin < 0 ? 0 : iMin; i < Mathf.Min(iMin + iLimitNumber, greenZoneRate_PointsNumber_Vertical); i++)
		{
			for(int j = (jMin < 0) ? 0 : jMin; j < Mathf.Min(jMin + jLimitNumber, numberOfPointsHorizontaly); j++)
			{
				// Skipping points already green keeps greenZoneRate_NumberOfGreenPoints equal to
				// the number of true cells.
				if(!greenPointsGrid[i, j] && Vector2.SqrMagnitude(disk2DOrigin - (greenZone_GridOrigin + new Vector2(j * greenZone_PointsSpacing, i * greenZone_PointsSpacing))) <= diskSquaredRadius)
				{
					greenPointsGrid[i, j] = true;
					greenZoneRate_NumberOfGreenPoints++;
				}
			}
		}

		Debug.Log(greenZoneRate_NumberOfGreenPoints + "/" + greenZoneRate_TotalNumberOfPoints + " (" + (greenZoneRate_NumberOfGreenPoints * 100f / greenZoneRate_TotalNumberOfPoints).ToString("#0.00") + "%)\nGreenDisk Origin : " + disk2DOrigin + "\nGreenDisk Radius : " + diskTargetRadius);

		// Percentage from 0 to 100, not a fraction.
		float greenRate = (float)greenZoneRate_NumberOfGreenPoints * 100f / (float)greenZoneRate_TotalNumberOfPoints;
		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetGreenRateDisplay(greenRate);
		}
		
		// The green part of the score is absolute: 12.5% green gives 12500. Only its difference is
		// added, to the level and the global score, so it never double counts nor undoes bonus points.
		int globalScoreDiff = Mathf.FloorToInt(greenRate * 1000) - levelGreenScore;
		levelGreenScore += globalScoreDiff;
		levelCurrentScore += globalScoreDiff;
		
		if(WallBreaker_LevelsManager.manager != null)
		{
			WallBreaker_LevelsManager.manager.IncreaseGlobalScore(globalScoreDiff);
		}

		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetScoreDisplay(levelCurrentScore, globalScoreDiff);
		}
	}

	protected int _levelCurrentFullBloomCount;
	
	/// <summary>
	/// Counts Bloom calls that returned true; LevelDone stores it as the level's fullBloomNumber.
	/// </summary>
	public int levelCurrentFullBloomCount
	{
		get
		{
			return _levelCurrentFullBloomCount;
		}

		protected set
		{
			_levelCurrentFullBloomCount = value;
		}
	}
	
	/// <summary>Prefab used to instantiate disk</summary>
	public GameObject greenDiskPrefab;
	/// <summary>
	/// Spawns a disk with a random Y rotation growing to diskTargetRadius, blooms reachable
	/// IBloomAble elements, marks the grid and then spawns one spore effect chosen by radius. The
	/// spore step runs even when no disk prefab is set.
	/// </summary>
	public void SpawnGreenDisk(Vector3 position, float diskTargetRadius, float verticalPosition = 0f)
	{
		if(greenDiskPrefab != null)
		{
			verticalPosition += greenDiskVerticalPosition;

			GameObject diskGO = (GameObject)Instantiate(greenDiskPrefab, position + Vector3.up * verticalPosition, Quaternion.identity);
			DynamicDiskWithBorderSpawn disk = diskGO.GetComponent<DynamicDiskWithBorderSpawn>();
			
			if(disk != null)
			{
				disk._transform.Rotate(Vector3.up, UnityEngine.Random.Range(-180f, 180f));
				disk.Init(string.Empty);
				disk.Activate();
				disk.targetSize = diskTargetRadius;

				// Only look for Levelelement that have the interface "IBloomable"
				// -> To avoid the check for every LevelElement present in the level
				for(int i = 0; i < bricksManager.levelElements.Count; i++) 
				{
					LevelElement levelElement = bricksManager.levelElements[i];
					if(levelElement is IBloomAble)
					{
						IBloomAble bloomAbleObject = (IBloomAble)levelElement;
						Vector3 elementPosition = levelElement._transform.position;
						float distanceToDsiskOrigin = Vector2.Distance(new Vector2(elementPosition.x, elementPosition.z), new Vector2(position.x, position.z));

						// Distance is taken in the XZ plane and reduced by the element's bloom
						// radius, so an element whose edge touches the disk counts.
						if(distanceToDsiskOrigin - bloomAbleObject.GetBloomAbleRadius() <= diskTargetRadius)
						{
							// The delay scales with distance so blooming follows the disk's
							// growth: an element at half the radius waits half the animation
							// duration.
							if(bloomAbleObject.Bloom(disk.animationDuration * (distanceToDsiskOrigin / diskTargetRadius))) 
							{
								levelCurrentFullBloomCount++;

							}
						}
					}
				}
			}

			greenDiskVerticalPosition += greenDiskVerticalPositionStep;
			
			// The disk's world (x, z) becomes the grid's (x, y).
			MakesGridPointsGreen(new Vector2(position.x, position.z), diskTargetRadius);
		}

		if(0 < greenDiskSporeConfigurations.Count)
		{
			// Takes the last entry, scanning from index 1, whose threshold is below the radius and
			// stops at the first that is not; entry 0 is the fallback whatever its threshold, so
			// thresholds need ascending order. Example: thresholds 0, 1, 3 with radius 2 pick
			// index 1.
			int index = 0;
			for(int i = 1; i < greenDiskSporeConfigurations.Count; i++)
			{
				if(greenDiskSporeConfigurations[i].radiusMinForSporeSpawn < diskTargetRadius)
				{
					index = i;
				}
				else
				{
					break;
				}
			}

			// An entry with an empty prefab code spawns no spore.
			if(!string.IsNullOrEmpty(greenDiskSporeConfigurations[index].prefabCode))
			{
				GameObjectPoolManager.manager.CreateNewInstanceOf(greenDiskSporeConfigurations[index].prefabCode, position);
			}
		}
	}
	
	[Serializable]
	public class GreenDiskSporeConfiguration
	{
		public string prefabCode;
		public float radiusMinForSporeSpawn;
	}

	public List<GreenDiskSporeConfiguration> greenDiskSporeConfigurations;

	#endregion
	
	
	#region Level done / Main Menu

	/// <summary>
	/// Keeps one pending check at a time, so several hits in one frame lead to a single count.
	/// </summary>
	protected bool checkLevelDoneCalled = false;

	public void OnBrickSuccessfullyCollideWithBall(Brick_Base brickHit, Ball_Base ball)
	{
		CheckLevelDone();
	}
	protected void CheckLevelDone()
	{
		if(!checkLevelDoneCalled)
		{
			checkLevelDoneCalled = true;
			StartCoroutine("CheckLevelDone_Coroutine");
		}
	}
	/// <summary>
	/// Clears the flag as well as stopping the coroutine, so ContinueGame's CheckLevelDone can
	/// start a new one.
	/// </summary>
	protected void CancelCheckLevelDone()
	{
		checkLevelDoneCalled = false;
		StopCoroutine("CheckLevelDone_Coroutine");
	}
	protected IEnumerator CheckLevelDone_Coroutine()
	{
		// Wait for a frame, as we need to be sure that all bricks are done destroyed / disabled.
		yield return new WaitForEndOfFrame();

		// Only objects whose CanDisappear is true count toward the objective; the others never
		// block completion.
		int currentObjective = 0;
		int totalObjective = 0;

		for(int iBrickPath = 0; iBrickPath < bricksManager.bricksPaths.Count; iBrickPath++)
		{
			BricksManager_BricksPath bricksPath = bricksManager.bricksPaths[iBrickPath];
			for(int iBrick = 0; iBrick < bricksPath.bricksCount; iBrick++)
			{
				Brick_Base brick = bricksPath.GetBrick(iBrick);
				if(brick.CanDisappear())
				{
					totalObjective++;

					if(brick.HasDisappeared())
					{
						currentObjective++;
					}
				}
			}
		}

		for(int iLE = 0; iLE < bricksManager.levelElements.Count; iLE++)
		{
			LevelElement levelElement = bricksManager.levelElements[iLE];
			if(levelElement.CanDisappear())
			{
				totalObjective++;
				if(levelElement.HasDisappeared())
				{
					currentObjective++;
				}
			}
		}

		if(WallBreaker_Level_GuiManager.manager != null)
		{
			WallBreaker_Level_GuiManager.manager.SetObjectiveCount(currentObjective, totalObjective);
		}

		// On success the flag stays set through both delays (1 s and 0.5 s), so later hits do not
		// start another check.
		if(totalObjective <= currentObjective)
		{
			yield return new WaitForSeconds(delayBeforeBallEndLevelParticles);

			if(!string.IsNullOrEmpty(delayBeforeBallEndLevel_PrefabCode))
			{
				GameObjectPoolManager.manager.CreateNewInstanceOf(delayBeforeBallEndLevel_PrefabCode, Vector3.zero);
			}

			yield return new WaitForSeconds(delayBeforeGameSuccessScreen);

			LevelDone();
		}

		checkLevelDoneCalled = false;
	}

	/// <summary>
	/// After 1 s, with no ball, it spends a life to spawn one, or ends the game when no life
	/// remains. It then waits for the spawn to finish and polls once a second.
	/// </summary>
	protected virtual IEnumerator CheckForBallOutOfScreen_Coroutine()
	{
		yield return new WaitForSeconds(1f);

		bool continueCheck = true;
		if(balls.Count <= 0)
		{
			if(WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives())
			{
				WallBreaker_LevelsManager.manager.ConsumeLife();
				SpawnInitialBall();
			}
			else
			{
				continueCheck = false;
				
				GameIsOver();
			}
		}

		yield return new WaitForSeconds(1f);

		// Waiting here keeps the loop below from seeing an empty list during the particle delay
		// and treating it as all balls lost.
		while(spawnInitialBallCalled)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(1f);
				
		while(continueCheck)
		{
			// With lives left, AllBallsLost stops this coroutine by name; without lives the game
			// ends and the loop exits after this pass.
			if(balls.Count <= 0)
			{
				if(WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives())
				{
					AllBallsLost();
				}
				else
				{
					continueCheck = false;
					
					GameIsOver();
				}
			}

			// Walks backwards because DestroyBall removes entries from balls.
			for(int iBall = balls.Count - 1; 0 <= iBall; iBall--)
			{
				Ball_Base ball = balls[iBall];

				// Distance is measured from this manager's own transform, in all three axes.
				if(Vector3.Distance(ball._transform.position, _transform.position) > maxDistanceBeforeGameOver)
				{
					DestroyBall(ball);
				}
			}

			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// No life is spent here; ContinueGame restarts the bricks, the watcher and the level check,
	/// and the restarted watcher spends a life for the new ball.
	/// </summary>
	protected void AllBallsLost()
	{
		gameState = GameState.ALL_BALLS_LOST;

		for(int i = balls.Count - 1; 0 <= i; i--)
		{
			DestroyBall(balls[i]);
		}
		bricksManager.UnregisterUpdate();
		StopCoroutine("CheckForBallOutOfScreen_Coroutine");
		CancelCheckLevelDone();
	}

	public float maxDistanceBeforeGameOver = 20f;

	protected float delayBeforeBallEndLevelParticles = 1f;
	public string delayBeforeBallEndLevel_PrefabCode = "BALL_END_LEVEL";
	protected float delayBeforeGameSuccessScreen = 0.5f;

    /// <summary>
    /// Raises onLevelDone before any level data changes, then records results, adds the time bonus,
    /// destroys the balls, stops updates and only then sets SUCCESS.
    /// </summary>
    protected void LevelDone()
    {
        if (onLevelDone != null)
            onLevelDone();

        if (WallBreaker_LevelsManager.manager != null)
        {
            WallBreaker_LevelsManager.LevelData currentLevel = WallBreaker_LevelsManager.manager.GetCurrentLevelData();
            currentLevel.fullBloomNumber = levelCurrentFullBloomCount;
            currentLevel.alreadyFinished = true;

            // Example: target 120 s and 90 s played leave 30 s; at 10 points per second the bonus
            // is ceil(300) = 300. Running past the target clamps to 0, and bestTime holds time
            // left, not time played.
            float timeLeft = Mathf.Max(0f, currentLevel.targetTime - levelCurrentTime);
            currentLevel.bestTime = timeLeft;

            IncreaseScore(Mathf.CeilToInt(timeLeft * currentLevel.extraPointsPerSecond));
            // This run's score, time-left bonus included, is kept only when it beats the saved best.
            currentLevel.bestScore = levelCurrentScore;
            WallBreaker_LevelsManager.manager.UnlockNextLevelOnLevelDone();
            WallBreaker_LevelsManager.manager.GrantLivesOnLevelDone();
        }

        for (int i = balls.Count - 1; 0 <= i; i--)
        {
            DestroyBall(balls[i]);
        }

        bricksManager.UnregisterUpdate();
        StopCoroutine("CheckForBallOutOfScreen_Coroutine");
        CancelCheckLevelDone();

        gameState = GameState.SUCCESS;
    }

	/// <summary>
	/// FAIL is set before onGameOver fires, so subscribers see the new state; cleanup matches
	/// LevelDone.
	/// </summary>
	protected void GameIsOver()
	{
		gameState = GameState.FAIL;
		if(onGameOver != null)
		{
			onGameOver();
		}
		
		for(int i = balls.Count - 1; 0 <= i; i--)
		{
			DestroyBall(balls[i]);
		}
		bricksManager.UnregisterUpdate();
		StopCoroutine("CheckForBallOutOfScreen_Coroutine");
		CancelCheckLevelDone();
	}

	/// <summary>
	/// Undoes AllBallsLost: the restarted watcher sees no ball, spends a life and spawns a new one.
	/// </summary>
	public void ContinueGame()
	{
		gameState = GameState.PLAYING;

		bricksManager.RegisterUpdate();

		StartCoroutine("CheckForBallOutOfScreen_Coroutine");

		CheckLevelDone();
	}

	/// <summary>
	/// If this ball drove the combo display, the GUI first shows -1, then the first remaining ball
	/// takes over and its index is shown.
	/// </summary>
	public void DestroyBall(Ball_Base oldBall)
	{
		if(comboGuiBallLinked == oldBall)
		{
			comboGuiBallLinked.onComboDataIndexChange -= OnComboDataIndexChange;
			comboGuiBallLinked = null;
			OnComboDataIndexChange();
		}
		
		balls.Remove(oldBall);
		Destroy(oldBall.gameObject);

		if(comboGuiBallLinked == null && 0 < balls.Count)
		{
			comboGuiBallLinked = balls[0];
			comboGuiBallLinked.onComboDataIndexChange += OnComboDataIndexChange;
			OnComboDataIndexChange();
		}	
	}

	public void PauseGame()
	{
		gameState = GameState.PAUSE;
	}
	
	public void ResumeGame()
	{
		gameState = GameState.PLAYING;
	}
	
	/// <summary>
	/// LOADING_SCENE is set only when a levels manager exists to load the scene; otherwise the call
	/// changes nothing.
	/// </summary>
	public void GoToNextLevel()
	{
		if(WallBreaker_LevelsManager.manager != null)
		{
			gameState = GameState.LOADING_SCENE;
			WallBreaker_LevelsManager.manager.LoadNextLevel();
		}
	}
	
	public void ReplayLevel()
	{
		if(WallBreaker_LevelsManager.manager != null)
		{
			gameState = GameState.LOADING_SCENE;
			WallBreaker_LevelsManager.manager.ReloadCurrentLevel(false);
		}
	}

	public void GoToMainMenu()
	{
		if(WallBreaker_LevelsManager.manager != null)
		{
			gameState = GameState.LOADING_SCENE;
			WallBreaker_LevelsManager.manager.LoadMainMenuScene();
		}
	}

	#endregion
}
