/*
 * Exercises the level-2 elements one at a time: each test loads that level, steers its first ball
 * by hand and drives frames through the engine loop. Put overwrites a ball's position and heading
 * on the ground plane, and Turn moves a held finger around the wall's input ring. The tests then
 * check element state, ball influence, score and spawned objects, and each ends by asserting that
 * no frame threw.
 */
using UnityEngine;
using Xunit;

public class ElementTests
{
	/// <summary>
	/// Read afresh on every use because Game.Start clears every static field, so a cached reference
	/// would still point at the manager of a previous launch.
	/// </summary>
	static WallBreaker_Level_GameManager Gm { get { return WallBreaker_Level_GameManager.manager; } }

	/// <summary>Level 2 loaded by the levels manager, run until its first ball (at the centre, going down).</summary>
	static Ball_Base Level2Ball()
	{
		Level2();
		// 2.2 seconds is long enough for the level's first ball to appear; reading balls[0]
		// earlier would throw on the empty list.
		EngineLoop.Run(2.2f);
		return Gm.balls[0];
	}

	static void Level2()
	{
		Game.Start();
		WallBreaker_LevelsManager.manager.LoadLevel(2, true);
		// One frame lets the freshly loaded level run an update before a test inspects it.
		EngineLoop.Frame();
	}

	static void Put(Ball_Base ball, float x, float z, float dx, float dz)
	{
		// Only x and z carry movement; y stays 0 so the ball sits on the playing plane. The
		// heading is written as given and is not normalized here.
		ball.transform.position = new Vector3(x, 0f, z);
		ball.velocityDirection = new Vector3(dx, 0f, dz);
	}

	/// <summary>The finger held on the wall's input ring, going counter-clockwise one step a frame.</summary>
	static void Turn(int from, int to)
	{
		for (int i = from; i < to; i++)
		{
			// Points lie on a circle of radius 200 around screen point (320, 480) and advance 0.1
			// radian a frame. i = 0 gives (520, 480), the same start the level drags use, and
			// Turn(0, 6) sweeps 0.5 radian. Passing the previous end as the next start continues
			// the sweep without a jump.
			EngineLoop.SetMouse(new Vector3(320f + 200f * Mathf.Cos(i * 0.1f), 480f + 200f * Mathf.Sin(i * 0.1f), 0f), true);
			EngineLoop.Frame();
		}
	}

	static T Element<T>(string name) where T : Component
	{
		// GameObject.Find returns null for an unknown name, so a missing element fails here with a
		// null reference rather than in an assertion.
		return GameObject.Find(name).GetComponent<T>();
	}

	static int Score()
	{
		// Parses the HUD label, so the score must be shown as a plain integer.
		return int.Parse(WallBreaker_Level_GuiManager.manager.scoreLabel.text);
	}

	[Fact]
	public void E1_GoldenMushroom_bounces_the_ball_scores_and_spawns_a_disk_once()
	{
		Ball_Base ball = Level2Ball();
		GoldenMushroom mushroom = Game.Find<GoldenMushroom>();
		// The ball starts below the mushroom heading +z; within 0.4 s the mushroom must be spent
		// and the ball sent back down (z < 0).
		Put(ball, 3f, 1.5f, 0f, 1f);
		EngineLoop.Run(0.4f);
		Assert.Equal(GoldenMushroom.GoldenMushroomState.INACTIVE, mushroom.goldenMushroomState);
		Assert.True(ball.velocityDirection.z < 0f);
		// The score is the green rate (percent x 1000) plus the mushroom's 150 points.
		int score = Gm.greenZoneRate_NumberOfGreenPoints * 100000 / Gm.greenZoneRate_TotalNumberOfPoints + 150;
		Assert.Equal(score, Score());
		Assert.Single(Object.FindObjectsOfType<DynamicDiskWithBorderSpawn>());
		Assert.False(mushroom.graphics.GetComponent<Renderer>().enabled);
		// A second identical pass must go straight through: the ball keeps heading +z and the
		// score stays put, so the mushroom acts only once.
		Put(ball, 3f, 1.5f, 0f, 1f);
		EngineLoop.Run(0.4f);
		Assert.True(ball.velocityDirection.z > 0f);
		Assert.Equal(score, Score());
		Game.NoExceptions();
	}

	[Fact]
	public void E2_BallMagnetizer_bends_balls_by_the_wall_speed()
	{
		Ball_Base ball = Level2Ball();
		BallMagnetizer magnetizer = Game.Find<BallMagnetizer>();
		// The ball is inside the magnetizer's reach, but while the wall stands still its straight
		// heading is left untouched.
		Put(ball, -2.6f, 2.4f, 0f, 1f);
		EngineLoop.Frame();
		Assert.Equal(Ball_Base.InfluenceType.MAGNETIZER, ball.currentInfluence);
		Assert.Equal(0f, ball.velocityDirection.x);
		Turn(0, 6);
		Vector3 away = (ball.transform.position - magnetizer.transform.position).normalized;
		// A dot product above 0.9 keeps the heading within about 26 degrees of straight away from
		// the magnetizer.
		Assert.True(Vector3.Dot(ball.velocityDirection.normalized, away) > 0.9f);
		Assert.True(magnetizer.repulsionParticleSystems[0].emissionRate > 0f);
		EngineLoop.Run(1f);
		Assert.Equal(Ball_Base.InfluenceType.NONE, ball.currentInfluence);
		Assert.Empty(magnetizer.ballsUnderInfluence);
		Game.NoExceptions();
	}

	[Fact]
	public void E3_BallOrbiter_charges_with_wall_speed_then_makes_balls_orbit()
	{
		Ball_Base ball = Level2Ball();
		BallOrbiter orbiter = Game.Find<BallOrbiter>();
		// 25 frames of turning do not charge the orbiter, and by frame 40 it is charged.
		Turn(0, 25);
		Assert.False(orbiter.activeObritalEffect);
		Turn(25, 40);
		Assert.True(orbiter.activeObritalEffect);
		Put(ball, 3.5f, -2.2f, 1f, 0f);
		Turn(40, 55);
		Assert.Equal(Ball_Base.InfluenceType.ORBITAL, ball.currentInfluence);
		// Compared to two decimals, so the orbit radius must settle at 0.8 within 0.005.
		Assert.Equal(0.8f, Vector3.Distance(ball.transform.position, orbiter.transform.position), 2);
		// Releasing the finger stops the wall input; within a second the orbiter discharges and
		// lets the ball go.
		EngineLoop.SetMouse(Vector3.zero, false);
		EngineLoop.Run(1f);
		Assert.False(orbiter.activeObritalEffect);
		Assert.Equal(Ball_Base.InfluenceType.NONE, ball.currentInfluence);
		Game.NoExceptions();
	}

	[Fact]
	public void E4_BallWheelController_turns_balls_with_the_wall()
	{
		Ball_Base ball = Level2Ball();
		Put(ball, -4.5f, -2.2f, 1f, 0f);
		EngineLoop.Frame();
		Assert.Equal(Ball_Base.InfluenceType.WHEEL, ball.currentInfluence);
		// Exact equality: with the wall still, the wheel must not alter the heading at all.
		Assert.Equal(new Vector3(1f, 0f, 0f), ball.velocityDirection);
		Turn(0, 6);
		Assert.True(Vector3.Angle(Vector3.right, ball.velocityDirection) > 20f);
		Assert.True(ball.wheelRotationSpeed > 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void E5_Zone_Sporadic_gives_spores_to_balls_inside()
	{
		Ball_Base ball = Level2Ball();
		// -1 means no spore layer yet; inside the zone the ball gains layer 0 and stays at 0 for a
		// further second.
		Assert.Equal(-1, ball.currentSporeLayerIndex);
		EngineLoop.Run(0.5f);
		Assert.Equal(0, ball.currentSporeLayerIndex);
		Assert.True(ball.sporeLayers[0].graphics.GetComponent<Renderer>().enabled);
		EngineLoop.Run(1f);
		Assert.Equal(0, ball.currentSporeLayerIndex);
		Game.NoExceptions();
	}

	[Fact]
	public void E6_KillBallZoneOriented_destroys_balls_entering_it()
	{
		Ball_Base ball = Level2Ball();
		// Going on from the centre downwards for 2.5 s more carries the ball into the kill zone.
		EngineLoop.Run(2.5f);
		Assert.Empty(Gm.balls);
		// Unity's overloaded equality reports a destroyed object as null, so this checks that the
		// ball was destroyed and not only removed from the list.
		Assert.True(ball == null);
		Assert.Equal("KillBall(Clone)", GameObject.Find("KillBallZone").transform.GetChild(0).name);
		EngineLoop.Run(1f);
		Assert.Equal(WallBreaker_Level_GameManager.GameState.ALL_BALLS_LOST, Gm.gameState);
		Game.NoExceptions();
	}

	[Fact]
	public void E7_Green_disks_bloom_the_flowers_they_reach_once()
	{
		Level2Ball();
		BloomyLotus lotus = Game.Find<BloomyLotus>();
		Gm.SpawnGreenDisk(new Vector3(0f, 0f, 5f), 1.4f);
		// The bloom count rises during the spawning call itself, before any frame runs.
		Assert.Equal(1, Gm.levelCurrentFullBloomCount);
		EngineLoop.Run(0.6f);
		Assert.True(lotus.flowerAnimationComponent.IsPlaying("Bloom"));
		Assert.True(Game.Find<BloomyBaller>().flowerAnimationComponent.IsPlaying("Release"));
		Assert.False(Game.Find<BloomyBoomer>().flowerAnimationComponent.IsPlaying("Throw"));
		// Repeating the first disk must not bloom the lotus again, while the disk at (-4.5, 4.5)
		// blooms another flower, so the count ends at 2, not 3.
		Gm.SpawnGreenDisk(new Vector3(0f, 0f, 5f), 1.4f);
		Gm.SpawnGreenDisk(new Vector3(-4.5f, 0f, 4.5f), 0.5f);
		Assert.Equal(2, Gm.levelCurrentFullBloomCount);
		EngineLoop.Run(1f);
		BloomAbleTest test = Game.Find<BloomAbleTest>();
		Assert.True(test.bloomGraphicalObject.GetComponent<Renderer>().enabled);
		Assert.False(test.beforeBloomGraphicalObject.GetComponent<Renderer>().enabled);
		// The baller's release adds a second ball, expected near (-1.5, 0, 4.5) and heading down
		// the z axis.
		Assert.Equal(2, Gm.balls.Count);
		Assert.True(Vector3.Distance(new Vector3(-1.5f, 0f, 4.5f), Gm.balls[1].transform.position) < 0.3f);
		Assert.Equal(-0.87f, Gm.balls[1].velocityDirection.z, 2);
		Game.NoExceptions();
	}

	[Fact]
	public void E7_BloomyBoomer_blast_hits_what_is_around()
	{
		Level2();
		Brick_FlyingMultiHit flying = Element<Brick_FlyingMultiHit>("07 FlyingMultiHit");
		// The drag turns the wall before the blast; brick 07 must then take the hit and brick 09
		// must not.
		Game.Do("drag 520 480 500 300 0.5");
		Game.Do("wait 1");
		Gm.SpawnGreenDisk(new Vector3(4.5f, 0f, 4.5f), 0.5f);
		// At 0.9 s the bomb is still shown and nothing is hit; by 1.1 s it has exploded.
		EngineLoop.Run(0.9f);
		Assert.True(Game.Find<BloomyBoomer>().bombGraphicalObject.GetComponent<Renderer>().enabled);
		Assert.Equal(0, flying.hitTaken);
		EngineLoop.Run(0.2f);
		Assert.False(Game.Find<BloomyBoomer>().bombGraphicalObject.GetComponent<Renderer>().enabled);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		Assert.Equal(1, flying.hitTaken);
		Assert.Equal(0, Element<Brick_FlyingMultiHit>("09 FlyingMultiHit").hitTaken);
		Game.NoExceptions();
	}

	[Fact]
	public void E7_BloomyKeeper_oval_barrier_bounces_balls_back()
	{
		Ball_Base ball = Level2Ball();
		Gm.SpawnGreenDisk(new Vector3(-4.5f, 0f, -4.5f), 0.5f);
		EngineLoop.Run(2.5f);
		// Heading -z from the centre loses the ball, as the kill-zone test shows; here the
		// keeper's barrier must turn it back instead.
		Put(ball, 0f, 0f, 0f, -1f);
		EngineLoop.Run(3f);
		Assert.Single(Gm.balls);
		Assert.True(ball.velocityDirection.z > 0f);
		Assert.True(Game.Find<BloomyKeeper>().keeperGraphics.GetComponent<Renderer>().enabled);
		Game.NoExceptions();
	}

	[Fact]
	public void E8_Spores_fill_ball_layers_and_spread_to_collectors_on_impact_and_spin()
	{
		Ball_Base ball = Level2Ball();
		Brick_Floral upper = Element<Brick_Floral>("11 Floral"), lower = Element<Brick_Floral>("13 Floral");
		EngineLoop.Run(0.5f);
		Assert.Equal(0, ball.currentSporeLayerIndex);
		// The ball carrying layer 0 is sent into the upper floral brick; the impact hands the
		// spore over, leaving the ball at -1 and that brick at 1.
		Put(ball, -4.9f, 3f, 1f, 0f);
		EngineLoop.Run(0.3f);
		Assert.Equal(-1, ball.currentSporeLayerIndex);
		Assert.Equal(1f, upper.sporeTaken);
		Assert.Equal(0f, lower.sporeTaken);
		// Sending the ball back through the centre refills layer 0.
		Put(ball, 1.4f, 0f, -1f, 0f);
		EngineLoop.Run(0.7f);
		Assert.Equal(0, ball.currentSporeLayerIndex);
		// At the wheel, turning the wall for 10 frames passes the spore to the lower floral brick.
		Put(ball, -4.5f, -2.2f, 1f, 0f);
		Turn(0, 10);
		Assert.Equal(-1, ball.currentSporeLayerIndex);
		Assert.Equal(1f, lower.sporeTaken);
		Game.NoExceptions();
	}
}
