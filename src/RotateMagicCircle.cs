/*
 * Spins the object around the world Z axis at rotationSpeedZ degrees per second.
 */
using UnityEngine;

public class RotateMagicCircle : MonoBehaviour
{
    public float rotationSpeedX = 50f;
    public float rotationSpeedY = 30f;
    public float rotationSpeedZ = 20f;
    
    void Update()
    {
        transform.Rotate(0, 0, rotationSpeedZ * Time.deltaTime, Space.World);
    }
}
