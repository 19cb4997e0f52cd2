using System;
using Magic;
using Magic.Colors;
using Magic.Data;

using Magic.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Char = Magic.Data.Char;

#if UNITY_EDITOR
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
