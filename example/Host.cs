// The host's part: stand-in for the Android app that embeds the designer (its activity, the phone camera,
// the downloaded catalogue), and the start that Unity would do: the scene and the first frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The Android activity that embeds the designer: it hands over the design (myDesign, myId, myLength,
/// myWidth, myHeight), prints what the scripts ask of it, takes a photo for imageCapture and ends on goBack.
/// </summary>
public class HostActivity : AndroidJavaObject
{
    public readonly Dictionary<string, object> fields = new Dictionary<string, object>();
    public readonly List<string> calls = new List<string>();
    public string photo;
    public Action<string> print = Console.WriteLine;

    public bool finished => calls.Contains("goBack");

    /// <summary>From the start's arguments: DATA New ID LENGTH WIDTH HEIGHT, DATA Clone ID or DATA Preview ID.</summary>
    public HostActivity(string[] design)
    {
        fields["myDesign"] = design[0];
        fields["myId"] = design[1];
        for (int i = 0; i < 3 && design.Length > 2; i++)
            fields[new[] { "myLength", "myWidth", "myHeight" }[i]] = float.Parse(design[2 + i], CultureInfo.InvariantCulture);
        AndroidJavaClass.statics["com.unity3d.player.UnityPlayer.currentActivity"] = this;
        // The phone's locale: the keys of placed objects carry its date and time, which must hold no '/'
        // since GameObject.Find reads one as a path.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
    }

    public override T Get<T>(string fieldName) => (T)fields[fieldName];

    public override void Call(string methodName, params object[] args)
    {
        calls.Add(methodName);
        print("activity: " + methodName);
        // The phone camera: its picture lands where ApplyImage looks for it.
        if (methodName == "imageCapture" && photo != null)
            File.Copy(photo, Path.Combine(Application.persistentDataPath, (string)fields["myId"], "cameraImage.jpg"), true);
    }
}

/// <summary>The program as the host starts it: DATA, the catalogue in it, the activity, the scene, a first frame.</summary>
public class Designer
{
    public readonly HostActivity host;
    public readonly Player player;

    public Designer(string data, string[] design, string photo, Action<string> print)
    {
        Application.persistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        Catalogue.Install(Application.persistentDataPath);
        host = new HostActivity(design) { photo = photo, print = print };
        Engine.log = print;
        Scene.Build();
        player = new Player(print);
        player.Frame();
    }
}

/// <summary>Puts the downloaded catalogue into DATA when it is missing, from the plain list in catalogue.txt.</summary>
public static class Catalogue
{
    public static void Install(string data)
    {
        string bundle = Path.Combine(data, "AndroidFurniturePackage");
        string objects = Path.Combine(data, "ListsData", "RoomObjectsListDatas.txt");
        string floors = Path.Combine(data, "ListsData", "FloorDesignListDatas.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(objects));
        var assets = new List<string>();
        var objectList = new ObjectsListData();
        var floorList = new FloorDesignListDatas();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "catalogue.txt")))
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length < 6 || line.StartsWith("#")) continue;
            bool model = w[0] == "model";
            assets.Add((model ? "GameObject " : "Material ") + string.Join(" ", w, 2, 4));
            var categories = model ? objectList.objectsCategory : floorList.FloorDesignCategory;
            var lists = model ? objectList.ObjectsList : floorList.FloorDesignList;
            if (!lists.ContainsKey(w[1]))
            {
                categories.Add(w[1]);
                lists[w[1]] = new List<string>();
            }
            lists[w[1]].Add(w[2]);
            if (Array.IndexOf(w, "elevation") > 5) objectList.canChangeElevationList.Add(w[2]);
            if (Array.IndexOf(w, "wall") > 5) objectList.autoFitWithWall.Add(w[2]);
            if (Array.IndexOf(w, "topToBottom") > 5) objectList.topToBottom.Add(w[2]);
        }
        if (!File.Exists(bundle)) File.WriteAllLines(bundle, assets);
        Write(objects, objectList);
        Write(floors, floorList);
    }

    static void Write(string path, object list)
    {
        if (File.Exists(path)) return;
        using FileStream file = File.Create(path);
        new BinaryFormatter().Serialize(file, list);
    }
}
