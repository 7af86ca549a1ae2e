/*
 * A single-hit brick that reports itself to the level manager as a golden element when struck. A
 * hit calls GoldenElementHit and switches the brick to INACTIVE, which hides its graphics and
 * makes CanCollide false, so later hits are ignored.
 */
using UnityEngine;

/// <summary>
/// Brick_golden le classique brick mais celui-ci donne un callout de ball pour rajouter des balles a l’écran.
/// </summary>
public class Brick_Golden : Brick_Base, IGoldenElement
{
	public enum BrickState
	{
		INACTIVE,
		NORMAL
	}

	public GraphicalOnlyGameObject graphics;

	public BrickState brickState;


	protected override void Awake()
	{
		base.Awake();
		SetState(brickState,true);
	}
	
	public void SetState(BrickState newState)
	{
		SetState(newState,false);
	}


	public void SetState(BrickState newState,bool forced)
	{
		BrickState oldState = brickState;

		if(forced || oldState != newState)
		{
			brickState = newState;

			// Graphics are hidden first and shown again only for NORMAL, so every other state
			// leaves them hidden.
			graphics.Hide();
			
			switch(brickState)
			{
			case BrickState.INACTIVE:
				break;
			case BrickState.NORMAL:
				graphics.Show();
				break;
			default:
                DebugHelper.LogWarning("brickState should not be default");
				break;
			}
		}
	}
	
	public override bool CanCollide()
	{
		return base.CanCollide() && brickState == BrickState.NORMAL;
	}
	
	public override void HasCollided(Ball_Base collidingBall = null)
	{
		base.HasCollided(collidingBall);

		if(WallBreaker_Level_GameManager.manager != null)
		{
			WallBreaker_Level_GameManager.manager.GoldenElementHit(this);
		}

		SetState(BrickState.INACTIVE);
	}
}
