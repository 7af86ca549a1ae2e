/*
 * A brick that takes one hit: while NORMAL it collides and shows its graphics, and one successful
 * hit turns it INACTIVE, hiding them and counting as disappeared.
 */
using UnityEngine;

public class Brick_Breakable : Brick_Base {

	public enum BrickState
	{
		INACTIVE,
		NORMAL,
	}
	public GraphicalOnlyGameObject normalStateGraphics;
	public BrickState brickState = BrickState.INACTIVE;
	

	#region MonoBehavior

	public override bool CanDisappear()
	{
    	return true;
	}

	public override bool HasDisappeared()
	{
    	return brickState == BrickState.INACTIVE;
	}

	protected override void Awake()
	{
		base.Awake();
    	// Forced so the graphics match the serialized state even when it equals the current one.
    	SetState(brickState,true);
	}
	#endregion MonoBehavior

	#region Accessors 

	public void SetState(BrickState newState)
	{
		SetState(newState,false);
	}

	public void SetState(BrickState newState, bool forced)
	{
		BrickState oldState = brickState;
		if(forced || oldState != newState)
		{
			brickState = newState;
			// Hiding first leaves nothing visible for INACTIVE.
			normalStateGraphics.Hide();
			switch(brickState)
			{
				case BrickState.INACTIVE:break;
				case BrickState.NORMAL:normalStateGraphics.Show();break;
				default:DebugHelper.LogWarning("brickState should not be default");break;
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
		SetState(BrickState.INACTIVE);
	}
	#endregion Accessors
}
