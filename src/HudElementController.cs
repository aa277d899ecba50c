/*
 * Places one HUD element either at a screen edge or corner, or pinned next to another object's
 * rendered bounds. Positioning happens only when UpdateElement is called, which
 * GUIPositionController does once at its Start. Screen alignment takes priority over pinning, and
 * with neither set the element is not moved.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Utilities/HudElementController")]
public class HudElementController : MonoBehaviour {

	public enum BorderPart
	{
		LeftBottom,
		LeftMiddle,
		LeftTop,
		TopMiddle,
		RightTop,
		RightMiddle,
		RightBottom,
		BottomMiddle,
		
	}

	public Camera guiCamera;
	public Transform ParentObject;
	public bool IsHeightRelative;
	public bool IsWidthRelative;
	public bool IsScreenAligned;
	public BorderPart AlignPosition;
	public float WidthScale = 1;
	public float HeightScale = 1;
	public Vector3 ObjectRelativeOffset = Vector3.zero;
	public Vector3 ScreenPositionOffset = Vector3.zero;
	/// <summary>
	/// Overwritten on every UpdateElement from the camera's near clip plane, so the value set here
	/// is not kept.
	/// </summary>
	public float Zdistance = .8f;
	public float ZdistanceOffset;
	public bool Updated;

	// Use this for initialization
	private void Start () {
		if(guiCamera == null)
			guiCamera = Camera.main;
	}
	
	// Update is called once per frame
	private void Update () {

	}

	private void LateUpdate()
	{
	}

	public void UpdateElement()
	{
		if(guiCamera == null)
			guiCamera = Camera.main;

		// Example: near clip 0.3 and ZdistanceOffset 0.05 place the element 0.35 units in front of
		// the camera.
		Zdistance = guiCamera.nearClipPlane + ZdistanceOffset;
		if(IsScreenAligned)
		{
			transform.position = AlignToScreen();
			
		}
		else if(ParentObject != null)
		{
			transform.position = PinToObject();
		}
	}
	
	/*
	 	----------
		|LT  T RT|
		|        |
		|LM    RM|
		|        |
		|LB  B RB|
		----------
	 
	 */

	private Vector3 AlignToScreen()
	{
		// Viewport coordinates run from 0 to 1 across the screen, with z as the distance from the
		// camera.
		Vector3 alignViewportPosition = Vector3.zero;
		switch(AlignPosition)
		{
			case BorderPart.LeftBottom:
				alignViewportPosition = new Vector3(0, 0, Zdistance);
				break;
			case BorderPart.LeftMiddle:
				alignViewportPosition = new Vector3(0, .5f, Zdistance);
				break;
			case BorderPart.LeftTop:
				alignViewportPosition = new Vector3(0, 1, Zdistance);
				break;
			case BorderPart.TopMiddle:
				alignViewportPosition = new Vector3(.5f, 1, Zdistance);
				break;
			case BorderPart.RightTop:
				alignViewportPosition = new Vector3(1, 1, Zdistance);
				break;
			case BorderPart.RightMiddle:
				alignViewportPosition = new Vector3(1, .5f, Zdistance);
				break;
			case BorderPart.RightBottom:
				alignViewportPosition = new Vector3(1, 0, Zdistance);
				break;
			case BorderPart.BottomMiddle:
				alignViewportPosition = new Vector3(.5f, 0, Zdistance);
				break;
		}

		// ScreenPositionOffset is added in viewport units, so an x of 0.1 moves the element a
		// tenth of the screen width.
		return guiCamera.ViewportToWorldPoint(alignViewportPosition + ScreenPositionOffset);
	}

	private Vector3 PinToObject()
	{
		Vector3 position = Vector3.zero;

		// Without a renderer, position stays at the origin and only the offset is applied.
		if(ParentObject.renderer != null)
		{
			Bounds parentBounds = ParentObject.renderer.bounds;
			float width = 0f;
			float height = 0f;
			// Renderer bounds are a world-space box, while the shift below follows the parent's
			// own right and up axes.
			width = parentBounds.size.x;
			height = parentBounds.size.y;

			position = ParentObject.position;
			if(IsWidthRelative)
			{
				// Example: bounds 2 units wide and WidthScale 0.5 shift the element one unit along
				// the parent's right.
				position += ParentObject.transform.right * width * WidthScale;
			}

			if(IsHeightRelative)
			{
				position += ParentObject.transform.up * height * HeightScale;
			}
			
		}

		// The offset is turned by this element's own rotation and scale, not moved by its
		// position.
		return position + transform.localToWorldMatrix.MultiplyVector(ObjectRelativeOffset);

	}
}
