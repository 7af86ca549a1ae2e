using UnityEngine;

/// <summary>
/// Brick_none c’est le sticky mais celui-ci ne se generate pas a sa destructoin
/// </summary>
public class Brick_None : Brick_Base
{
	public override bool CanCollide()
	{
		// Balls never collide with this brick.
		return false;
	}
}
