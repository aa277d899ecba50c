/*
 * Holds only the parking area type set on a chopper level's root.
 */
using UnityEngine;

public class ChopperLevelSetup : MonoBehaviour
{
	public ParkingArea.ParkingAreaTypes parkingAreaType;
}
