/*
 * Both lookups return a new empty list on each call, one of strings and one of Sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public static class IconHandler
{
    public static List<string> GetAllPossibleIcons()
    {
        return new List<string>()
        {
        };
    }
    public static List<Sprite> GetAllPossibleIconsAsset()
    {
        return new List<Sprite>() 
        { 
        };
    }
}
