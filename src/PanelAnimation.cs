/*
 * Holds an inspector-chosen slide direction for a panel, defaulting to left.
 */
using UnityEngine;

public class PanelAnimation : MonoBehaviour {

    public AnimationDirections animationDirection = AnimationDirections.left;
    
    public enum AnimationDirections
    {
        top,
        down,
        left,
        right
    }
}
