/*
 * Holds tag name strings and looks up the index of the obstacle layer.
 */
using UnityEngine;

public class TagManager {
	
	public static readonly string spawnArea = "SpawnArea";
	public static readonly string parkingArea = "ParkingArea";
	public static readonly string checkpoint = "checkpoint";
	static readonly string obstacleLayerName = "Obstacle";
	/// <summary>
	/// The layer is resolved by name on every access, and NameToLayer returns -1 when no layer is
	/// named Obstacle.
	/// </summary>
	public static int obstacleLayer {
		get {
			return LayerMask.NameToLayer(TagManager.obstacleLayerName);
		}
	}
	
	
}
