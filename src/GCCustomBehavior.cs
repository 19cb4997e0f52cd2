/*
 * Switches the managed and Unity garbage collectors on or off, but only when
 * customGCCollect.generalSpecialBehavior is set in GlobalGameSettings; otherwise EnableGC and
 * DisableGC do nothing. The force methods call EnableGC, then run a forced collection of every
 * generation. ForceGcNowThenDisable then turns collection off again.
 */
using System;
using System.Runtime;
using Magic.GlobalSettings;

// ReSharper disable once CheckNamespace
public class GcCustomBehavior
{
    /// <summary>
    /// Declared as native entry points in the process itself; the methods below do not call them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint = "GC_disable")]
    public static extern void GC_disable ();

    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint = "GC_enable")]
    public static extern void GC_enable ();
    
    public static void EnableGC()
    {
        if (SingletonScriptableObject<GlobalGameSettings>.Instance.customGCCollect.generalSpecialBehavior)
            try
            {
                // If the first assignment throws, the second is skipped; the catch swallows the
                // exception and the call returns silently.
                GCSettings.LatencyMode = GCLatencyMode.Interactive;
                UnityEngine.Scripting.GarbageCollector.GCMode = UnityEngine.Scripting.GarbageCollector.Mode.Enabled;
            }
            catch (System.Exception)
            {
            }
    }

    public static void DisableGC()
    {
        if (SingletonScriptableObject<GlobalGameSettings>.Instance.customGCCollect.generalSpecialBehavior)
            try
            {
                GCSettings.LatencyMode = GCLatencyMode.LowLatency;
                UnityEngine.Scripting.GarbageCollector.GCMode = UnityEngine.Scripting.GarbageCollector.Mode.Disabled;
            }
            catch (System.Exception)
            {
            }
    }

    public static void ForceGcNowThenDisable()
    {
        EnableGC();
        // Runs whether or not the setting allowed EnableGC to change anything.
        System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
        DisableGC();
    }

    public static void ForceGcNow()
    {
        EnableGC();
        System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
    }
}
