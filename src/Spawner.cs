/*
 * Places the object at startPosition on start and moves it back whenever its y falls below underY.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{

    public Vector3 startPosition;
    public float underY;

    void Start()
    {
        transform.position = startPosition;
    }

    void Update()
    {
        if (transform.position.y < underY)
        {
            transform.position = startPosition;
        }
    }
}
