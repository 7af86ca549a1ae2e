using UnityEngine;
using System;

/// <summary>
/// The scene's game manager: one per scene, reachable through <c>manager</c>. Its Update,
/// FixedUpdate and LateUpdate raise events, so bricks, balls and elements run their custom
/// updates in the order they subscribed. Init runs once, from its Start.
/// </summary>
public class GameManager : MonoBehaviour_CustomBase
{
	/// <summary>The last GameManager that woke; never cleared, so late unsubscriptions still work.</summary>
	public static GameManager manager;

	#region Events
	public event Action OnUpdate;
	public event Action OnFixedUpdate;
	public event Action OnLateUpdate;
	#endregion Events

	#region MonoBehaviour

	protected void Awake()
	{
		manager = this;
	}

	protected void Start()
	{
		Init();
	}

	/// <summary>
	/// Starts the game of the scene; called once from Start. Subclasses start their level here.
	/// </summary>
	protected virtual void Init()
	{
	}

	// Each event is raised from a copy, so a handler may unsubscribe itself during the call.
	protected virtual void Update()
	{
		Action handlers = OnUpdate;
		if(handlers != null)
		{
			handlers();
		}
	}

	protected virtual void FixedUpdate()
	{
		Action handlers = OnFixedUpdate;
		if(handlers != null)
		{
			handlers();
		}
	}

	protected virtual void LateUpdate()
	{
		Action handlers = OnLateUpdate;
		if(handlers != null)
		{
			handlers();
		}
	}
	#endregion MonoBehaviour
}
