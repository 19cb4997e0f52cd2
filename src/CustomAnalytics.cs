using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;

public class CustomAnalytics : SingletonNoEdit<CustomAnalytics>
{
	public bool useEditorAnalytics = false;
    public bool useAnalytics = true;
    protected string userId;
    protected bool analyticsOk = false;

    protected virtual IEnumerator Start()
    {

#if UNITY_EDITOR
		if (!useEditorAnalytics) yield break;
#endif

		if (useAnalytics) {
			float timeOut = 1.0f;

			InitUser ();
			while (timeOut > 0.0 && Analytics.SetUserId (userId) != AnalyticsResult.Ok) {
				timeOut -= Time.deltaTime;
				yield return null;
			}

			if (timeOut > 0.0) {
				Analytics.SetUserId (userId);
				yield return null;

				analyticsOk = true;
				Analytics.CustomEvent ("game_start");

			} else {
				analyticsOk = false;
			}
		}

		yield return null;
    }

    protected virtual void InitUser()
    {
        userId = PlayerPrefs.GetString("MetricsUserID");
        if (userId == string.Empty)
        {
            userId = SystemInfo.deviceName + "-" + SystemInfo.processorType + "-" + SystemInfo.graphicsDeviceName;
            PlayerPrefs.SetString("MetricsUserID", userId);
            PlayerPrefs.Save();
        }
    }

    public static bool AnalyticsEnabled() {
        return CustomAnalytics.singleton != null && CustomAnalytics.singleton.useAnalytics && CustomAnalytics.singleton.isActiveAndEnabled && CustomAnalytics.singleton.analyticsOk;
    }

	public void OnDisable() { StopAnalytics (); }
	public void OnDestroy() { StopAnalytics (); }

	protected virtual void StopAnalytics()
	{
        if (analyticsOk)
        {
            analyticsOk = false;
            Analytics.CustomEvent("game_over");
        }
    }

    protected virtual void OnApplicationQuit()
    {
        StopAnalytics();
    }
}
