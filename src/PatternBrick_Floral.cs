using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Brickfields mur champis floral :: possédant toutes les caractéristiques de brick, l’hexagone devient quand il reçoit  x spores monochromatiques
/// un floral, se détourne fait apparaître une décoration très fleuri augmente le score de multiplicateur
/// *
/// également le floral ça s’aspoures (plus tack a,e que le multi hit donc on peut pas faire la différence multi hit classique et floral au point de vue de la bille)
/// </summary>
public class Brick_Floral : Brick_Base, ISporeCollector
{
	public float endTransitionTime = -100;
	public float currentSporeForAnimation = -1;
	public float amountOfSporeToFly = 1;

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

	public enum BrickState
	{
		INACTIVE,
		NORMAL
	}

	public GraphicalOnlyGameObject graphicsFlyingPart;

	public BrickState brickState;

	private float _sporeTaken;

	void ISporeCollector.TakeSpores(int amount)
	{
		// Spores only accumulate; the update loop turns the total into animations and flight.
		sporeTaken += amount;
	}

	public void Start()
	{
    }

    public override bool CanDisappear()
    {
        return true;
    }

    public override bool HasDisappeared()
    {
        return brickState == BrickState.INACTIVE;
    }

	public float sporeTaken
	{
		get
		{ return _sporeTaken; }
		protected set
		{
			_sporeTaken = value;
		}
	}

	/// <summary>
	/// Animation of the brick when it received spores
	/// </summary>
	[System.Serializable]
	public class AnimationOnHit{
		public string name;
		public string animationClipName;
		public float transitionTimePreAnimation;
		public int amountOfSporeToPlay;
	}
	public List<AnimationOnHit> animationsOnHit;
	public UnityEngine.Animation brickAnimationComponent;

	protected bool flying = false;
	public float rotationSpeed;
	public Transform rotatingFlyingTransform;



	public AnimationCurve flyingPlan;
	public float flyingTime;


	protected override void Awake()
	{
		base.Awake();
		sporeTaken = 0;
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
		
	protected void ManualUpdate()
	{
		// While not flying, rotation follows the bricks manager so the graphic turns with the
		// field.
		if(!flying && bricksManager != null)
		{
			rotationSpeed = bricksManager.inertialSpeed * rotationSpeedMultiplier;
			rotatingFlyingTransform.localEulerAngles = new Vector3(0.0f,0.0f,-bricksManager.positionValueCurrent * rotationSpeedMultiplier);
		}

		if(flying || brickState == BrickState.NORMAL)
		{
			if(endTransitionTime < Time.time)
			{
				// Flight only starts once the animation counter, not the raw spore total, has
				// reached amountOfSporeToFly.
				if(currentSporeForAnimation >= amountOfSporeToFly)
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
						// Uses the absolute speed, so turning either way fast enough launches it.
						if(Mathf.Abs(rotationSpeed) > rotationSpeedThresholdToFly)
						{
							flying = true;
							flyingTime = 0.0f;

							// Unparented so the flying part keeps moving after the brick turns
							// inactive.
							graphicsFlyingPart._transform.parent = null;

							SetState(BrickState.INACTIVE);
						}
					}

					if(flying)
					{
						rotatingFlyingTransform.Rotate(new Vector3(0.0f,0.0f,-1.0f), rotationSpeed * Time.deltaTime);
					}
				}
				else
				{
					if(currentSporeForAnimation < sporeTaken)
					{
						// Picks the lowest step not yet played that the spore total has reached,
						// so steps play one at a time in order, each waiting out its transition
						// time.
						AnimationOnHit newAnimation = animationsOnHit.Where(a=>(currentSporeForAnimation < a.amountOfSporeToPlay && a.amountOfSporeToPlay <= sporeTaken)).OrderBy(a=>a.amountOfSporeToPlay).FirstOrDefault();
						if(newAnimation != null)
						{
							endTransitionTime = Time.time + newAnimation.transitionTimePreAnimation;
							currentSporeForAnimation = newAnimation.amountOfSporeToPlay;
							if(brickAnimationComponent != null && brickAnimationComponent.GetClip(newAnimation.animationClipName) != null)
							{
								brickAnimationComponent.Play(newAnimation.animationClipName);
							}
						}
						else
						{
							// No step is in range, so the counter jumps to the total and the
							// update stops searching until more spores arrive.
							currentSporeForAnimation = sporeTaken;
						}
					}
				}
			}

		}
	}
}
