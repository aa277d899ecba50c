using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FloatableWater : MonoBehaviour {

	/// <summary>
	/// With frequency 0 the first wave's sine is always 0, so its motions have no effect.
	/// </summary>
	public float waveFreq1 = 0;					/// Frequency 1.
	public float waveXMotion1 = 0.08f;			/// Movement of X axis 1.
	public float waveYMotion1 = 0.015f;			/// Movement of Z axis 1.
	
	public float waveFreq2 = 1.3f;				/// Frequency 2.
	public float waveXMotion2 = 0.025f;			/// Movement of X axis 2.
	public float waveYMotion2 = 0.1f;			/// Movement of Z axis 2.
	
	public float waveFreq3 = 0.3f;				/// Frequency 3.
	public float waveXMotion3 = 0.125f;			/// Movement of X axis 3.
	public float waveYMotion3 = 0.03f;			/// Movement of Z axis 3.

	public float waterDragFactor = 8;			/// Drag factor of water surface

	// Use this for initialization
	void Start () {
		collider.isTrigger = true;
	}
}
