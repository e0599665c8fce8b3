/*
 * Makes the camera glide toward a target's x and y, clamped to a box, while keeping its own depth.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	public GameObject Target;
	[HideInInspector]
	public float MinX;
	[HideInInspector]
	public float MaxX;
	public float MinY;
	public float MaxY;
	[HideInInspector]
	public Transform MyTransform;
	[HideInInspector]
	public Vector3 Velocity = Vector3.zero;
	public float SmoothTime = 0.3f;

	void Awake()
	{
		MyTransform = transform;
		
		// With no Target set, the last object tagged Player is used. If none is found, the error
		// is logged and the component disables itself, so Update never runs without a target.
		if (!Target)
		{
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			
			if (players.Length > 0)
			{
				foreach (GameObject g in players)
				{
					Target = g;
				}
			}
			
			else
			{
				Debug.LogError("Constructor Bomber: Couldn't find player's game object.");
				enabled = false;
			}
		}
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		Vector3 PositionToMove = new Vector3(Target.transform.position.x, Target.transform.position.y, MyTransform.position.z);
		
		if (PositionToMove.x > MaxX)
		{
			PositionToMove.x = MaxX;
		}
		
		if (PositionToMove.y > MaxY)
		{
			PositionToMove.y = MaxY;
		}
		
		// The Min checks come after the Max checks, so if a minimum exceeds its maximum, the
		// minimum wins.
		if (PositionToMove.x < MinX)
		{
			PositionToMove.x = MinX;
		}
		
		if (PositionToMove.y < MinY)
		{
			PositionToMove.y = MinY;
		}
		
		MyTransform.position = Vector3.SmoothDamp(MyTransform.position, PositionToMove, ref Velocity, SmoothTime);
	}
}
