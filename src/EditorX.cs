using System;
using Magic;

using Magic.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_EDITOR
using Magic.Colors;
using Magic.Data;
using Char = Magic.Data.Char;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Magic.Animation;
using Magic.Sound;
#endif

public class EditorX
{
}
