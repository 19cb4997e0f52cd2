/*
 * Property attribute that carries no data and takes no arguments.
 */
using UnityEngine;

public class LayerAttribute : PropertyAttribute
{
    public LayerAttribute()
    {
    }
}
