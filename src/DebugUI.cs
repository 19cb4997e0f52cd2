/*
 * Every frame, if a Text is assigned, it shows the rate from PerfTracker.FPS with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUI : MonoBehaviour
{
    public Text fpsDisplay;

    void Update()
    {
        if (fpsDisplay)
        {
            fpsDisplay.text = "FPS : " + PerfTracker.FPS.ToString("F");
        }
    }
}
