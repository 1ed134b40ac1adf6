/*
 * Drives a Run through typed commands for saving, screen capture, reopening and refusal of design
 * files, then checks scene objects, the Run's output log and the saved file. Saved reads
 * room/room.save back with BinaryFormatter, so a save has to finish, usually after a typed wait,
 * before it is called. Later Runs built on the first Run's data folder with "Clone" or "Preview"
 * rebuild the scene from that file. Every lookup goes through GameObject.Find on the scene the
 * latest Run built.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Throws if no save has been written yet, and the cast fails if the file holds anything other
    /// than a DesignDatas.
    /// </summary>
    static DesignDatas Saved(Run run)
    {
        using FileStream file = File.OpenRead(Path.Combine(run.data, "room", "room.save"));
        return (DesignDatas)new BinaryFormatter().Deserialize(file);
    }

    static Text Message() => Run.Get<Text>("UICanvas/ShowMessage");

    [Fact]
    public void SavingWritesTheDesignAndUploadsItWithAPicture()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -40, 40))[0];
        // Turning the camera by 20 pixels first gives the saved rotation something to match
        // besides the starting view.
        run.Type("tap UICanvas/Menu/NormalView", "touch 700 400 Began", "touch 720 400 Moved", "touch 720 400 Ended");
        Vector3 view = Camera.main.transform.eulerAngles;
        // The canvas is hidden and the screenshot is written as soon as the tap is handled, before
        // any wait. The upload appears in the output only after a second, by which time the camera
        // is back at the turned angle.
        run.Type("tap UICanvas/Menu/SaveDesign");
        Assert.Null(Run.Find("UICanvas"));
        Assert.True(File.Exists(Path.Combine(run.data, "screenShot.jpg")));
        Assert.True(Object.FindObjectOfType<SaveDesign>().isSaved);
        run.Type("wait 1");
        Assert.Contains("activity: uploadToServer", run.output);
        Run.Near(view, Camera.main.transform.eulerAngles);
        // The message appears half a second later while the save button is disabled; one more
        // second hides it and enables the button again.
        run.Type("wait 0.5");
        Assert.Equal("Design is saved with screen capture", Message().text);
        Assert.True(Message().enabled);
        Assert.False(Run.Get<Button>("UICanvas/Menu/SaveDesign").interactable);
        run.Type("wait 1");
        Assert.False(Message().enabled);
        Assert.True(Run.Get<Button>("UICanvas/Menu/SaveDesign").interactable);

        DesignDatas saved = Saved(run);
        Assert.Equal(1, saved.version);
        // The typed feet are stored as given, while the room is stored in the scene units it was
        // built with.
        Assert.Equal((12f, 10f, 8f), (saved.userRoomDimension.x, saved.userRoomDimension.y, saved.userRoomDimension.z));
        Assert.Equal((150f, 125f, 100f), (saved.roomDimension.x, saved.roomDimension.y, saved.roomDimension.z));
        Assert.Equal(-54f, saved.groungElevation);
        Assert.Equal(view.y, saved.cameraRotation.y, 2);
        // Only the bed is saved, under the scene name it was given rather than its catalogue type.
        ObjectDatas item = Assert.Single(saved.objectsList);
        Assert.Equal((bed.name, "Bed_Single", false, false), (item.objectName, item.objectType, item.canChangeElevation, item.autoFitWithWall));
        Assert.Equal((bed.position.x, 26f), (item.objectPosition.x, item.objectScale.x));
        Assert.Equal(0.9f, item.objectBoxColiderSize.z, 3);
    }

    [Fact]
    public void CaptureFirstThenSaveUploadsAtOnce()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // Capturing alone writes the picture but uploads nothing. The save that follows finds the
        // picture already taken, so it uploads at once and shows the shorter message.
        run.Type("tap UICanvas/Menu/ScreenCapture");
        Assert.True(File.Exists(Path.Combine(run.data, "screenShot.jpg")));
        run.Type("wait 1.6");
        Assert.Equal("Screen captured", Message().text);
        Assert.DoesNotContain("activity: uploadToServer", run.output);
        run.Type("tap UICanvas/Menu/SaveDesign");
        Assert.Contains("activity: uploadToServer", run.output);
        run.Type("wait 0.5");
        Assert.Equal("Design saved", Message().text);
        Assert.True(Message().enabled);
        Assert.True(File.Exists(Path.Combine(run.data, "room", "room.save")));
    }

    /// <summary>
    /// Joins position, rotation, scale, material colour, texture name, tiling and triangle count
    /// into one string, so two scenes can be compared by string equality. The object must have a
    /// Renderer; a missing MeshFilter or texture leaves those parts empty.
    /// </summary>
    static string Shown(string path)
    {
        Transform t = Run.Find(path).transform;
        Renderer r = t.GetComponent<Renderer>();
        Material m = r.sharedMaterial;
        Mesh mesh = t.GetComponent<MeshFilter>()?.sharedMesh;
        return $"{t.position} {t.eulerAngles} {t.localScale} {m.color} {m.mainTexture?.name} {m.mainTextureScale} {mesh?.triangles.Length}";
    }

    /// <summary>
    /// The floor is at index 4, where the marble check looks for it.
    /// </summary>
    static readonly string[] surfaces = { "Room/northWall", "Room/eastWall", "Room/southWall", "Room/westWall", "Room/floor", "Room/ceiling" };

    [Fact]
    public void CloneReopensTheSavedDesignToEdit()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -40, 40), (3, "Door_01", 64.5f, 14));
        // Paints a wall colour, drags a floor design onto the floor and saves; the Tiles_Marble
        // check below confirms that the floor design landed.
        run.Type("tap UICanvas/Menu/PaintWall", "tap UICanvas/EditWallOptions/ColorPanel", "touch 420 420 Began", "touch 420 420 Ended",
            "touch 190 360 Began", "touch 640 400 Moved", "touch 640 400 Ended", "tap UICanvas/EditWallOptions/FloorDesigns", "wait 1",
            "touch 1070 510 Began", "touch 1070 510 Stationary", "touch 640 30 Moved", "touch 640 30 Ended", "tap UICanvas/EditWallOptions/Ok",
            "tap UICanvas/Menu/SaveDesign", "wait 3");
        var before = new System.Collections.Generic.List<string>();
        foreach (string path in surfaces) before.Add(Shown(path));
        foreach (Transform item in items) before.Add(item.name + " " + Shown("Room/RoomObjects/" + item.name));
        Vector3 camera = Camera.main.transform.position;
        Assert.Contains("Tiles_Marble", before[4]);

        // A second Run on the same data folder with "Clone" rebuilds the scene from room.save.
        Run clone = new Run(run.data, null, new[] { "Clone", "room" });
        for (int i = 0; i < surfaces.Length; i++) Assert.Equal(before[i], Shown(surfaces[i]));
        // Items are matched with Contains because each entry carries its item's name.
        foreach (Transform item in items) Assert.Contains(item.name + " " + Shown("Room/RoomObjects/" + item.name), before);
        Run.Near(camera, Camera.main.transform.position);
        // The door, placed at x 64.5 where the east wall stands, is attached under tragetEastWall
        // after loading.
        Assert.Equal("tragetEastWall", Run.Find("Brush_" + items[1].name).transform.parent.name);
        // A freshly loaded design counts as saved until the bed is moved with the Right control.
        Assert.True(Object.FindObjectOfType<SaveDesign>().isSaved);

        Transform bed = Run.Find("Room/RoomObjects/" + items[0].name).transform;
        clone.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/TopView", "tap Room/RoomObjects/" + bed.name, "hold UICanvas/ObjectController/Right 0.5");
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved);
        clone.Type("tap UICanvas/Menu/SaveDesign", "wait 3");
        Assert.Equal(bed.position.x, Saved(clone).objectsList.Find(o => o.objectName == bed.name).objectPosition.x, 3);
    }

    [Fact]
    public void PreviewShowsTheDesignReadOnly()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -40, 40))[0];
        run.Type("tap UICanvas/Menu/SaveDesign", "wait 3");

        // Preview loads the same file but drops the edit buttons, disables the save image and the
        // object controllers, and so shows no controls when the bed is tapped.
        Run preview = new Run(run.data, null, new[] { "Preview", "room" });
        Assert.NotNull(Run.Find("Room/RoomObjects/" + bed.name));
        Assert.Null(Run.Find("UICanvas/Menu/Preview"));
        Assert.Null(Run.Find("UICanvas/Menu/ScreenCapture"));
        Assert.Null(Run.Find("UICanvas/Menu/Expand"));
        Assert.False(Run.Get<Image>("UICanvas/Menu/SaveDesign").enabled);
        Assert.False(Run.Get<ObjectController>("Room/RoomObjects/" + bed.name).enabled);
        preview.Type("tap Room/RoomObjects/" + bed.name);
        Assert.False(Run.Get<Image>("UICanvas/ObjectController/Front").enabled);
    }

    /// <summary>
    /// The OnDeserialized hook sets the static built flag, which shows whether loading turned the
    /// file into objects. Nothing here sets it back to false.
    /// </summary>
    [System.Serializable]
    class Foreign
    {
        public static bool built;

        [OnDeserialized]
        void Built(StreamingContext context) => built = true;
    }

    [Fact]
    public void NewerOrMissingDesignFilesAreRefused()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        run.Type("tap UICanvas/Menu/SaveDesign", "wait 3");
        DesignDatas newer = Saved(run);
        // Version 2 is above the 1 that a save writes, so the clone has to refuse it with the
        // update message.
        newer.version = 2;
        using (FileStream file = File.Create(Path.Combine(run.data, "room", "room.save"))) new BinaryFormatter().Serialize(file, newer);

        new Run(run.data, null, new[] { "Clone", "room" });
        Assert.Equal("To edit/view this design, you need to update the app!", Run.Get<Text>("UICanvas/ExitUnity/Text").text);
        // A save file that holds something other than a design is not read into objects.
        using (FileStream file = File.Create(Path.Combine(run.data, "room", "room.save"))) new BinaryFormatter().Serialize(file, new Foreign());
        new Run(run.data, null, new[] { "Clone", "room" });
        Assert.False(Foreign.built);
        // No design named "other" exists in the folder, so loading fails, and tapping Ok finishes
        // the host.
        Run missing = new Run(run.data, null, new[] { "Preview", "other" });
        Assert.Equal("Unable to load the design file. Try later.", Run.Get<Text>("UICanvas/ExitUnity/Text").text);
        missing.Type("tap UICanvas/ExitUnity/Ok");
        Assert.True(missing.designer.host.finished);
    }
}
