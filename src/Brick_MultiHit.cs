/*
 * A brick of stacked layers, removed one per hit from the last list entry down to the first. Each
 * hit spawns the current layer's particles, scores that layer's points and lowers
 * currentBrickLayerIndex, whose setter shows only the new top layer. At -1 everything is hidden
 * and HasDisappeared is true. The final hit counts toward the ball's combo and spawns a green
 * disk; earlier hits stop the combo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Brick_ multi hit plusieurs couches pour quel donne plusieurs fois L’impression que ce soit un elem ent actif :: les couches peuvent avoir des points différents quand ceux ci résolvent mais doivent être tous enlevé pour que la brique desparisse.
/// * se fait taper plusieurs coups (2 coups) avant de se détruire
/// </summary>
public class Brick_MultiHit : Brick_Base
{
	[System.Serializable]
	public class BrickLayer
	{
		public GraphicalOnlyGameObject graphics;
		public int pointsGrantedForDestruction;
		public string collisionParticlesPrefabCode;
	}
	
	private int _currentBrickLayerIndex;

	public List<BrickLayer> brickLayers;
	
	public float minimalDurationBetweenTwoTriggerEvent = 0.1f;
	protected float lastTimeTriggerEvent = -100.0f;

	
    public override bool CanDisappear()
    {
        return true;
    }

    public override bool HasDisappeared()
    {
        return currentBrickLayerIndex < 0;
    }

	public  int currentBrickLayerIndex
	{
		get
		{ return _currentBrickLayerIndex; }
		protected set
		{
			// Clamped to -1..Count-1. With three layers the index goes 2, 1, 0, -1 over three
			// hits; an empty list starts at -1, already gone.
			_currentBrickLayerIndex = Mathf.Clamp(value,-1,brickLayers.Count - 1);
			
			if(_currentBrickLayerIndex >= 0)
			{
				for(int i =0; i < brickLayers.Count ; i++)
				{
					if(brickLayers[i].graphics != null)
					{
						if(i == currentBrickLayerIndex)
						{
							brickLayers[i].graphics.Show();
						}
						else
						{
							brickLayers[i].graphics.Hide();
						}
					}
				}
			}
			else
			{
				for(int i =0; i < brickLayers.Count ; i++)
				{
					if(brickLayers[i].graphics != null)
					{
						brickLayers[i].graphics.Hide();
					}
				}
			}
		}
	}
	

	
	protected override void Awake()
	{
		base.Awake();
		currentBrickLayerIndex = brickLayers.Count-1;

		// Trigger-stay events also go to OnTriggerEnter; the time gap in CanCollide keeps them
		// from counting as a new hit each time.
		brickCollider.onTriggerStayDelegate += OnTriggerEnter;
	}
	

	public override bool CanCollide()
	{
		// A hit needs a layer left and more than minimalDurationBetweenTwoTriggerEvent seconds
		// since the last one: with 0.1, hits at 5.00 and 5.05 count once. The -100 start lets the
		// first hit pass.
		return base.CanCollide() && currentBrickLayerIndex >= 0 && Time.time - lastTimeTriggerEvent > minimalDurationBetweenTwoTriggerEvent;
	}
	
	public override void HasCollided(Ball_Base collidingBall = null)
	{
		base.HasCollided(collidingBall);


		lastTimeTriggerEvent = Time.time;
		
		// HasCollided indexes the current layer, so it relies on CanCollide having ensured the
		// index is at least 0.
		if(!string.IsNullOrEmpty(brickLayers[currentBrickLayerIndex].collisionParticlesPrefabCode))
		{
			GameObjectPoolManager.manager.CreateNewInstanceOf(brickLayers[currentBrickLayerIndex].collisionParticlesPrefabCode,_transform.position,_transform.eulerAngles);
		}
		
		
		// Points are read before the decrement, so the score is for the layer just removed;
		// without a ball the multiplier is 1.
		int scoreAdded = brickLayers[currentBrickLayerIndex].pointsGrantedForDestruction;
		
		currentBrickLayerIndex --;
		
		if(currentBrickLayerIndex < 0)
		{
			if(collidingBall != null)
			{
				collidingBall.HitForCombo();
			}

			if(WallBreaker_Level_GameManager.manager != null)
			{
				if(collidingBall != null)
				{
					WallBreaker_Level_GameManager.manager.SpawnGreenDisk(_transform.position,greenDiskBaseRadius + collidingBall.GetGreenDiskRadiusOffset());
				}
				else
				{
					WallBreaker_Level_GameManager.manager.SpawnGreenDisk(_transform.position,greenDiskBaseRadius);
				}
			}
		}
		else
		{
			if(collidingBall != null)
			{
				collidingBall.HitStopCombo();
			}
		}
		
		
		if(WallBreaker_Level_GameManager.manager != null)
		{
			if(collidingBall != null)
			{
				WallBreaker_Level_GameManager.manager.AddScoreForBrick(scoreAdded,collidingBall.GetScoreMultiplier(),this);
			}
			else
			{
				WallBreaker_Level_GameManager.manager.AddScoreForBrick(scoreAdded,1,this);
			}
		}
	}
}
