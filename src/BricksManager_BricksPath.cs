using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A row of bricks along a SmoothPath. Each brick sits at its own position plus the path's current
/// offset (the wall's position times inputSpeedMultiplier, plus personnalOffset), its local X along
/// the path, its local Z across it.
/// </summary>
public class BricksManager_BricksPath : MonoBehaviour_CustomBase
{
	[HideInInspector]
	public BricksManager owner;

	/// <summary>
	/// The curve; when null, the SmoothPath on this object or a child. Its control points are its
	/// children, so it must not be the object that holds the bricks: put it on a child of its own.
	/// </summary>
	public SmoothPath smoothPath;

	/// <summary>The bricks; when empty, the Brick_Base components of its children.</summary>
	public List<Brick_Base> bricks = new List<Brick_Base>();

	/// <summary>How fast this path follows the wall; negative turns it the other way.</summary>
	public float inputSpeedMultiplier = 1f;
	public float personnalOffset = 0f;

	/// <summary>Path units between two bricks; 0 spreads them evenly over the whole path.</summary>
	public float brickSpacing = 0f;

	#region Bricks

	public int bricksCount
	{
		get { return bricks.Count; }
	}

	public Brick_Base GetBrick(int index)
	{
		return bricks[index];
	}

	/// <summary>
	/// Orders the bricks (by indexInBricksArray where set, the others after in their order), gives
	/// each its owner and its position along the path, and inits it.
	/// </summary>
	public void Init(BricksManager bricksManager)
	{
		owner = bricksManager;
		if(smoothPath == null)
		{
			smoothPath = GetComponentInChildren<SmoothPath>();
		}

		CollectChildBricksWhenNoList();
		bricks = bricks.OrderBy(brick => brick.indexInBricksArray >= 0 ? brick.indexInBricksArray : int.MaxValue).ToList();

		float spacing = brickSpacing;
		if(spacing <= 0f)
		{
			int gaps = smoothPath.looped ? bricks.Count : bricks.Count - 1;
			spacing = gaps > 0 ? smoothPath.length / gaps : 0f;
		}

		for(int i = 0; i < bricks.Count; i++)
		{
			bricks[i].owner = this;
			bricks[i].position = i * spacing;
			bricks[i].Init(bricksManager);
		}
	}

	/// <summary>Replaces the bricks by instances of these prefabs, made children of the path.</summary>
	public void SetBricksFromPrefabs(List<GameObject> prefabs)
	{
		CollectChildBricksWhenNoList();
		for(int i = 0; i < bricks.Count; i++)
		{
			Destroy(bricks[i].gameObject);
		}
		bricks.Clear();

		for(int i = 0; i < prefabs.Count; i++)
		{
			GameObject brickGO = (GameObject)Instantiate(prefabs[i], _transform.position, _transform.rotation);
			brickGO.transform.parent = _transform;
			bricks.Add(brickGO.GetComponent<Brick_Base>());
		}
	}
	protected void CollectChildBricksWhenNoList()
	{
		if(bricks.Count == 0)
		{
			bricks.AddRange(GetComponentsInChildren<Brick_Base>());
		}
	}
	#endregion Bricks

	#region Placement

	public float GetPathPositionCurrentOffset()
	{
		return owner.positionValueCurrent * inputSpeedMultiplier + personnalOffset;
	}

	/// <summary>The path's unit tangent at that position, in world space, towards growing positions.</summary>
	public Vector3 GetPositiveDirectionVector(float pathPosition)
	{
		return smoothPath.GetTangent(pathPosition);
	}

	/// <summary>
	/// Puts every brick at its place on the path: through its Rigidbody when it has one, unless
	/// teleport is asked (the first placement), else through its Transform.
	/// </summary>
	public void PlaceBricks(bool teleport)
	{
		float offset = GetPathPositionCurrentOffset();
		Vector3 up = smoothPath._transform.up;

		for(int i = 0; i < bricks.Count; i++)
		{
			Brick_Base brick = bricks[i];
			float pathPosition = brick.GetPathPosition() + offset;
			Vector3 position = smoothPath.GetPosition(pathPosition);
			Vector3 tangent = smoothPath.GetTangent(pathPosition);
			// Local X along the path, Y up, Z across it.
			Quaternion rotation = Quaternion.LookRotation(Vector3.Cross(tangent, up), up);

			Rigidbody brickRigidbody = brick.GetRigidbody();
			Transform brickTransform = brick.GetTransform();
			brickTransform.rotation = rotation;
			if(brickRigidbody != null && !teleport)
			{
				brickRigidbody.MovePosition(position);
			}
			else
			{
				brickTransform.position = position;
			}
		}
	}
	#endregion Placement
}
