/*
 * Checks the wall options panel: a colour from the vc3ColorPicker palette, a colour copied from a
 * wall, a camera photo, and floor designs. Each is applied by dragging the swatch or a design onto
 * a room surface. Surfaces are read back through their renderer's sharedMaterial, and the camera's
 * OutlineEffect list shows which surface a held drag is over. Open starts a room with an optional
 * photo path and opens PaintWall. DropSwatch drags from the swatch's resting point at (190, 360).
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using cakeslice;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinishTests
{
    static Run Open(string photo = null)
    {
        Run run = new Run(Run.NewData(), photo, new[] { "New", "room", "12", "10", "8" });
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/PaintWall");
        return run;
    }

    static Image Swatch() => Run.Get<Image>("UICanvas/EditWallOptions/Swatch");

    static Material Surface(string name) => Run.Get<Renderer>("Room/" + name).sharedMaterial;

    static bool Outlined(string name) => Run.Get<OutlineEffect>("Main Camera").outlined.Contains(Run.Get<Renderer>("Room/" + name));

    /// <summary>Drags the swatch to a screen point and drops it there.</summary>
    static void DropSwatch(Run run, float x, float y) => run.Type("touch 190 360 Began", $"touch {x} {y} Moved", $"touch {x} {y} Ended");

    /// <summary>
    /// Passes when each of r, g, b and a differs by at most the tolerance. It is used for colours
    /// read back from a wall, which need not match exactly.
    /// </summary>
    static void Near(Color expected, Color actual, float tolerance) =>
        Assert.True(Enumerable.Range(0, 4).All(i => System.Math.Abs(expected[i] - actual[i]) <= tolerance), $"expected {expected}, got {actual}");

    [Fact]
    public void PickedColourPaintsTheSurfaceItIsDroppedOn()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // A phone whose locale writes decimals with a comma still saves the colour with a '.'.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Saving before painting lets isSaved show that the drop cleared it.
        run.Save();
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/PaintWall", "tap UICanvas/EditWallOptions/ColorPanel");
        Assert.NotNull(Run.Find("UICanvas/EditWallOptions/ColorPicker"));
        // A quarter across the palette is yellow-green, three quarters up is 0.75 bright.
        run.Type("touch 420 420 Began", "touch 420 420 Ended");
        // The click gives hue 0.25 and brightness 0.75. FromHue has h 1.5, r 0.5, g 1 and b 0,
        // each scaled by 0.75 to (0.375, 0.75, 0). Picking also closes the picker.
        Assert.Equal(new Color(0.375f, 0.75f, 0, 1), Swatch().color);
        Assert.Null(Run.Find("UICanvas/EditWallOptions/ColorPicker"));

        // While the swatch is held over the north wall the wall is outlined. Letting go paints the
        // wall and clears the outline.
        run.Type("touch 190 360 Began", "touch 640 400 Moved");
        Assert.True(Outlined("northWall"));
        run.Type("touch 640 400 Ended");
        Assert.False(Outlined("northWall"));
        Assert.Equal(new Color(0.375f, 0.75f, 0, 1), Surface("northWall").color);
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved);
        DropSwatch(run, 190, 250);
        Assert.Equal(Color.white, Surface("westWall").color);
        // Dropped where nothing is, the swatch comes back and the options can be used again.
        DropSwatch(run, 120, 650);
        Run.Near(new Vector3(190, 360, 0), Swatch().transform.position);
        Assert.True(Run.Get<Button>("UICanvas/EditWallOptions/Ok").interactable);

        run.Type("tap UICanvas/EditWallOptions/Ok", "tap UICanvas/Menu/SaveDesign");
        using FileStream file = File.OpenRead(Path.Combine(run.data, "room", "room.save"));
        // The save file is read back with BinaryFormatter. Only the painted north wall is listed,
        // with '.' decimals and ',' between channels despite de-DE.
        DesignDatas saved = (DesignDatas)new BinaryFormatter().Deserialize(file);
        WallDatas wall = Assert.Single(saved.wallsList);
        Assert.Equal(("northWall", "Color", "0.375,0.75,0,1"), (wall.wallName, wall.type, wall.value));
    }

    [Fact]
    public void CopiedColourCarriesOneWallsColourToAnother()
    {
        Run run = Open();
        // This pick paints the north wall (0.375, 0.75, 0).
        run.Type("tap UICanvas/EditWallOptions/ColorPanel", "touch 420 420 Began", "touch 420 420 Ended");
        DropSwatch(run, 640, 400);
        // Another colour in the swatch, so that only the copy brings the wall's back.
        run.Type("tap UICanvas/EditWallOptions/ColorPanel", "touch 620 360 Began", "touch 620 360 Ended", "tap UICanvas/EditWallOptions/ColorPanel");
        // Hue 0.75 and brightness 0.5 give r 0.5, g 0 and b 1, halved to (0.25, 0, 0.5).
        Assert.Equal(new Color(0.25f, 0, 0.5f, 1), Swatch().color);
        run.Type("tap UICanvas/EditWallOptions/CopyColor");
        Assert.Null(Run.Find("UICanvas/EditWallOptions/ColorPicker"));
        // In copy mode, a tap on the north wall writes colorCopyTexture.jpg. After the wait, the
        // swatch holds the wall's colour to within 0.02.
        run.Type("touch 640 400 Began", "touch 640 400 Ended", "wait 0.6");
        Assert.True(File.Exists(Path.Combine(run.data, "colorCopyTexture.jpg")));
        Near(new Color(0.375f, 0.75f, 0, 1), Swatch().color, 0.02f);
        DropSwatch(run, 640, 650);
        Near(new Color(0.375f, 0.75f, 0, 1), Surface("ceiling").color, 0.02f);
    }

    [Fact]
    public void CameraPhotoGoesOnTheSurfaceItIsDroppedOn()
    {
        string photo = Path.Combine(Directory.CreateDirectory(Run.NewData()).FullName, "photo.jpg");
        Texture2D picture = new Texture2D(8, 4);
        File.WriteAllBytes(photo, picture.EncodeToJPG());
        Run run = Open(photo);
        // Camera first shows Loading... with a grey swatch. After the wait, the host has been
        // asked for imageCapture and the swatch carries the photo as its cameraImage sprite.
        run.Type("tap UICanvas/EditWallOptions/Camera");
        Assert.Equal("Loading...", Run.Get<Text>("UICanvas/ShowMessage").text);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), Swatch().color);
        run.Type("wait 1.1");
        Assert.Contains("activity: imageCapture", run.output);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), Swatch().color);
        Assert.Equal("cameraImage", Swatch().sprite.name);

        DropSwatch(run, 1000, 400);
        // The photo's 8 by 4 size shows up as the east wall's texture, which is also saved as
        // eastWall.jpg in the room folder.
        Assert.Equal(8, Surface("eastWall").mainTexture.width);
        Assert.True(File.Exists(Path.Combine(run.data, "room", "eastWall.jpg")));
        DropSwatch(run, 640, 100);
        Assert.Equal(4, Surface("floor").mainTexture.height);
        // On the floor, the photo repeats 133/20 by 158/20 times.
        Run.Near(new Vector2(133 / 20f, 158 / 20f), Surface("floor").mainTextureScale);
    }

    [Fact]
    public void FloorDesignDroppedOnTheFloorIsLaid()
    {
        string data = Run.NewData();
        Directory.CreateDirectory(Path.Combine(data, "FloorDesigns"));
        File.WriteAllBytes(Path.Combine(data, "FloorDesigns", "wood_Oak.jpg"), new Texture2D(4, 4).EncodeToJPG());
        Run run = new Run(data, null, new[] { "New", "room", "12", "10", "8" });
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/PaintWall", "tap UICanvas/EditWallOptions/FloorDesigns");
        // Designs load like the object list: the message comes first and the list after the wait.
        // The Tiles category shows until option 1 switches to wood.
        Assert.Equal("Loading floor designs. please wait...", Run.Get<Text>("UICanvas/ShowMessage").text);
        Assert.Null(Run.Find("UICanvas/FloorDesignList"));
        run.Type("wait 1");
        Transform grid = Run.Find("UICanvas/FloorDesignList/GridFloorDesigns").transform;
        Assert.Equal(new[] { "Tiles_Marble", "Tiles_Slate" }, grid.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        run.Type("choose UICanvas/FloorDesignList 1");
        Assert.Equal(new[] { "wood_Oak", "wood_Walnut" }, grid.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        // Only wood_Oak has a file in DATA, so only it has a sprite.
        Assert.NotNull(grid.Find("wood_Oak").GetComponent<Image>().sprite);

        Vector2 oak = Player.ScreenPoint(grid.Find("wood_Oak").gameObject);
        run.Type($"touch {oak.x} {oak.y} Began", $"touch {oak.x} {oak.y} Stationary", "touch 640 100 Moved");
        // While dragged, the design's image follows the finger and the floor under it is outlined.
        Run.Near(new Vector3(640, 100, 0), Run.Find("UICanvas/FloorDesignImage").transform.position);
        Assert.True(Outlined("floor"));
        run.Type("touch 640 100 Ended");
        Material floor = Surface("floor");
        Assert.Equal("wood_Oak", floor.mainTexture.name);
        // Once laid, the floor takes the design's texture, a wood tint and a tiling of 133/20 by
        // 158/40.
        Assert.Equal(new Color(0.62f, 0.45f, 0.25f), floor.color);
        Run.Near(new Vector2(133 / 20f, 158 / 40f), floor.mainTextureScale);

        Vector2 walnut = Player.ScreenPoint(grid.Find("wood_Walnut").gameObject);
        run.Type($"touch {walnut.x} {walnut.y} Began", $"touch {walnut.x} {walnut.y} Stationary", "touch 640 400 Moved", "touch 640 400 Ended");
        // Dropped at (640, 400), away from the floor, walnut leaves the floor with the same
        // material object and the oak texture.
        Assert.Same(floor, Surface("floor"));
        // Let go where neither the panel nor the room is, the design is put back all the same.
        run.Type($"touch {walnut.x} {walnut.y} Began", $"touch {walnut.x} {walnut.y} Stationary", "touch 120 650 Moved", "touch 120 650 Ended");
        // The entry turns white again and the list can scroll again.
        Assert.Equal(Color.white, grid.Find("wood_Walnut").GetComponent<Image>().color);
        Assert.True(Run.Get<ScrollRect>("UICanvas/FloorDesignList").enabled);
        Assert.Equal("wood_Oak", floor.mainTexture.name);
        run.Type("tap UICanvas/FloorDesignList/Close");
        Assert.Null(Run.Find("UICanvas/FloorDesignList"));
    }

    [Fact]
    public void OkClosesTheOptionsAndUnlocksItems()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -10, -14))[0];
        run.Type("tap UICanvas/Menu/PaintWall");
        // PaintWall disables the bed's ObjectController, and the camera is not orthographic.
        Assert.False(bed.GetComponent<ObjectController>().enabled);
        Assert.False(Camera.main.orthographic);
        run.Type("tap UICanvas/EditWallOptions/ColorPanel", "tap UICanvas/EditWallOptions/FloorDesigns", "wait 1");
        Assert.True(Object.FindObjectOfType<EditWall>().PickerGameObject.activeSelf);
        // A floor design held over the floor outlines it while a second finger taps Ok.
        run.Type("touch 1070 510 Began", "touch 1070 510 Stationary", "touch 640 30 Moved");
        Assert.True(Outlined("floor"));
        // A second finger at (190, 190) taps Ok while the first stays still.
        run.Type("touch 640 30 Stationary 190 190 Began", "touch 640 30 Stationary 190 190 Ended");
        // Ok removes the options and the design list, hides the picker, clears every outline, and
        // re-enables both the bed's controller and the PaintWall button.
        Assert.Null(Run.Find("UICanvas/EditWallOptions"));
        Assert.Null(Run.Find("UICanvas/FloorDesignList"));
        Assert.False(Object.FindObjectOfType<EditWall>().PickerGameObject.activeSelf);
        Assert.Empty(Run.Get<OutlineEffect>("Main Camera").outlined);
        Assert.True(bed.GetComponent<ObjectController>().enabled);
        Assert.True(Run.Get<Button>("UICanvas/Menu/PaintWall").interactable);
    }
}
