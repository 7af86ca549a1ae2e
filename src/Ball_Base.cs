/*
 * Moves a ball on the horizontal plane and bounces it off surfaces and other balls. It also tracks
 * the ball's spin, its hit combo and its stack of spore layers. Start wires the trigger callback
 * and sets the initial heading and layer, then calls OnEnable so ManualUpdate and ManualLateUpdate
 * are registered on the game manager's update events; no per-frame work runs before that. Each
 * update moves the ball, or hands movement to the current influence's callback. It then settles
 * spore gain and loss and spins the graphics, and the late update re-levels the graphics parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Ball_Base : MonoBehaviour_CustomBase, ISporeCollector
{

    #region Class Custom Start

	#region Events

	/// <summary>
	/// Raised when HitForCombo or HitStopCombo changes currentComboDataIndex; a hit that leaves the
	/// tier unchanged does not raise it.
	/// </summary>
	public event Action onComboDataIndexChange;

	#endregion

	/// <summary>
	/// Unity calls OnEnable before Start, while hasBeenInitialized is still false, so the first
	/// registration comes from Start's explicit call and later re-enables register here directly.
	/// useFixedUpdate must not change while enabled, because OnDisable removes from the event
	/// chosen by its current value.
	/// </summary>
	public virtual void OnEnable()
	{
		if(hasBeenInitialized)
		{
			if(useFixedUpdate)
			{
				GameManager.manager.OnFixedUpdate += ManualUpdate; //Custom Fixed Update
			}
			else
			{
				GameManager.manager.OnUpdate += ManualUpdate; //Custom Update
			}
			GameManager.manager.OnLateUpdate += ManualLateUpdate; //Custom Late Update
		}
	}
	
	/// <summary>
	/// Removing a handler that was never added is a no-op for C# delegates, so disabling before
	/// Start ran changes nothing.
	/// </summary>
	public virtual void OnDisable()
	{
		if(useFixedUpdate)
		{
			GameManager.manager.OnFixedUpdate -= ManualUpdate; //Custom Fixed Update
		}
		else
		{
			GameManager.manager.OnUpdate -= ManualUpdate; //Custom Update
		}
		GameManager.manager.OnLateUpdate -= ManualLateUpdate; //Custom Late Update
	}

	/// <summary>
	/// Repeats the OnDisable removals; a second removal of an absent handler does nothing, so
	/// destroying an already disabled ball adds no effect.
	/// </summary>
	public virtual void OnDestroy()
	{
		if(useFixedUpdate)
		{
			GameManager.manager.OnFixedUpdate -= ManualUpdate; //Custom Fixed Update
		}
		else
		{
			GameManager.manager.OnUpdate -= ManualUpdate; //Custom Update
		}
		GameManager.manager.OnLateUpdate -= ManualLateUpdate; //Custom Late Update
	}

	/// <summary>
	/// Set at the end of Start and gates OnEnable, so updates never run before sporeGenerators
	/// exists.
	/// </summary>
	protected bool hasBeenInitialized = false;
	/// <summary>
	/// Order matters: the layer index setter shows or hides layer graphics, and sporeGenerators
	/// must exist before ManualUpdate_Spores first runs, so both precede the flag and the OnEnable
	/// call.
	/// </summary>
	public virtual void Start() // INIT
	{
		InitCollisions();

		if(initRandomMovementAtStart)
		{
			InitRandomMovement();
		}

		// The count becomes an index, so 0 initial layers gives -1, meaning no layer shown.
		currentSporeLayerIndex = initialNumberOfSporeLayer-1;
		sporeGenerators = new List<ISporeGenerator>();

		hasBeenInitialized = true;
		OnEnable(); //Call On enable for pool activation of disabled custom MonoBehaviour
	}

	#endregion Class Custom Start

	#region Class Custom Update

	/// <summary>
	/// Runs from the fixed or the normal update event depending on useFixedUpdate when the ball was
	/// enabled.
	/// </summary>
	public virtual void ManualUpdate() // UPDATE
	{
		ManualUpdate_Move();
		ManualUpdate_Spores();
		ManualUpdate_Rotation();
	}

	/// <summary>
	/// Runs after the update events, so the graphics parent is re-levelled after this frame's
	/// movement and parenting changes.
	/// </summary>
	public virtual void ManualLateUpdate() // LATE UPDATE
	{
		ManualLateUpdate_Rotation();
	}

	#endregion Class Custom Update

	#region Move

	public bool initRandomMovementAtStart = true;
	/// <summary>
	/// Picks both the update event the ball registers on and how NormalMove applies motion:
	/// Rigidbody.MovePosition or Transform.Translate.
	/// </summary>
	public bool useFixedUpdate = true;

	private Vector3 _velocityDirection;
	/// <summary>
	/// The setter drops the y component, keeping motion on the XZ plane; it does not normalize, so
	/// the vector's length scales each step.
	/// </summary>
	public Vector3 velocityDirection
	{
		get
		{
			return _velocityDirection;
		}
		set
		{
			_velocityDirection = new Vector3(value.x,0f,value.z);
		}
	}

	/// <summary>
	/// Distance for one tick; inside FixedUpdate Unity's Time.deltaTime returns the fixed timestep.
	/// Example: speed 5 at 0.02 s gives 0.1 units.
	/// </summary>
	public float GetStepValue()
	{
		return Time.deltaTime*speed;
	}

	/// <summary>
	/// The influence's callback replaces the normal move only when an influence is active and a
	/// callback was supplied; an influence set with a null callback still moves normally.
	/// </summary>
	public virtual void ManualUpdate_Move()
	{

		if(!underInfluence || InfluencedMove == null)
		{
		 	NormalMove();
		}
		else
		{
			InfluencedMove.Invoke(this);
		}
	}

	public virtual void NormalMove()
	{
		Vector3 realMove = velocityDirection*GetStepValue();

		if(useFixedUpdate)
		{
		  	_rigidbody.MovePosition(realMove+_transform.position);
		}
		else
		{
		   	_transform.Translate(realMove);
		}
	}

	public virtual void InitRandomMovement()
	{
		// Float Random.Range gives an angle in radians, so the resulting heading is a unit vector
		// in XZ.
		float angle = UnityEngine.Random.Range(0,Mathf.PI*2);
		velocityDirection = new Vector3(Mathf.Cos(angle),0F,Mathf.Sin(angle));
	}

	#endregion Move

	#region Wheel

	public Transform directionIndicator;
	protected float _wheelRotationSpeed = 0f;
	/// <summary>
	/// Reads zero unless under WHEEL, so a stored value never feeds spore spreading once the
	/// influence ends.
	/// </summary>
	public float wheelRotationSpeed
	{
		get
		{
			if(currentInfluence == InfluenceType.WHEEL)
			{
				return _wheelRotationSpeed;
			}
			return 0f;
		}
		protected set
		{
			_wheelRotationSpeed = value;
		}
	}

	/// <summary>
	/// Turns the heading by inertialSpeed * inertialSpeedAngleMultiplier * deltaTime degrees about
	/// the up axis, only under WHEEL. Example: inertialSpeed 2, multiplier 50, deltaTime 0.02 gives
	/// 2 degrees, and wheelRotationSpeed becomes 2 / 0.02 = 100 degrees per second. Vector3.Angle
	/// is unsigned, so that speed is never negative, and the guard avoids dividing by a zero
	/// deltaTime. Every other case zeroes the stored speed.
	/// </summary>
	public void WheelRotation(float inertialSpeed = 0)
	{
		Vector3 veloBefore = velocityDirection;
		if(currentInfluence == InfluenceType.WHEEL && inertialSpeedAngleMultiplier != 0 && inertialSpeed != 0)
		{
			velocityDirection = Quaternion.AngleAxis(inertialSpeed * inertialSpeedAngleMultiplier * Time.deltaTime, Vector3.up) * velocityDirection;
			wheelRotationSpeed = Vector3.Angle(veloBefore,velocityDirection) / (Time.deltaTime > 0 ? Time.deltaTime : 1);
			if(directionIndicator != null && velocityDirection != Vector3.zero)
			{
				directionIndicator.rotation = Quaternion.LookRotation(velocityDirection);
			}
		}
		else
		{
			wheelRotationSpeed = 0;
		}

	}

	public Transform rotatingTransformParent;

	public Transform rotatingTransform;
	private float _rotationSpeed = 0f;
	public float rotationSpeedMultiplier = 10f;
	public float maxRotationSpeed = 720f;
	public float inertialSpeedAngleMultiplier = 50f;

	/// <summary>
	/// One-off spin of the graphics; like ManualUpdate_Rotation it needs both transforms assigned.
	/// </summary>
	public void RotateGraphics(float angleInDegrees)
	{
		if(rotatingTransform != null && rotatingTransformParent != null)
		{
			rotatingTransform.Rotate(Vector3.up,angleInDegrees,Space.Self);
		}
	}
	/// <summary>
	/// Degrees per second applied to rotatingTransform each update, held within plus or minus
	/// maxRotationSpeed, 720 by default.
	/// </summary>
	public float rotationSpeed
	{
		get
		{
			return _rotationSpeed;
		}
		set
		{
			_rotationSpeed = Mathf.Clamp(value,-maxRotationSpeed,maxRotationSpeed);// Clamp here completely random 
		}
	}

	public void ManualUpdate_Rotation()
	{
		if(rotatingTransform != null && rotatingTransformParent != null)
		{
			rotatingTransform.Rotate(Vector3.up,rotationSpeed * Time.deltaTime,Space.Self);
		}
	}

	/// <summary>
	/// Resets the graphics parent's world rotation each late update, so the visible spin is only
	/// rotatingTransform's own. While STICKY the ball is parented elsewhere and the parent keeps
	/// its orientation.
	/// </summary>
	public void ManualLateUpdate_Rotation()
	{
		if(currentInfluence != InfluenceType.STICKY && rotatingTransformParent != null)
		{
			rotatingTransformParent.eulerAngles = Vector3.zero;
		}
	}

	public enum InfluenceType // No need Nature for Sticky Magnetized and Wheel since the ball is already in contact of the object when being under influence 
	{
		NONE,
		STICKY, // Projectile state
		ORBITAL, //Attach a ball to an orbit
		WHEEL, // Bounce on wheels and give some wheel momentum
		MAGNETIZER // Attract the ball toward the object 
	}


	/// <summary>
	/// Adds spin from a moving surface; the sign of the cross product's y follows which way the
	/// surface moves relative to the heading. Example: velocity (1,0,0), effectDirection (0,0,1),
	/// inertialSpeed 2 and multiplier 10 give cross((1,0,0),(0,0,-2)).y = 2, adding 20 degrees per
	/// second.
	/// </summary>
	public virtual void WallMovementEffect(Vector3 effectDirection,float inertialSpeed) 
	{
		rotationSpeed += Vector3.Cross(velocityDirection,-effectDirection*inertialSpeed).y * rotationSpeedMultiplier;
	}
	#endregion Rotation

	#region Speed

	[Range(0f,1f)]
	public float targetSpeedLerp = 0.2f;
	public float targetSpeed = 1F;
	public float targetSpeedMinMultiplier = 1f;
	public float targetSpeedMaxMultiplier = 1f;
	protected float _speed = 1F;

	public float speed
	{
		get
		{
			return _speed;
		}
		protected set
		{
			_speed = value;
		}
	}

	/// <summary>
	/// Limits the request to targetSpeed times the min and max multipliers; with both at 1 any
	/// request yields exactly targetSpeed. Bounces set speed by lerp and do not pass through this
	/// clamp.
	/// </summary>
	public void SetSpeed(float newSpeed)
	{
		speed = Mathf.Clamp(newSpeed,targetSpeedMinMultiplier*targetSpeed,targetSpeedMaxMultiplier*targetSpeed);
	}

	#endregion

	#region Bounce

	public virtual void BounceOnNormal(Vector3 normalOfReflectPlan)
	{
		BounceOnNormal(normalOfReflectPlan,true);
	}

	/// <summary>
	/// Reflects the heading about the normalized plane normal, optionally spreads spores at the
	/// impact radius, then eases speed toward targetSpeed unless STICKY. A spread clears
	/// sporeVariation and drops a layer.
	/// </summary>
	public virtual void BounceOnNormal(Vector3 normalOfReflectPlan,bool impactEffect)
	{
		velocityDirection = Vector3.Reflect(velocityDirection, normalOfReflectPlan.normalized);
		if(impactEffect)
		{
			SpreadSpores(spreadRadiusAtimpact);
		}
		if(currentInfluence != InfluenceType.STICKY)
		{
			speed = Mathf.Lerp(speed,targetSpeed,targetSpeedLerp);
		}
	}

	/// <summary>
	/// Defaults to no impact spread, unlike the one-argument BounceOnNormal, which spreads.
	/// </summary>
	public virtual void BounceToDirection(Vector3 newDirection)
	{
		BounceToDirection(newDirection,false);
	}

	public virtual void BounceToDirection(Vector3 newDirection, bool impactEffect)
	{
		velocityDirection = newDirection.normalized;
		if(impactEffect)
		{
			SpreadSpores(spreadRadiusAtimpact);
		}
		if(currentInfluence != InfluenceType.STICKY)
		{
			speed = Mathf.Lerp(speed,targetSpeed,targetSpeedLerp);
		}
	}

	#endregion Bounce

	#region Influence

	public bool underInfluence
	{
		get
		{
			return currentInfluence != InfluenceType.NONE;
		}
	}

	private InfluenceType _currentInfluence = InfluenceType.NONE;
	public InfluenceType currentInfluence
	{
		get
		{
			return _currentInfluence;
		}
		set
		{
			_currentInfluence = value;
		}
	}


	protected Action<Ball_Base> InfluencedMove = null;
	protected IBallInfluence iBallInfluence = null;


	/// <summary>
	/// Accepts only when an influence object and a non-NONE type are given and the ball is free, or
	/// when the new type is STICKY and the current one is not. STICKY thus overrides every other
	/// influence, but nothing overrides STICKY. The old influence is released first, which unsticks
	/// the ball and clears its callback. Then the new type, callback and owner are stored, and the
	/// owner is notified last.
	/// </summary>
	public void TryToPutUnderInfluence(InfluenceType newInfluenceType = InfluenceType.NONE, Action<Ball_Base> newInfluencedMove_Update = null, Transform transformToStickTo = null,IBallInfluence influenceObject = null)
	{
		if(influenceObject != null && newInfluenceType != InfluenceType.NONE)
		{
			if(!underInfluence || ( currentInfluence != InfluenceType.STICKY && newInfluenceType == InfluenceType.STICKY))
			{
				if(iBallInfluence != null)
				{
					TryToFreeFromInfluence(iBallInfluence);
				}
				currentInfluence = newInfluenceType;
				InfluencedMove = newInfluencedMove_Update;
				iBallInfluence = influenceObject;
				
				if(transformToStickTo != null)
				{
					StickToTransform(transformToStickTo);
				}

				iBallInfluence.AddBallUnderInfluence(this);
			}
		}
		
	}

	/// <summary>
	/// Only the influence currently holding the ball can release it; any other object, or null,
	/// only logs a warning.
	/// </summary>
	public void TryToFreeFromInfluence(IBallInfluence oldBallInfluence)
	{
		if(oldBallInfluence != null && oldBallInfluence == iBallInfluence)
		{
			currentInfluence = InfluenceType.NONE;
			
			InfluencedMove = null;
			
			Unstick();

			iBallInfluence.RemoveBallUnderInfluence(this);
			iBallInfluence = null;
		}
		else
		{
			Debug.LogWarning("Trying to free already free ball");
		}
	}

	/// <summary>
	/// Zeroes both spin sources, so a stuck ball neither drains spores through spin nor turns its
	/// graphics.
	/// </summary>
	protected virtual void StickToTransform(Transform transformToStickTo)
	{
		_transform.parent = transformToStickTo;
		wheelRotationSpeed = 0f;
		rotationSpeed = 0f;
	}

	/// <summary>
	/// Captures the world rotation inherited from the parent before detaching, then zeroes the
	/// local rotation. The captured angles are applied to rotatingTransform, so the orientation
	/// carries over to the graphics instead of the root.
	/// </summary>
	protected virtual void Unstick()
	{
		Vector3 eulerAngles = _transform.eulerAngles;
		_transform.parent = null;
		_transform.localEulerAngles = Vector3.zero;

		if(rotatingTransform != null)
		{
			rotatingTransform.Rotate(eulerAngles);
		}

		if(rotatingTransformParent != null)
		{
			rotatingTransformParent.eulerAngles = Vector3.zero;
		}
	}

	#endregion

	#region Colliders

	public ColliderMessageDelegate ballCollider;

	protected virtual void InitCollisions()
	{
		if(ballCollider != null)
		{
			ballCollider.onTriggerEnterDelegate += OnBallTriggerEnter;
		}
	}

	/// <summary>
	/// Acts only when the other ball moves toward this one, that is, its velocity has a negative
	/// dot with the vector from this ball to it. Both balls then bounce off the centre-to-centre
	/// line in opposite directions without impact spores, and both lose their combo.
	/// </summary>
	public virtual void OnBallTriggerEnter(Collider other) 
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Ball"))
		{
			Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();

			if(DebugHelper.AssertNotNull(collidingBall,"collidingBall","Ball_Base",this))
			{
				Vector3 normalReflectPlan = collidingBall._transform.position - _transform.position;

				if(Vector3.Dot(collidingBall.velocityDirection,normalReflectPlan)<0)
				{
					collidingBall.BounceOnNormal(normalReflectPlan,false);
					collidingBall.HitStopCombo();
					BounceOnNormal(-normalReflectPlan,false);
					HitStopCombo();
				}

			}
		}
	}

	#endregion

	#region Combo

	public List<ComboData> comboDatas = new List<ComboData>();
	[System.Serializable]
	public class ComboData
	{
		public int numberOfHitNeeded;
		public float greenDiskRadiusOffset;
		public int scoreMultiplier = 1;
	}
	protected int numberOfComboHits = 0;
	protected int currentComboDataIndex = -1;
	public ParticleSystem comboParticleSystem;

	/// <summary>
	/// Rebuilds the tier on each hit by scanning comboDatas in order and stopping at the first
	/// unmet threshold, so entries must be sorted by numberOfHitNeeded. Example: thresholds 2, 5
	/// and 10 with 6 hits give index 1; one hit gives -1. Particles play on every hit once a tier
	/// is reached.
	/// </summary>
	public void HitForCombo()
	{
		numberOfComboHits++;
		int oldComboDataIndex = currentComboDataIndex;
		currentComboDataIndex = -1;
		for (int i = 0; i < comboDatas.Count; i++) 
		{
			if(comboDatas[i].numberOfHitNeeded <= numberOfComboHits)
			{
				currentComboDataIndex = i;
			}
			else
			{
				break;
			}
		}

		if(oldComboDataIndex != currentComboDataIndex && onComboDataIndexChange != null)
		{
			onComboDataIndexChange.Invoke();
		}

		if(currentComboDataIndex >=0 && comboParticleSystem != null)
		{
			comboParticleSystem.Play();
		}
	}
	/// <summary>
	/// The event fires only if a tier was active; particles are stopped whether or not they were
	/// playing.
	/// </summary>
	public void HitStopCombo()
	{
		numberOfComboHits = 0;
		int oldComboDataIndex = currentComboDataIndex;
		currentComboDataIndex = -1;

		if(oldComboDataIndex != currentComboDataIndex && onComboDataIndexChange != null)
		{
			onComboDataIndexChange.Invoke();
		}

		if(comboParticleSystem != null)
		{
			comboParticleSystem.Stop();
		}
	}
	
	public int GetCurrentComboDataIndex()
	{
		return currentComboDataIndex;
	}

	/// <summary>
	/// Index -1 or out of range gives neutral values: offset 0 here and multiplier 1 in
	/// GetScoreMultiplier.
	/// </summary>
	public float GetGreenDiskRadiusOffset()
	{
		if(0<=currentComboDataIndex && currentComboDataIndex<comboDatas.Count)
		{
			return comboDatas[currentComboDataIndex].greenDiskRadiusOffset;
		}
		return 0f;
	}

	public int GetScoreMultiplier()
	{
		if(0<=currentComboDataIndex && currentComboDataIndex<comboDatas.Count)
		{
			return comboDatas[currentComboDataIndex].scoreMultiplier;
		}
		return 1;
	}
	#endregion

	#region Spores

	public int initialNumberOfSporeLayer = 0;
	/// <summary>
	/// -1 means no layer; otherwise layers 0 through this index are shown.
	/// </summary>
	private int _currentSporeLayerIndex = 0;
	/// <summary>
	/// Accumulated pressure toward gaining a layer (positive) or losing one (negative); reset to
	/// zero whenever a layer is gained or spread.
	/// </summary>
	protected float sporeVariation = 0f;
	[System.Serializable]
	public class SporeLayer
	{
		public GraphicalOnlyGameObject graphics;
		public float activationThreshold;
		public float desactivationThreshold;
	}
	public List<SporeLayer> sporeLayers = new List<SporeLayer>();
	/// <summary>
	/// Created in Start, so AddGenerator and RemoveGenerator need Start to have run.
	/// </summary>
	protected List<ISporeGenerator> sporeGenerators;

	/// <summary>
	/// Rate per second at which sporeVariation returns to zero when no generator and no fast spin
	/// act on it.
	/// </summary>
	public float sporeVariationEquilibriumSpeed = 1f;

	public float minRotationSpeedToSpreadSpore = 50f;
	public float maxRotationSpeedToSpreadSpore = 150f;

	public float spreadZoneRadiusAtMinRotation = 3f;
	public float spreadZoneRadiusAtMaxRotation = 10f;

	[Range(0f,5f)]
	public float spreadingValueVariationAtMinRotationSpeed = 0.5f;
	[Range(0f,5f)]
	public float spreadingValueVariationByRotationSpeedOverMineRotationSpeed = 0.01f;

	public GameObject sporeSpreadPrefab = null;
	
	[ContextMenu("Show SporeLayers")]
	public virtual void ShowSporeLayers()
	{
		for(int i=0;i<sporeLayers.Count;i++)
		{
			SporeLayer layer = sporeLayers[i];
			layer.graphics.Show();
		}
	}
	
	[ContextMenu("Hide SporeLayers")]
	public virtual void HideSporeLayers()
	{
		for(int i=0;i<sporeLayers.Count;i++)
		{
			SporeLayer layer = sporeLayers[i];
			layer.graphics.Hide();
		}
	}

	/// <summary>
	/// Rejects duplicates, so each generator contributes once per update.
	/// </summary>
	public bool AddGenerator(ISporeGenerator sporeGenerator)
	{
		if(!sporeGenerators.Contains(sporeGenerator))
		{
			sporeGenerators.Add(sporeGenerator);	
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool RemoveGenerator(ISporeGenerator sporeGenerator)
	{
		if(sporeGenerators.Contains(sporeGenerator))
		{
			sporeGenerators.Remove(sporeGenerator);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// The index setter clamps the result to the range from -1 to the layer count minus 1, so a
	/// step past either end is absorbed.
	/// </summary>
	public void TakeSpores(int amount) // Expected to be -1 or 1
	{ 
		sporeVariation = 0;
		currentSporeLayerIndex += amount;
	}

	/// <summary>
	/// Every assignment re-syncs all layer graphics: entries up to the index are shown, later ones
	/// hidden, and entries without graphics skipped. Example: 3 layers and a value of 5 clamp to 2
	/// and show all three.
	/// </summary>
	public int currentSporeLayerIndex
	{
		get
		{
			return _currentSporeLayerIndex;
		}
		protected set
		{
			_currentSporeLayerIndex = Mathf.Clamp(value,-1,sporeLayers.Count-1);
			for(int i=0;i<sporeLayers.Count;i++)
			{
				SporeLayer spore = sporeLayers[i];
				if(spore.graphics != null)
				{
					if(i <= _currentSporeLayerIndex)
					{
						spore.graphics.Show();
					}
					else
					{
						spore.graphics.Hide();
					}
				}
			}
		}
	}

	/// <summary>
	/// Per tick, generators add their deltas and spin above minRotationSpeedToSpreadSpore drains
	/// the value. Only when neither applies does it decay toward zero. It is then kept from pushing
	/// past the top or bottom layer, and the thresholds decide a gain or a spread.
	/// </summary>
	public void ManualUpdate_Spores()
	{
		bool setVariationToZero = true;

		for(int i=0;i<sporeGenerators.Count;i++) 
		{
			sporeVariation += sporeGenerators[i].GetDeltaSporeValue(this);
			setVariationToZero = false;
		}

		float absoluteRotationSpeed = Mathf.Abs(wheelRotationSpeed+rotationSpeed);
		if( absoluteRotationSpeed > minRotationSpeedToSpreadSpore )
		{
			// Drain grows linearly with spin above the minimum: with the defaults 0.5, 0.01 and
			// 50, spin 100 drains 0.5 + 0.01 * 50 = 1 per second.
			sporeVariation -= (spreadingValueVariationAtMinRotationSpeed + spreadingValueVariationByRotationSpeedOverMineRotationSpeed * (absoluteRotationSpeed-minRotationSpeedToSpreadSpore))* Time.deltaTime;
			setVariationToZero = false;
		}

		if(setVariationToZero)
		{
			if(sporeVariation>0)
			{
				sporeVariation = Mathf.Max(0, sporeVariation-Time.deltaTime*sporeVariationEquilibriumSpeed);
			}
			else
			{
				sporeVariation = Mathf.Min(0, sporeVariation+Time.deltaTime*sporeVariationEquilibriumSpeed);
			}
		}

		bool isMax = ( currentSporeLayerIndex>=sporeLayers.Count-1 );
		bool isMin = ( currentSporeLayerIndex<=-1 );

		if(isMax)
		{
			sporeVariation = Mathf.Min(sporeVariation,0);
		}
		if(isMin)
		{
			sporeVariation = Mathf.Max(sporeVariation,0);
		}

		// The next layer's activationThreshold decides a gain; isMax guards the index + 1 lookup.
		if(!isMax && sporeVariation>=sporeLayers[currentSporeLayerIndex+1].activationThreshold)
		{
			TakeSpores(1);
		}
		
		// Reads the index after any gain above, whose TakeSpores already reset sporeVariation to
		// zero; isMin guards the lookup at -1.
		if(!isMin && sporeVariation<=sporeLayers[currentSporeLayerIndex].desactivationThreshold)
		{

			//The Radius will vary betwen a min and max when the speed varies
			float radius = Mathf.Lerp(spreadZoneRadiusAtMinRotation,spreadZoneRadiusAtMaxRotation,Mathf.InverseLerp(minRotationSpeedToSpreadSpore,maxRotationSpeedToSpreadSpore,Mathf.Clamp(absoluteRotationSpeed,minRotationSpeedToSpreadSpore,maxRotationSpeedToSpreadSpore)));

			// With the defaults, spin 100 gives InverseLerp 0.5 and radius 6.5; spin at or below
			// 50 gives 3 and at or above 150 gives 10.
			SpreadSpores(radius);
		}
	}

	/// <summary>
	/// Always clears sporeVariation, but drops a layer and spreads only when the ball holds one, at
	/// index 0 or above.
	/// </summary>
	protected void SpreadSpores(float spreadRadius)
	{	
		sporeVariation = 0f;
		if(currentSporeLayerIndex>=0)
		{
			currentSporeLayerIndex --;
			// Each collector in range gains exactly one layer, whatever the radius.
			WallBreaker_Level_GameManager.manager.bricksManager.SpreadSpores(_transform.position, spreadRadius, 1, sporeSpreadPrefab);
		}
	}

	/// <summary>
	/// Radius used by bounces that request an impact effect.
	/// </summary>
	[Range(0.1f,10f)]
	public float spreadRadiusAtimpact = 3f;
	#endregion

}
