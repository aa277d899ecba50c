using UnityEngine;

/// <summary>
/// On an obstacle: where a vehicle that hit it is put back after a continue.
/// </summary>
public class CollisionRespawn : MonoBehaviour {

	public enum RespawnTypes {
		spawnArea,		// the level's spawn area
		checkpoint		// ParkingArea's current checkpoint
	}

	public RespawnTypes respawnType;
}
