/*
 * Positions a GUI root one unit in front of a camera, offset along the camera's own axes and
 * turned to face it, then parents it to that camera so it follows the view. Start first lays out
 * every HudElementController below it, then places and parents itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("GUI/GUIPositionController")]
public class GUIPositionController : MonoBehaviour {

	public Camera guiCamera;
	public Vector3 PositionOffset = Vector3.zero;

	private void Start () {
		if (guiCamera == null)
			guiCamera = Camera.main;

		// Temporary placement straight ahead of the camera, so children are laid out before the
		// offset and parenting are applied.
		Vector3 position = guiCamera.transform.position;
		position += guiCamera.transform.forward;
		transform.position = position;
	
		HudElementController[] childControllers = GetComponentsInChildren<HudElementController>();

		foreach (HudElementController controller in childControllers) {

			controller.UpdateElement();

		}

		// Runs after the children are updated, so their world positions move with this object when
		// it is offset.
		SetControllerPosition();

		
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	public void SetControllerPosition()
	{
		UpdateController();
		// Parenting comes after UpdateController so the object keeps its computed world pose while
		// attached to the camera.
		transform.parent = guiCamera.transform;
	}

	public void UpdateController()
	{

		// With no camera assigned, the transform is left unchanged.
		if (guiCamera != null) {
			Vector3 position = guiCamera.transform.position;
			position += guiCamera.transform.forward;
			// PositionOffset is in camera space: x along right, y along up, z along forward.
			position += PositionOffset.x * guiCamera.transform.right + PositionOffset.y * guiCamera.transform.up + PositionOffset.z * guiCamera.transform.forward;
			transform.position = position;
			// Aiming at a point behind itself makes the object's forward axis point opposite the
			// camera's, so it faces the camera.
			transform.LookAt(transform.position - guiCamera.transform.forward, guiCamera.transform.up);
		}

	}
}
