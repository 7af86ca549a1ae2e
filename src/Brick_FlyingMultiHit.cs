using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Brick_fields fancy flying + multi hit requiert plusier coup (3 coups) pour que celui ci s’envole, lie a couleur
/// *
/// ca tourne et et ca s'envole, c'est tout
/// </summary>
public class Brick_FlyingMultiHit : Brick_Base
{
	public enum BrickState
	{
		INACTIVE,
		NORMAL
	}

	public string colorInitialConfigCode;
	public bool useInitialConfigAtStart = true;

	public float endTransitionTime = -100;
	public int numberOfHitToFly = 3;

	/// <summary>
	/// Rotations speed influence:
	/// For example, if influence is 2:
	/// - try to calculate when the hexagone have its top over the next hexagone at its left or its right
	/// - interpolate the speed of impact with the speed at the left/right hexagone
	/// - interpolate the speed of impact with the "inertial" movement. The "inertial" movement is calculated by computing the speed (according to the position and time)
	/// with candy, it's 5
	/// with web, it's 2
	/// with brickfield it's 2
	/// </summary>
	[Range(1,10)]
	public int influenceOfRotationSpeed = 5;

	/// <summary>
	/// Decreasing of rotating speed
	/// If speed is equal speed*Time.deltaTime each frame
	/// With speed = 100 -> 1 second to reset
	/// </summary>
	public float rotationSpeedDecreasingSpeed = 10;
	public float rotationSpeedMultiplier = 1.0f;
	public float rotationSpeedThresholdToFly = 10.0f;

	public float flyingTopLimit = 10.0f;
	public float maxRotationSpeed = 1080.0f;

	public GraphicalOnlyGameObject graphicsFlyingPart;

	private ElementColor _brickColor;
	
	public BrickState brickState;

	private int _hitTaken;


	public void Start()
	{
		if(ElementColorManager.manager != null && useInitialConfigAtStart)
		{
			// Set in Start, not Awake, so the colour manager exists; skipped when it does not or
			// when colour is set elsewhere.
			brickColor = ElementColorManager.manager.GetColorByName(colorInitialConfigCode);
		}
	}
	

	public ElementColor brickColor
	{
		get
			{ return _brickColor; }
		set
		{
			_brickColor = value;
			// only happen when set by color manager, not when init directly the brick, avoiding getting null (because of Start methods order).
			if(graphicsFlyingPart != null && brickColor != null)
			{
				graphicsFlyingPart.SetSharedMaterial(brickColor.colorMaterial);
			}	
		}
	}

    public override bool CanDisappear()
    {
        return true;
    }

    public override bool HasDisappeared()
    {
        return brickState == BrickState.INACTIVE;
    }

	public int hitTaken
	{
		get
		{ return _hitTaken; }
		protected set
		{
			_hitTaken = value;
		}
	}

	/// <summary>
	/// Animation of the brick when it received hits
	/// </summary>
	[System.Serializable]
	public class AnimationOnHit{
		public string name;
		public string animationClipName;
		public float transitionTimePreAnimation;
		public int numberOfHitToPlay;
	}
	public List<AnimationOnHit> animationsOnHit;
	public int currentHitForAnimation;
	public UnityEngine.Animation brickAnimationComponent;

	protected bool flying = false;
	public float rotationSpeed;
	public Transform rotatingFlyingTransform;



	public AnimationCurve flyingPlan;
	public float flyingTime;


	protected override void Awake()
	{
		base.Awake();
		hitTaken = 0;
		SetState(brickState,true);
		
		GameManager.manager.OnUpdate += ManualUpdate;
	}


	public override void OnDestroy()
	{
		GameManager.manager.OnUpdate -= ManualUpdate;
		
		base.OnDestroy();
	}
	
	protected void SetState(BrickState newState)
	{
		SetState(newState,false);
	}
	
	protected void SetState(BrickState newState,bool forced)
	{
		BrickState oldState = brickState;
		
		if(forced || oldState != newState)
		{
			brickState = newState;
			
			switch(brickState)
			{
			case BrickState.INACTIVE:
				if(!flying)
				{
					graphicsFlyingPart.Hide();
				}
				break;
			case BrickState.NORMAL:
				graphicsFlyingPart.Show();
				graphicsFlyingPart._transform.parent = _transform;
				graphicsFlyingPart._transform.localEulerAngles = Vector3.zero;
				graphicsFlyingPart._transform.localPosition = Vector3.zero;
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
		TakeHit();
	}
	
	protected void ManualUpdate()
	{
		if(flying || brickState == BrickState.NORMAL)
		{
			if(endTransitionTime < Time.time)
			{
				// The animation counter must reach numberOfHitToFly; with no animation step at or
				// below that value, the brick never flies.
				if(currentHitForAnimation >= numberOfHitToFly)
				{
					if(flying)
					{
						flyingTime += Time.deltaTime;
						Vector3 currentPosition = graphicsFlyingPart._transform.localPosition;
						currentPosition.y = flyingPlan.Evaluate(flyingTime);
						graphicsFlyingPart._transform.localPosition = currentPosition;

						if(graphicsFlyingPart._transform.localPosition.y > flyingTopLimit)
						{
							flying = false;
							graphicsFlyingPart.Hide();
						}
					}
					else
					{
						// Unlike the floral brick this compares the signed speed, so only positive
						// rotation launches it.
						if(rotationSpeed > rotationSpeedThresholdToFly)
						{
							flying = true;
							flyingTime = 0.0f;

							graphicsFlyingPart._transform.parent = null;

							SetState(BrickState.INACTIVE);
						}
						else if(bricksManager != null)
						{
							rotationSpeed = bricksManager.inertialSpeed * rotationSpeedMultiplier;
							rotatingFlyingTransform.localEulerAngles = new Vector3(0.0f,0.0f,-bricksManager.positionValueCurrent * rotationSpeedMultiplier);
						}
					}

					if(flying)
					{
						rotatingFlyingTransform.Rotate(new Vector3(0.0f,0.0f,-1.0f), rotationSpeed * Time.deltaTime);
					}
				}
				else
				{
					if(currentHitForAnimation < hitTaken)
					{
						// Lowest unplayed step reached by hitTaken; if none matches, the counter
						// does not move, so hits beyond every step never count toward flying.
						AnimationOnHit newAnimation = animationsOnHit.Where(a=>(currentHitForAnimation < a.numberOfHitToPlay && a.numberOfHitToPlay <= hitTaken)).OrderBy(a=>a.numberOfHitToPlay).FirstOrDefault();
						if(newAnimation != null)
						{
							endTransitionTime = Time.time + newAnimation.transitionTimePreAnimation;
							currentHitForAnimation = newAnimation.numberOfHitToPlay;
							if(brickAnimationComponent != null && brickAnimationComponent.GetClip(newAnimation.animationClipName) != null)
							{
								brickAnimationComponent.Play(newAnimation.animationClipName);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Counted on every collision; CanCollide stops counting once inactive.
	/// </summary>
	public void TakeHit()
	{
		hitTaken += 1;
	}
}
