/*
 * A brick that releases spores once. It starts in its serialized state. When struck while
 * SPORADIC, it switches to NORMAL and calls SpreadSpores with sporeSpreadRadius and
 * sporeLayerIncreaseValue; hits while NORMAL add nothing beyond the base behaviour.
 */
using UnityEngine;

public interface ISporadicElement
{
	void SpreadSpores(float radius = 0.0f, int sporeLayerIncreaseValue = 1);
}

/// <summary>
/// Brick_sporadic producteur de spores mono chromatiques.
/// Brick_none mix avec spores
/// </summary>
public class Brick_Sporadic : Brick_Base
{
	public enum BrickState
	{
		SPORADIC,
		NORMAL
	}
	public GraphicalOnlyGameObject sporadicStateGraphics;
	
	public BrickState brickState;
	

	public int sporeLayerIncreaseValue = 1;
	public float sporeSpreadRadius = 3.0f;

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
			
			sporadicStateGraphics.Hide();
			
			switch(brickState)
			{
			case BrickState.SPORADIC:
				// ballShouldLoseSporesLayerOnImpact is off only in the SPORADIC state, and the
				// SPORADIC graphics are shown only then.
				ballShouldLoseSporesLayerOnImpact = false;
				sporadicStateGraphics.Show();
				break;
			case BrickState.NORMAL:
				ballShouldLoseSporesLayerOnImpact = true;
				break;
			default:
                DebugHelper.LogWarning("brickState should not be default : "+brickState.ToString());
				break;
			}
		}
	}

	public override void HasCollided(Ball_Base collidingBall = null)
	{
		base.HasCollided(collidingBall);

		switch(brickState)
		{
		case BrickState.SPORADIC:
			// Switching to NORMAL here makes the spread a one-time event, since later hits take
			// the NORMAL branch.
			SetState(BrickState.NORMAL);
			SpreadSpores(sporeSpreadRadius,sporeLayerIncreaseValue);
		break;
		case BrickState.NORMAL:
			break;
		default:
            DebugHelper.LogWarning("brickState should not be default : " + brickState.ToString());
			break;
		}

    }
}
