using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

    /// <summary>A finger that rests on from (a catalogue item, say), then moves through the points and lifts.</summary>
    public void Drag(Vector2 from, params Vector2[] path)
    {
        Type($"touch {from.x} {from.y} Began", $"touch {from.x} {from.y} Stationary");
        foreach (Vector2 p in path) Type($"touch {p.x} {p.y} Moved");
        Vector2 end = path[path.Length - 1];
        Type($"touch {end.x} {end.y} Ended");
    }

    /// <summary>Saves the design through the menu, as a user does, and waits for the save to end.</summary>
    public void Save()
    {
        Type("tap UICanvas/Menu/SaveDesign", "wait 3");
        Assert.True(UnityEngine.Object.FindObjectOfType<SaveDesign>().isSaved);
    }

    /// <summary>Opens the catalogue, drags each item of a category to a point (x, z) of the floor in the top view, and closes it.</summary>
    public Transform[] Place(params (int category, string item, float x, float z)[] items)
    {
        Transform roomObjects = Find("Room/RoomObjects").transform;
        int before = roomObjects.childCount;
        if (Find("UICanvas/Menu/Expand") != null) Type("tap UICanvas/Menu/Expand");
        Type("tap UICanvas/Menu/ObjectInsert", "wait 1");
        foreach (var (category, item, x, z) in items)
        {
            Type($"choose UICanvas/ObjectList {category}");
            Drag(Player.ScreenPoint(Find("UICanvas/ObjectList/GridObjects/" + item)), new Vector2(800, 400), Screen(x, -50, z));
        }
        Type("tap UICanvas/ObjectList/Close");
        return roomObjects.Cast<Transform>().Skip(before).ToArray();
    }

    /// <summary>Where the camera sees a world point.</summary>
    public static Vector2 Screen(float x, float y, float z) => Camera.main.WorldToScreenPoint(new Vector3(x, y, z));

    public static GameObject Find(string path) => GameObject.Find(path);

    public static T Get<T>(string path) where T : class => GameObject.Find(path).GetComponent<T>();

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
    }
}
