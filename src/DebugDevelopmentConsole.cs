/*
 * Each frame, pressing O toggles a flag that starts true, and the flag is written to
 * Debug.developerConsoleVisible every frame, so it replaces any change made elsewhere.
 */
using UnityEngine;

public class DebugDevelopmentConsole : MonoBehaviour
{
    bool developmentConsoleVisibility = true;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
            developmentConsoleVisibility = !developmentConsoleVisibility;
        Debug.developerConsoleVisible = developmentConsoleVisibility;
    }
}
