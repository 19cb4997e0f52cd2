// Plays the Unity engine's part for the library: builds one scene with the project's components,
// steps frames through the stand-in's host-side Engine and prints what the components did.
using System;
using System.IO;
using System.Linq;
using Magic.Helpers;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

Engine.Start("Level1");
Console.WriteLine("Event name before any scene change: " + AnalyticsWrapper.FormatEventWithPrefix("jump"));

var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
camera.transform.position = new Vector3(-20, 0, -10);

var persistent = new GameObject("Persistent");
persistent.AddComponent<DontDestroyOnLoad>();
persistent.AddComponent<DelayableManager>();
persistent.AddComponent<ErrorLogger>();

var level = new GameObject("Level");
level.AddComponent<CustomAnalytics>();
var blinker = level.AddComponent<Blinker>();
DelayableManager.AddDelayable(blinker, 0.3f, "blink", true);
MagicUtility.RunAfter(() => Console.WriteLine($"  RunAfter(0.25 s) fired on frame {Time.frameCount}"), 0.25f);

var fog = new GameObject("Fog");
fog.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
var fogZone = fog.AddComponent<FogZone>();

var mover = new GameObject("Mover");
var rider = new GameObject("Rider");
rider.transform.SetParent(mover.transform);
var riderLock = rider.AddComponent<LockGamePosition>();
riderLock.lockY = true;
riderLock.yValue = 1;
riderLock.isWorldPosition = true;

Console.WriteLine("Ten frames of 0.1 s; the camera crosses a fog zone (box 4x2, blend 10) and the rider's parent moves by (1, 1):");
// Each Step(0.1) runs five fixed steps of the default 0.02 s. The camera is moved before the step,
// so with its start at x -20 it reads -18 on frame 1 and 0 on frame 10.
for (int frame = 1; frame <= 10; frame++)
{
    camera.transform.position += new Vector3(2, 0, 0);
    mover.transform.position += new Vector3(1, 1, 0);
    Engine.Step(0.1f);
    Console.WriteLine($"frame {Time.frameCount}: camera x {camera.transform.position.x}, fog intensity {fogZone.Intensity:F2}, " +
        $"parent {mover.transform.position}, rider {rider.transform.position} (world y locked to 1)");
}

Debug.LogError("!#S! missing sound bus 'Music'");
MagicDebug.DebugLogError("Texture 'sky' not found");
AnalyticsWrapper.SendEvent("jump", new AnalyticsData("height", 2), new AnalyticsData("level", "Level1"));
AnalyticsWrapper.SendEvent("jump", new AnalyticsData("combo", 3));

// Engine.LoadScene destroys every root still marked as Level1 before it returns, so level, and
// likewise the camera, fog and mover, read false straight after this call. Persistent stays alive
// only if its root was moved to the DontDestroyOnLoad scene.
SceneManager.LoadScene("Level2");
Console.WriteLine($"After LoadScene(\"Level2\"): persistent alive {(bool)persistent}, level alive {(bool)level}, " +
    $"event name {AnalyticsWrapper.FormatEventWithPrefix("jump")}");
Engine.Steps(2, 0.1f);
Engine.Quit();

Console.WriteLine($"Analytics received (user id {Analytics.userId}):");
// An event sent with no parameter list has a null Value, which prints as an empty list.
foreach (var sent in Analytics.sentEvents)
    Console.WriteLine($"  {sent.Key} {(sent.Value == null ? "" : string.Join(", ", sent.Value.Select(p => p.Key + "=" + p.Value)))}");

var outputFolder = Path.GetFullPath(Path.Combine(Application.dataPath, ".."));
Console.WriteLine($"debugLog.txt and ErrorList.json written to {outputFolder}");
// ReadAllText throws if ErrorList.json is not in that folder.
Console.WriteLine("ErrorList.json: " + File.ReadAllText(Path.Combine(outputFolder, "ErrorList.json")));

class Blinker : MonoBehaviour, IDelayable
{
    public void PerformActionEveryFrame(object param, float remainingTime, float totalTime) =>
        Console.WriteLine($"  {param}: frame {Time.frameCount}, {remainingTime:F2} of {totalTime:F2} s left");

    public void PerformActionAtEnd(object param, float totalTime) =>
        Console.WriteLine($"  {param}: ended on frame {Time.frameCount} after {totalTime:F2} s");
}

class FogZone : Zone<FogZone>
{
}
