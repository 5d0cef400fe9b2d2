using UnityEngine;

public class BillboardLaub : MonoBehaviour
{
    Transform mainCamTransform;
    Transform cachedTransform;

    void Start()
    {
        mainCamTransform = Camera.main.transform;
        cachedTransform = transform;
    }

    void Update()
    {
        Vector3 proj;
		Vector3 cameraSpacePos;


        cameraSpacePos = mainCamTransform.InverseTransformPoint(cachedTransform.position);
		// cameraSpacePos.z is depth; below zero the object is behind the camera and its
		// renderer is hidden.
		if (cameraSpacePos.z >= 0)
		{
			proj = mainCamTransform.position - cachedTransform.position;
			// Keeping only the height difference puts the target at the camera's x and z but the
			// object's own height, so the object turns only about the vertical axis.
			proj.x = proj.z = 0;
			cachedTransform.LookAt(mainCamTransform.position - proj);
			GetComponent<Renderer>().enabled = true; 
		}
		else
		{
			GetComponent<Renderer>().enabled = false; 
		}
    }
}
