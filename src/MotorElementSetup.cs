/*
 * Keeps two stored local positions for this object and switches between them from the inspector
 * context menu; the save commands record the current local position.
 */
using UnityEngine;

public class MotorElementSetup : MonoBehaviour {

    public Vector3 rightSetup;
    public Vector3 leftSetup;

    [ContextMenu("Change To Left")]
    public void ChangeToLeft()
    {
        transform.localPosition = leftSetup;
    }

    [ContextMenu("Change To Right")]
    public void ChangeToRight()
    {
        transform.localPosition = rightSetup;
    }


    [ContextMenu("Save Left Position")]
    void SaveLeftPosition()
    {
        leftSetup = transform.localPosition;
    }

    [ContextMenu("Save Right Position")]
    void SaveRightPosition()
    {
        rightSetup = transform.localPosition;
    }

}
