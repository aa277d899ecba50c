/*
 * Rolls the wheel about local X, 20 degrees per second per unit of the parent CarAI's speed.
 */
using UnityEngine;

public class CarAIWheel : MonoBehaviour
{
	CarAI controller;

	void Awake ()
	{
		controller = transform.parent.GetComponent<CarAI> ();
	}

	void Update ()
	{
		transform.localRotation *= Quaternion.Euler (Time.deltaTime * controller.currentSpeed * 20, 0, 0);
	}
}
