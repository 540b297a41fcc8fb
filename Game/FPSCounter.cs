using UnityEngine;

/// <summary>
/// Shows the average frame rate on screen, updated every updateInterval seconds.
/// </summary>
public class FPSCounter : MonoBehaviour 
{
	public float updateInterval = 0.5f;
	
    float accum = 0;
    int frames = 0;
    float timeleft;
    float fps;

    void OnGUI()
    {
        GUI.Label(new Rect(10, 80, 400, 200), "FPS: " + fps);
    }

    // Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
	void Update () 
	{
        timeleft -= Time.deltaTime;
        // Each frame adds its instant rate scaled by timeScale, so the value shown is a mean of
        // per-frame rates. Frames at 50 and 100 fps show 75.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            fps = (accum / frames);
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
	}
}
