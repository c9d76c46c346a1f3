/*
 * Averages time-scale-weighted frame rates over each updateInterval and writes the truncated
 * result to a text mesh; Start also sets the target frame rate to 60.
 */
using UnityEngine;

public class FPSMeter : MonoBehaviour
{
    public TextMesh textMesh;

    public float updateInterval = 0.5f;

    private float accum;

    private int frames;

    private float timeleft;

    void Start()
    {
        Application.targetFrameRate = 60;
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // A frame with zero deltaTime adds 0 to the sum but is still counted.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        if (0.0 < timeleft)
        {
            return;
        }

        float fps = accum / frames;

        timeleft = updateInterval;

        accum = 0.0f;

        frames = 0;

        textMesh.text = "FPS: " + (int)fps;
    }
}
