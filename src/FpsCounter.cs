/*
 * Counts frames over windows of just over one second of real time and draws the last count as an
 * FPS label, which F1 shows or hides.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    int frame;
    double frameStartTime;
    float fps;
    bool bShow;

    void Start()
    {
        frameStartTime = Time.realtimeSinceStartup;
        bShow = true;
    }

    void Update()
    {
        frame++;
        if (Time.realtimeSinceStartup - frameStartTime > 1.0f)
        {
            // The raw count becomes fps without dividing by the elapsed time, since the window is
            // about one second long.
            fps = frame;
            frame = 0;
            frameStartTime = Time.realtimeSinceStartup;
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (bShow)
                bShow = false;
            else bShow = true;
        }
    }

    void OnGUI()
    {
        if (bShow == true)
        {
            GUI.Label(new Rect(0, 0, 200, 20), "FPS : " + fps.ToString("f2"));
        }
    }
}
