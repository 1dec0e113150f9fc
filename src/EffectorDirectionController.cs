using UnityEngine;

[RequireComponent(typeof(PlatformEffector2D))]
public class EffectorDirectionController : MonoBehaviour
{
    public enum PassDirection { Up, Down, Left, Right } // Enum for pass directions
    public PassDirection passDirection = PassDirection.Up; // Default to "Up"

    private PlatformEffector2D effector;

    void Start()
    {
        // Get the PlatformEffector2D component
        effector = GetComponent<PlatformEffector2D>();

        // Set the effector's pass direction
        UpdateEffectorRotation();
    }

    /// <summary>
    /// Only runs from Start, so changing passDirection at runtime has no effect until this is
    /// called again.
    /// </summary>
    void UpdateEffectorRotation()
    {
        // Map each pass direction to its corresponding rotation
        switch (passDirection)
        {
            case PassDirection.Up:
                // The effector's solid arc is centred on up turned by the offset: bodies moving
                // that way pass through and bodies moving against it land, so an offset of 0 lets
                // them pass going up.
                effector.rotationalOffset = 0f; // Pass upward (standard)
                break;
            case PassDirection.Down:
                effector.rotationalOffset = 180f; // Pass downward
                break;
            case PassDirection.Left:
                effector.rotationalOffset = 90f; // Pass to the left
                break;
            case PassDirection.Right:
                effector.rotationalOffset = 270f; // Pass to the right
                break;
        }
    }
}
