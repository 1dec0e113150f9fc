/*
 * Moves an arrow to the UI element the EventSystem has selected, shifted by an offset, and bobs it
 * with a sine wave: vertically for TypeA and horizontally for TypeB.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectionIndicator : MonoBehaviour
{
    public MovementType movementType;
    public GameObject selectionArrow;
    public Vector3 offset = new Vector3(0, -50, 0);
    public float floatSpeed = 1f;
    public float floatAmount = 5f;

    private float baseYPosition;
    private float baseXPosition;

    public enum MovementType
    {
        TypeA,
        TypeB
    }

    void Update()
    {
        GameObject selectedButton = EventSystem.current.currentSelectedGameObject;
        if (selectedButton != null && selectionArrow != null)
        {
            // The position is recomputed from the selected element every frame, so the arrow
            // follows a change of selection at once; with nothing selected, it stays where it was.
            Vector3 buttonPosition = selectedButton.transform.position + offset;
            baseYPosition = buttonPosition.y;
            baseXPosition = buttonPosition.x;

            Vector3 targetPosition;

            if (movementType == MovementType.TypeA)
            {
                // Sine swings between -1 and 1, so with floatAmount 5 the arrow moves up to 5
                // units either side, and floatSpeed 1 gives one full cycle about every 6.28
                // seconds.
                float newY = baseYPosition + Mathf.Sin(Time.time * floatSpeed) * floatAmount;
                targetPosition = new Vector3(buttonPosition.x, newY, buttonPosition.z);
            }
            else if (movementType == MovementType.TypeB)
            {
                float newX = baseXPosition + Mathf.Sin(Time.time * floatSpeed) * floatAmount;
                targetPosition = new Vector3(newX, buttonPosition.y, buttonPosition.z);
            }
            else
            {
                // A value outside the two named ones falls back to TypeA's vertical motion.
                float newY = baseYPosition + Mathf.Sin(Time.time * floatSpeed) * floatAmount;
                targetPosition = new Vector3(buttonPosition.x, newY, buttonPosition.z);
            }

            selectionArrow.transform.position = targetPosition;
        }
    }
}
