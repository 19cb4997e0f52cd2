/*
 * Component that shows frame-rate and memory figures in a Text and exposes them as static
 * properties. While the component is enabled, a coroutine rebuilds the text every updateInterval
 * seconds of real time from the flags set in displayType. Disabling stops the coroutine; enabling
 * starts it again with a fresh wait built from the current interval. Start can hide the text, and
 * it registers the component as Instance.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class PerfTracker : MonoBehaviour {

    [Flags]
    public enum DisplayType { NONE = 0, FPS = 2, RAM = 4, MEMORYUSED = 8, MONO = 16 };

    public static PerfTracker Instance { get; private set; }

	public DisplayType displayType = DisplayType.FPS;
	[Space]
	public Text fpsText;

	public float updateInterval = 0.5f;
	public float logInterval = 10f;

	private static float curFPS;

    public bool hideInFinal = true;

	private WaitForSecondsRealtime waitForSeconds;
    public static float FPS
    {
        get
        {
            // When time is stopped the scaled delta cannot be used, so the unscaled delta gives
            // the rate; a delta of 0.02 s gives 50.
            if (Time.timeScale <= 0.0f)
            {
                return 1.0f / Time.unscaledDeltaTime;
            }
            else
            {
                // Otherwise the smoothed scaled delta is rescaled by timeScale: at timeScale 0.5
                // and smoothDeltaTime 0.01, 1/0.01*0.5 = 50.
                return 1.0f / Time.smoothDeltaTime * Time.timeScale;
            }
        }
    }

    public static float RAM { 
		get 
		{
            // Multiplying bytes by 0.000001 gives decimal megabytes, so 250,000,000 bytes reads as
            // 250.
            return UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() * 0.000001f;
		}
	}

    public static float MemoryUsed
    {
        get
        {
            return UnityEngine.Profiling.Profiler.usedHeapSizeLong * 0.000001f;
        }
    }
    public static float Mono { 
		get 
		{
			return UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong() * 0.000001f;
		}
	}

	void OnEnable ()
    {
        // The wait is built here, so a changed updateInterval takes effect on the next enable.
        waitForSeconds = new WaitForSecondsRealtime(updateInterval);

        StartCoroutine(UpdatePerf());
	}

	void OnDisable ()
    {
		StopAllCoroutines();
	}
    IEnumerator UpdatePerf()
    {
        while (true)
        {
            // Nothing is built while the text is missing or hidden, but the loop keeps waiting and
            // checking.
            if (fpsText && fpsText.gameObject.activeInHierarchy)
            {
                string stats = string.Empty;

                if (displayType.HasFlag(DisplayType.MONO))
                {
                    stats += "<color=white>MONO :</color> " + ((int)Mono).ToString() + " MB";
                }

                if (displayType.HasFlag(DisplayType.RAM))
                {
                    if (stats != string.Empty) stats += "\n";
                    stats += "<color=white>RAM :</color> " + ((int)RAM).ToString() + " MB";
                }
                if (displayType.HasFlag(DisplayType.MEMORYUSED))
                {
                    if (stats != string.Empty) stats += "\n";
                    stats += "<color=white>RAM :</color> " + ((int)MemoryUsed).ToString();
                }

                // With FPS as the only line, just the number is shown; after other lines it gets
                // its own label, so MONO | FPS gives two labelled lines.
                if (displayType.HasFlag(DisplayType.FPS))
                {
                    if (stats != string.Empty)
                    {
                        stats += "\n";
                        stats += "<color=white>FPS :</color> " + ((int)FPS).ToString();
                    }
                    else
                    {
                        stats += ((int)FPS).ToString();
                    }
                }

                fpsText.text = stats;
            }

            // The same WaitForSecondsRealtime is reused for every pause, so the interval ignores
            // timeScale.
            yield return waitForSeconds;
        }
    }
    public void EnableDisableText()
    {
        // The toggle reads activeInHierarchy, so under an inactive parent it sets the text itself
        // active.
        if (fpsText != null)
            fpsText.gameObject.SetActive(!fpsText.gameObject.activeInHierarchy);
    }
    void Start()
    {
        if (hideInFinal && fpsText != null)
            fpsText.gameObject.SetActive(false);

        // Instance is assigned in Start, so it stays null until the first Start runs.
        Instance = this;
    }
}
