/*
 * Shows a frames-per-second label that is recomputed every updateInterval seconds from averaged
 * per-frame rates and drawn in a font scaled to screen width.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum = 0f;
    private int frames = 0;
    private float timeleft;
    /// <summary>
    /// Stays null until the first interval ends, so the label is empty for the first half second by
    /// default.
    /// </summary>
    private string lastFPS = null;

    private int guiFontSize = -1;

    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's instantaneous rate scaled by timeScale; dividing by frames later gives
        // the mean, e.g. frames at 50 and 70 FPS average to 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if(timeleft <= 0.0)
        {
            float fps = accum / frames;
            lastFPS = string.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if(guiFontSize < 0)
        {
            // Computed once, on the first OnGUI call: 3.3% of width, so a 1000-pixel-wide screen
            // gives size 33.
            guiFontSize = Mathf.CeilToInt(Screen.width * 0.033f);
        }

        GUILayout.Label("<size=" + guiFontSize + ">" + lastFPS + "</size>");
    }
}
