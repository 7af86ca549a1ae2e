/*
 * Tests the game's brick types through the running engine. Each test starts a level, picks bricks
 * from the first bricks path and sends a ball at a face. It then checks the brick's state, the
 * score label and the ball's direction, speed and influence. Hit places the ball and runs frames,
 * so the collision comes from the game's own trigger detection. Touch calls a trigger handler
 * directly for one exact contact with no frame run. Inward is the face normal that every placement
 * and direction check is measured against.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BrickTests
{
	/// <summary>Starts the game, loads level <paramref name="index"/> through the levels manager and waits for its ball.</summary>
	static WallBreaker_Level_GameManager Play(int index)
	{
		Game.Start();
		WallBreaker_LevelsManager.manager.LoadLevel(index, true);
		// The frames run before the manager is read, so the level's game manager and ball are in
		// place when a test starts.
		EngineLoop.Run(2.5f);
		return WallBreaker_Level_GameManager.manager;
	}

	static T Brick<T>(int n = 0) where T : Brick_Base
	{
		// Counts only bricks of type T, in the order of the first bricks path. ElementAt throws
		// when that path holds n or fewer of them.
		return WallBreaker_Level_GameManager.manager.bricksManager.bricksPaths[0].bricks.OfType<T>().ElementAt(n);
	}

	static Ball_Base Ball(int n = 0)
	{
		return WallBreaker_Level_GameManager.manager.balls[n];
	}

	static Vector3 Inward(Brick_Base brick)
	{
		// The brick's local +z turned into world space by its rotation only, so its length stays 1
		// whatever the brick's scale.
		return brick.transform.TransformDirection(0f, 0f, 1f);
	}

	/// <summary>Puts the ball <paramref name="d"/> in front of the brick's inner face (outer when negative), heading into it, and runs the frames.</summary>
	static void Hit(Brick_Base brick, Ball_Base ball, float d = 1.6f, float seconds = 0.2f)
	{
		// With d = 1.6 the ball sits 1.6 along Inward and heads -Inward. With d = -1.6 it sits on
		// the outer side and Sign gives -1, so it heads +Inward. Either way it travels straight at
		// the brick.
		ball.transform.position = brick.transform.position + Inward(brick) * d;
		ball.velocityDirection = -Inward(brick) * Mathf.Sign(d);
		EngineLoop.Run(seconds);
	}

	/// <summary>Places the ball at brick + offset, heading along dir, and lets the brick's trigger take it.</summary>
	static void Touch(Brick_Base brick, Ball_Base ball, Vector3 offset, Vector3 dir)
	{
		ball.transform.position = brick.transform.position + offset;
		ball.velocityDirection = dir;
		// No frame runs, so the brick's response to this single contact is already visible on the
		// test's next line.
		brick.OnTriggerEnter(ball.GetComponent<Collider>());
	}

	/// <summary>The same against another ball's trigger.</summary>
	static void Touch(Ball_Base held, Ball_Base ball, Vector3 offset, Vector3 dir)
	{
		ball.transform.position = held.transform.position + offset;
		ball.velocityDirection = dir;
		held.OnBallTriggerEnter(ball.GetComponent<Collider>());
	}

	/// <summary>Parks the ball where no brick or element reaches it.</summary>
	static void Park(Ball_Base ball)
	{
		ball.transform.position = new Vector3(0f, 0f, -3f);
		ball.velocityDirection = Vector3.zero;
	}

	/// <summary>A finger pressed on the wall's input zone for a while, then lifted.</summary>
	static void Tap()
	{
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), true);
		EngineLoop.Run(0.3f);
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), false);
		EngineLoop.Frame();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void B1_Breakable_breaks_on_one_hit()
	{
		Play(1);
		Brick_Breakable brick = Brick<Brick_Breakable>();
		Brick_Base hitReported = null;
		// Subscribed before the hit so that this collision's report is caught. hitReported stays
		// null if no hit is reported.
		WallBreaker_Level_GameManager.manager.bricksManager.onBrickSuccessfullyCollideWithBall += (b, ball) => hitReported = b;
		Hit(brick, Ball());
		Assert.Same(brick, hitReported);
		Assert.True(brick.HasDisappeared());
		Assert.False(brick.normalStateGraphics.GetComponent<Renderer>().enabled);
		// A positive dot product with Inward means the ball was sent back out the way it came.
		Assert.True(Vector3.Dot(Ball().velocityDirection, Inward(brick)) > 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void B2_MultiHit_loses_a_layer_a_hit_with_its_points_and_a_disk_on_the_last()
	{
		WallBreaker_Level_GameManager gm = Play(1);
		Brick_MultiHit brick = Brick<Brick_MultiHit>();
		Hit(brick, Ball());
		Assert.Equal(0, brick.currentBrickLayerIndex);
		Assert.Equal("100", WallBreaker_Level_GuiManager.manager.scoreLabel.text);
		Assert.Equal(0, gm.greenZoneRate_NumberOfGreenPoints);
		Hit(brick, Ball(), 1.6f, 1f);
		Assert.True(brick.HasDisappeared());
		Assert.True(gm.greenZoneRate_NumberOfGreenPoints > 0);
		// Worked example: 3 green points out of 12 give 3 * 100 / 12 * 1000 = 25000, so the label
		// must read 25150.
		int greenScore = Mathf.FloorToInt(gm.greenZoneRate_NumberOfGreenPoints * 100f / gm.greenZoneRate_TotalNumberOfPoints * 1000);
		Assert.Equal((greenScore + 150).ToString(), WallBreaker_Level_GuiManager.manager.scoreLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void B3_MultiHitSpeedChanger_layers_speed_the_ball_up()
	{
		Play(2);
		Brick_MultiHitSpeedChanger brick = Brick<Brick_MultiHitSpeedChanger>();
		Hit(brick, Ball());
		Assert.Equal(1, brick.currentBrickLayerIndex);
		Assert.Equal(3.75f, Ball().speed, 3);
		Hit(brick, Ball());
		Assert.Equal(0, brick.currentBrickLayerIndex);
		// The first layer takes the speed to 3.75 and the second to 3.6 + 0.75 = 4.35, each
		// compared to 3 decimal places.
		Assert.Equal(3.6f + 0.75f, Ball().speed, 3);
		Game.NoExceptions();
	}

	[Fact]
	public void B4_Golden_one_hit_adds_the_golden_points()
	{
		Play(1);
		Brick_Golden brick = Brick<Brick_Golden>();
		Hit(brick, Ball());
		Assert.Equal(Brick_Golden.BrickState.INACTIVE, brick.brickState);
		Assert.Equal("100", WallBreaker_Level_GuiManager.manager.scoreLabel.text);
		Assert.Equal(100, WallBreaker_LevelsManager.manager.currentGlobalScore);
		Hit(brick, Ball());
		Assert.Equal("100", WallBreaker_Level_GuiManager.manager.scoreLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void B5_Sticky_holds_the_ball_until_the_slider_is_released()
	{
		Play(2);
		Brick_Sticky brick = Brick<Brick_Sticky>();
		Ball_Base ball = Ball();
		Hit(brick, ball, 1.6f, 0.5f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, ball.currentInfluence);
		Vector3 held = ball.transform.position;
		EngineLoop.Run(0.5f);
		Assert.Equal(held, ball.transform.position);
		// A press that began outside the slider's zone (a button tap) is no slider release.
		EngineLoop.SetMouse(new Vector3(320f, 900f, 0f), true);
		EngineLoop.Frame();
		EngineLoop.SetMouse(new Vector3(320f, 900f, 0f), false);
		// The 0.2 seconds after the lift leave room for a late release to show before the check.
		EngineLoop.Run(0.2f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, ball.currentInfluence);
		// A press in the zone holds it on; only the lift lets it go.
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), true);
		EngineLoop.Run(0.3f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, ball.currentInfluence);
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), false);
		EngineLoop.Frame();
		// The lift alone, seen in one frame, frees the ball. It leaves the brick's hierarchy,
		// heads along Inward and is back at its target speed.
		Assert.Equal(Ball_Base.InfluenceType.NONE, ball.currentInfluence);
		Assert.Null(ball.transform.parent);
		Near(Inward(brick), ball.velocityDirection);
		Assert.Equal(ball.targetSpeed, ball.speed);
		Game.NoExceptions();
	}

	[Fact]
	public void B6_Canon_holds_the_ball_while_loading_then_shoots_it_faster()
	{
		WallBreaker_Level_GameManager gm = Play(2);
		Brick_Canon brick = Brick<Brick_Canon>();
		// A ball at the origin heading along +z; the test takes Ball(1) as this second ball.
		gm.SpawnBall(Vector3.zero, Vector3.forward);
		Ball_Base ball = Ball(0), second = Ball(1);
		Hit(brick, ball, 1.6f, 0.9f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, ball.currentInfluence);
		// One ball at a time: a second one bounces off.
		Hit(brick, second, -1.6f, 0.1f);
		Assert.Equal(Ball_Base.InfluenceType.NONE, second.currentInfluence);
		// The 0.3 seconds bring the time since the first ball's hit to 1.3 seconds (0.9 + 0.1 +
		// 0.3), by which point the canon must have shot it along Inward at 4.5.
		EngineLoop.Run(0.3f);
		Assert.Equal(Ball_Base.InfluenceType.NONE, ball.currentInfluence);
		Near(Inward(brick), ball.velocityDirection);
		Assert.Equal(4.5f, ball.speed, 3);
		// A second shot starts again from the ball's target speed.
		Hit(brick, ball, 1.6f, 0.9f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, ball.currentInfluence);
		EngineLoop.Run(0.3f);
		Assert.Equal(4.5f, ball.speed, 3);
		Game.NoExceptions();
	}

	[Fact]
	public void B7_Unbreakable_bounces_and_stays()
	{
		Play(1);
		Brick_Unbreakable brick = Brick<Brick_Unbreakable>();
		for (int i = 0; i < 3; i++)
		{
			Hit(brick, Ball());
			Assert.True(Vector3.Dot(Ball().velocityDirection, Inward(brick)) > 0.99f);
		}
		Assert.True(brick.CanCollide());
		Assert.False(brick.CanDisappear());
		Game.NoExceptions();
	}

	[Fact]
	public void B8_None_lets_the_ball_through()
	{
		Play(1);
		Brick_None brick = Brick<Brick_None>();
		Hit(brick, Ball(), 1.6f, 1f);
		// After a full second the ball still heads -Inward and has passed to the outer side: the
		// dot product of its offset from the brick with Inward is negative.
		Near(-Inward(brick), Ball().velocityDirection);
		Assert.True(Vector3.Dot(Ball().transform.position - brick.transform.position, Inward(brick)) < 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void B9_Sporadic_first_hit_gives_spores_within_its_radius_only()
	{
		Play(2);
		BricksManager_BricksPath path = WallBreaker_Level_GameManager.manager.bricksManager.bricksPaths[0];
		Brick_Sporadic sporadic = Brick<Brick_Sporadic>();
		Brick_Floral near = Brick<Brick_Floral>(0), far = Brick<Brick_Floral>(1);
		// Moves the second floral brick to the last brick's position on the path. The frame that
		// follows lets the distance check see it outside the spore radius.
		far.position = path.GetBrick(path.bricksCount - 1).position;
		EngineLoop.Frame();
		Assert.True((far.transform.position - sporadic.transform.position).magnitude > sporadic.sporeSpreadRadius);
		Hit(sporadic, Ball());
		Assert.Equal(Brick_Sporadic.BrickState.NORMAL, sporadic.brickState);
		Assert.Equal(1f, near.sporeTaken);
		Assert.Equal(0f, far.sporeTaken);
		// A second hit on the sporadic brick spreads no more spores, so near stays at 1.
		Hit(sporadic, Ball());
		Assert.Equal(1f, near.sporeTaken);
		Game.NoExceptions();
	}

	[Fact]
	public void B10_Floral_takes_spores_plays_its_step_and_flies_off_when_turned_fast()
	{
		Play(2);
		Park(Ball());
		Brick_Floral floral = Brick<Brick_Floral>(0), bare = Brick<Brick_Floral>(1);
		((ISporeCollector)floral).TakeSpores(1);
		EngineLoop.Frame();
		Assert.True(floral.brickAnimationComponent.IsPlaying("Open"));
		EngineLoop.Run(0.6f);
		Assert.Equal(Brick_Floral.BrickState.NORMAL, floral.brickState);
		Game.Do("drag 520 480 520 460 1");
		Assert.False(floral.HasDisappeared());
		// Turned fast either way, the floral brick with spores flies off, the one without stays.
		Game.Do("drag 320 680 520 480 0.5");
		Assert.True(floral.HasDisappeared());
		Assert.False(bare.HasDisappeared());
		Assert.Null(floral.graphicsFlyingPart.transform.parent);
		EngineLoop.Run(3f);
		Assert.False(floral.graphicsFlyingPart.GetComponent<Renderer>().enabled);
		Game.NoExceptions();
	}

	[Fact]
	public void B11_FlyingMultiHit_takes_its_colour_counts_hits_and_flies_off_when_turned_fast()
	{
		Play(2);
		Brick_FlyingMultiHit red = Brick<Brick_FlyingMultiHit>(0), blue = Brick<Brick_FlyingMultiHit>(1);
		Assert.Same(ElementColorManager.manager.GetColorByName("RED"), red.brickColor);
		Assert.Same(ElementColorManager.manager.GetColorByName("BLUE").colorMaterial, blue.graphicsFlyingPart.GetComponent<Renderer>().sharedMaterial);
		// Red is hit on all three passes and blue only on the first two, so red ends with 3 hits
		// and blue with 2.
		for (int i = 0; i < 3; i++)
		{
			Hit(red, Ball());
			if (i < 2)
			{
				Hit(blue, Ball());
			}
		}
		Assert.Equal(3, red.hitTaken);
		Park(Ball());
		// A second of frames lets currentHitForAnimation catch up with the 3 hits taken.
		EngineLoop.Run(1f);
		Assert.Equal(3, red.currentHitForAnimation);
		// Too slow, then fast but clockwise: it stays; fast counter-clockwise: it flies off, the blue one with two hits stays.
		Game.Do("drag 520 480 520 460 1");
		Assert.False(red.HasDisappeared());
		Game.Do("drag 320 680 520 480 0.5");
		Assert.False(red.HasDisappeared());
		Game.Do("drag 520 480 320 680 0.5");
		Assert.True(red.HasDisappeared());
		Assert.False(blue.HasDisappeared());
		Game.NoExceptions();
	}

	[Fact]
	public void Collide_gives_no_bounce_and_no_hit_to_a_ball_leaving_a_face()
	{
		Play(1);
		Brick_Breakable brick = Brick<Brick_Breakable>();
		Ball_Base ball = Ball();
		// along is the brick's local x axis in world space, which lies parallel to the faces.
		Vector3 inward = Inward(brick), along = brick.transform.TransformDirection(1f, 0f, 0f);
		// In each of these first four contacts, the heading points away from the brick's centre
		// along Inward: +0.8 going +Inward, -0.8 going -Inward, +0.1 going +Inward, and -0.1 going
		// -Inward with a slant. None of them counts as a hit, and the slanted heading is left
		// untouched.
		Touch(brick, ball, inward * 0.8f, inward);
		Touch(brick, ball, -inward * 0.8f, -inward);
		Touch(brick, ball, inward * 0.1f, inward);
		Touch(brick, ball, -inward * 0.1f, (-inward + along * 0.5f).normalized);
		Assert.Equal(Brick_Breakable.BrickState.NORMAL, brick.brickState);
		Near((-inward + along * 0.5f).normalized, ball.velocityDirection);
		// Only this contact, at +0.1 heading -Inward into the brick, breaks it and turns the ball
		// back outward.
		Touch(brick, ball, inward * 0.1f, -inward);
		Assert.True(brick.HasDisappeared());
		Assert.True(Vector3.Dot(ball.velocityDirection, inward) > 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void Unbreakable_ignores_a_second_contact_within_its_delay()
	{
		Play(1);
		Brick_Unbreakable brick = Brick<Brick_Unbreakable>();
		Ball_Base ball = Ball();
		Vector3 inward = Inward(brick);
		Touch(brick, ball, inward * 0.8f, -inward);
		Near(inward, ball.velocityDirection);
		// Touch resets the heading to -Inward. A second contact straight after the first is
		// ignored, so the ball keeps heading -Inward.
		Touch(brick, ball, inward * 0.8f, -inward);
		Near(-inward, ball.velocityDirection);
		Park(ball);
		// After 0.15 seconds with the ball parked, the delay has passed, and the third contact
		// bounces the ball again.
		EngineLoop.Run(0.15f);
		Touch(brick, ball, inward * 0.8f, -inward);
		Near(inward, ball.velocityDirection);
		Game.NoExceptions();
	}

	[Fact]
	public void Sticky_holds_one_ball_and_releases_it_by_the_nearest_face()
	{
		WallBreaker_Level_GameManager gm = Play(2);
		Brick_Sticky brick = Brick<Brick_Sticky>();
		gm.SpawnBall(Vector3.zero, Vector3.forward);
		Ball_Base first = Ball(0), second = Ball(1);
		Hit(brick, first, -1.6f, 0.3f);
		Assert.Equal(Ball_Base.InfluenceType.STICKY, first.currentInfluence);
		// A ball meeting the held one bounces back along the line between their centres.
		Touch(first, second, -Inward(brick) * 0.3f, Inward(brick));
		Near(-Inward(brick), second.velocityDirection);
		// With one ball already held, the second ball hits the inner face, is not held and bounces
		// to +Inward.
		Hit(brick, second, 1.6f, 0.3f);
		Assert.Equal(Ball_Base.InfluenceType.NONE, second.currentInfluence);
		Near(Inward(brick), second.velocityDirection);
		// The tap releases the first ball through the outer face it arrived by, heading -Inward.
		Tap();
		Assert.Equal(Ball_Base.InfluenceType.NONE, first.currentInfluence);
		Near(-Inward(brick), first.velocityDirection);
		// Held with its centre in the inner half of the depth, it leaves by the inner face.
		Touch(brick, first, Inward(brick) * 0.1f, -Inward(brick));
		Tap();
		Near(Inward(brick), first.velocityDirection);
		Vector3 along = brick.transform.TransformDirection(1f, 0f, 0f);
		// Held 1.5 out along the local x axis, the ball's nearest face is that side, so the
		// release sends it along +along.
		Touch(brick, first, along * 1.5f, -along);
		Tap();
		Near(along, first.velocityDirection);
		// A held ball that meets the golden mushroom bounces off it too.
		Hit(brick, first, -1.6f, 0.3f);
		GoldenMushroom mushroom = Game.Find<GoldenMushroom>();
		// Half a unit before the mushroom on world z, heading +z into it. Its trigger handler is
		// then called directly, as Touch does for bricks.
		first.transform.position = mushroom.transform.position - Vector3.forward * 0.5f;
		first.velocityDirection = Vector3.forward;
		mushroom.OnTriggerEnter(first.GetComponent<Collider>());
		Near(-Vector3.forward, first.velocityDirection);
		Game.NoExceptions();
	}
}
