/*
 * Contract exposing an icon path, loading a Sprite and listing icon strings.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IIconHandler {
    string IconPath { get; }

    Sprite LoadIcon();

    List<string> GetAllPossibleIcons();
}
