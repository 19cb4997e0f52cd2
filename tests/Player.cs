using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the stand-in's player from empty on a scene named "Test"; errors logged during
/// the test are collected.
/// </summary>
public abstract class PlayerTest
{
    protected readonly List<string> errors = new List<string>();

    protected PlayerTest()
    {
        Engine.Start("Test");
        Application.logMessageReceived += (message, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
        };
    }

    protected static T Add<T>(string name = "Object") where T : Component => new GameObject(name).AddComponent<T>();
}

public static class Geometry
{
    /// <summary>Total area of the given triangles (index triples into vertices).</summary>
    public static float Area(Vector3[] vertices, IEnumerable<int> triangles)
    {
        var indices = new List<int>(triangles);
        float area = 0;
        for (int i = 0; i < indices.Count; i += 3)
            area += System.Math.Abs(SignedArea(vertices[indices[i]], vertices[indices[i + 1]], vertices[indices[i + 2]]));
        return area;
    }

    /// <summary>Positive for a counter-clockwise triangle.</summary>
    public static float SignedArea(Vector2 a, Vector2 b, Vector2 c) => ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
}
