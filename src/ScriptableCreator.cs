using UnityEngine;

public static class ScriptableCreator
{
    /// <summary>
    /// The body is empty; calling it has no effect for any T.
    /// </summary>
    public static void CreateScriptable<T>() where T : ScriptableObject
    {
    }
}
