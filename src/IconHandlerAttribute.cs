/*
 * Attribute with no data, allowed only on fields and properties.
 */
using UnityEngine;

[System.AttributeUsage (System.AttributeTargets.Field
                | System.AttributeTargets.Property)]
public class IconHandlerAttribute : PropertyAttribute
{
    public IconHandlerAttribute ()
    {
    }
}
