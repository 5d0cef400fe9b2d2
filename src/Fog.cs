/*
 * Copies the inspector-set fogColor into the global render settings at startup.
 */
using UnityEngine;

public class Fog : MonoBehaviour
{

    public Color fogColor;

    void Start()
    {
        RenderSettings.fogColor = fogColor;
    }
}
