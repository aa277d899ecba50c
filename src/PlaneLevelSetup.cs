/*
 * Holds per-level starting throttle, parking area type and fuel time, with no logic.
 */
using UnityEngine;

public class PlaneLevelSetup : MonoBehaviour
{

	public float planeStarThrotle = 0f;
	public ParkingArea.ParkingAreaTypes parkingAreaType;

	public float fuelTime = 60;
}
