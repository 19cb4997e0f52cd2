/*
 * Holds debug switches in a ScriptableObject asset that is loaded from Resources under the name
 * DebugParameters. The static properties read and write the fields of that single, lazily loaded
 * instance. The Log getters return false when the asset cannot be loaded. Their setters, and the
 * ShowFPS, AutoScaleResolution and DeactivateWorldFX accessors, use Instance directly, so they
 * need the asset to be present.
 */
using Magic.Helpers;
using UnityEngine;

// ReSharper disable once CheckNamespace
[CreateAssetMenu(fileName = "DebugParameters", menuName = "Magic/DebugParameters")]
public class DebugParameters : ScriptableObject 
{
    /// <summary>
    /// Inspector-edited fields; the static properties below expose them without needing a reference
    /// to the asset.
    /// </summary>
    [Header("Editor Options")]
    public bool m_LoadPrefabFromEditor = true;
    public bool m_AutoScaleResolution = true;

    /// <summary>
    /// One switch per logging area; code elsewhere reads them through the static Log properties.
    /// </summary>
    [Header("Logs")]
    public bool m_LogAnimData          = false;
    public bool m_LogArtSettings       = false;
    public bool m_LogAssetBundle       = false;
    public bool m_LogAudio             = false;
    public bool m_LogCustomAnimator    = false;
    public bool m_LogFX                = false;
    public bool m_LogLoading           = false;
    public bool m_LogNetwork           = false;
    public bool m_LogPerformance       = false;
    public bool m_LogPlatform          = false;
    public bool m_LogPooling           = false;
    public bool m_LogPrefab            = false;
    public bool m_LogSave              = false;
    public bool m_LogSettings          = false;
    public bool m_LogSkin              = false;
    public bool m_LogSpawning          = false;
    public bool m_LogUI                = false;
    public bool m_LogVisual            = false;
    /// <summary>
    /// Options read through ShowFPS and DeactivateWorldFX, which, unlike the Log properties, have
    /// no null guard.
    /// </summary>
    [Header("Build Options")]
    public bool m_ShowFPS = false;
    public bool m_DeactivateWorldFX = false;
    
    /// <summary>
    /// Cache filled on the first successful load and shared by every static accessor.
    /// </summary>
    private static DebugParameters s_Instance = null;

    /// <summary>
    /// Static flag that limits the missing-asset error to one report per domain lifetime.
    /// </summary>
    static bool hasDisplayedLog = false;

    #region Property

    /// <summary>
    /// Each Log getter follows this pattern: false when no asset loaded, otherwise the field value.
    /// Setters change the loaded asset instance.
    /// </summary>
    public static bool LogAnimData
    {
        get => Instance != null && Instance.m_LogAnimData; 
        set => Instance.m_LogAnimData = value;
    }
    public static bool LogArtSettings
    {
        get => Instance != null && Instance.m_LogArtSettings; 
        set => Instance.m_LogArtSettings = value;
    }
    
    
    public static bool LogAssetBundle
    {
        get => Instance != null && Instance.m_LogAssetBundle; 
        set => Instance.m_LogAssetBundle = value;
    }
    
    public static bool LogAudio
    {
        get => Instance != null && Instance.m_LogAudio; 
        set => Instance.m_LogAudio = value;
    }
    
    public static bool LogCustomAnimator
    {
        get => Instance != null && Instance.m_LogCustomAnimator; 
        set => Instance.m_LogCustomAnimator = value;
    }
    
    public static bool LogFX
    {
        get => Instance != null && Instance.m_LogFX; 
        set => Instance.m_LogFX = value;
    }
    
    public static bool LogLoading
    {
        get => Instance != null && Instance.m_LogLoading; 
        set => Instance.m_LogLoading = value;
    }
    
    public static bool LogNetwork
    {
        get => Instance != null && Instance.m_LogNetwork; 
        set => Instance.m_LogNetwork = value;
    }
    
    public static bool LogPerformance
    {
        get => Instance != null && Instance.m_LogPerformance; 
        set => Instance.m_LogPerformance = value;
    }
    
    public static bool LogPlatform
    {
        get => Instance != null && Instance.m_LogPlatform; 
        set => Instance.m_LogPlatform = value;
    }
    
    public static bool LogPooling
    {
        get => Instance != null && Instance.m_LogPooling; 
        set => Instance.m_LogPooling = value;
    }
    
    public static bool LogPrefab
    {
        get => Instance != null && Instance.m_LogPrefab; 
        set => Instance.m_LogPrefab = value;
    }
    
    public static bool LogSave
    {
        get => Instance != null && Instance.m_LogSave; 
        set => Instance.m_LogSave = value;
    }
    
    public static bool LogSettings
    {
        get => Instance != null && Instance.m_LogSettings; 
        set => Instance.m_LogSettings = value;
    }
    
    public static bool LogSkin
    {
        get => Instance != null && Instance.m_LogSkin; 
        set => Instance.m_LogSkin = value;
    }
    
    public static bool LogSpawning
    {
        get => Instance != null && Instance.m_LogSpawning; 
        set => Instance.m_LogSpawning = value;
    }
    
    public static bool LogUI
    {
        get => Instance != null && Instance.m_LogUI; 
        set => Instance.m_LogUI = value;
    }
    
    public static bool LogVisual
    {
        get => Instance != null && Instance.m_LogVisual; 
        set => Instance.m_LogVisual = value;
    }
    
    /// <summary>
    /// Reads Instance without the null check the Log getters use.
    /// </summary>
    public static bool ShowFPS
    {
        get => Instance.m_ShowFPS; 
        set => Instance.m_ShowFPS = value;
    }
    
    public static bool AutoScaleResolution
    {
        get => Instance.m_AutoScaleResolution;
        set => Instance.m_AutoScaleResolution = value;
    }
    
    public static bool DeactivateWorldFX
    {
        get => Instance.m_DeactivateWorldFX;
        set => Instance.m_DeactivateWorldFX = value;
    }

    /// <summary>
    /// While the cache is null, every access retries Resources.Load, so a missing asset is searched
    /// for again on each call. The error is logged only on the first failure.
    /// </summary>
    static DebugParameters Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The "as" cast yields null when an asset with this name exists but is not a
                // DebugParameters.
                s_Instance = Resources.Load("DebugParameters") as DebugParameters;

                if (s_Instance == null && hasDisplayedLog == false)
                {
                    MagicDebug.DebugLogError("Cannot find DebugParameters, check path. Log this only on start.");
                    hasDisplayedLog = true;
                }
            }

            return s_Instance;
        }
    }
    #endregion
}
