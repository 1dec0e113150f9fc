/*
 * Records each listed object's world position and rotation in Awake; ResetAllObjects puts them
 * back and reactivates the objects.
 */
using UnityEngine;

public class ObjectResetManager : MonoBehaviour
{
    public GameObject[] objectsToReset;
    private Vector3[] initialPositions;
    private Quaternion[] initialRotations;

    void Awake()
    {
        // The saved arrays line up with objectsToReset by index, so the list must keep the same
        // order and length after Awake.
        initialPositions = new Vector3[objectsToReset.Length];
        initialRotations = new Quaternion[objectsToReset.Length];

        for (int i = 0; i < objectsToReset.Length; i++)
        {
            if (objectsToReset[i] != null)
            {
                initialPositions[i] = objectsToReset[i].transform.position;
                initialRotations[i] = objectsToReset[i].transform.rotation;
            }
        }
    }

    public void ResetAllObjects()
    {
        for (int i = 0; i < objectsToReset.Length; i++)
        {
            if (objectsToReset[i] != null)
            {
                objectsToReset[i].transform.position = initialPositions[i];
                objectsToReset[i].transform.rotation = initialRotations[i];
                // Reactivation comes last, so a disabled object reappears already at its saved
                // pose.
                objectsToReset[i].SetActive(true);
            }
        }
    }
}
