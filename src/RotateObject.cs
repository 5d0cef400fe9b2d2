/*
 * Spins the object every frame by axisSpeed, in degrees per second, around its local axes.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{

    public Vector3 axisSpeed;

    void Update()
    {
        transform.Rotate(axisSpeed * Time.deltaTime);
    }
}
