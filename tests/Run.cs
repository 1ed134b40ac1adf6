using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program started as the example starts it, with the example's scene and typed input.</summary>
public class Run
{
    public readonly List<string> output = new List<string>();
    public readonly Designer designer;
    public readonly string data;

    public static Run Start(params string[] design) => new Run(NewData(), null, design);

    public Run(string data, string photo, string[] design)
    {
        this.data = data;
        designer = new Designer(data, design, photo, output.Add);
    }

    public static string NewData() => Path.Combine(Path.GetTempPath(), "designer-tests", Guid.NewGuid().ToString("N"));

    public void Type(params string[] lines)
    {
        foreach (string line in lines) designer.player.Run(line);
    }

    public static GameObject Find(string path) => GameObject.Find(path);

    public static T Get<T>(string path) where T : class => GameObject.Find(path).GetComponent<T>();

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
    }
}
