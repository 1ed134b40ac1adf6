/*
 * Drives the designer's object catalogue with scripted input and checks the resulting scene: the
 * list's grid entries, the items placed under Room/RoomObjects, and the openings that wall items
 * cut. Each test starts a 12 by 10 by 8 room and opens the object list from the menu. Items and
 * Item read the grid. WallBlocks and Hit report what a horizontal ray meets first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CatalogueTests
{
    /// <summary>
    /// Names of the grid's active children in sibling order, so a category switch shows as a
    /// different array.
    /// </summary>
    static string[] Items() => Run.Find("UICanvas/ObjectList/GridObjects").transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    /// <summary>
    /// Screen point of a grid entry. It is used as a drag start or, when passed last, as a drop
    /// point over the panel.
    /// </summary>
    static Vector2 Item(string name) => Player.ScreenPoint(Run.Find("UICanvas/ObjectList/GridObjects/" + name));

    /// <summary>
    /// With saved set, the design is saved before the list opens, so a later isSaved of false shows
    /// that the drop itself changed it.
    /// </summary>
    static Run OpenList(bool saved = false)
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        if (saved) run.Save();
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/ObjectInsert", "wait 1");
        return run;
    }

    [Fact]
    public void BrowsingTheCatalogueShowsOneCategoryAtATime()
    {
        string data = Run.NewData();
        Directory.CreateDirectory(Path.Combine(data, "RoomObjectPackage"));
        // Only Bed_Double gets a picture in DATA, so one grid entry has a sprite and the other has
        // none.
        File.WriteAllBytes(Path.Combine(data, "RoomObjectPackage", "Bed_Double.jpg"), new Texture2D(4, 4).EncodeToJPG());
        Run run = new Run(data, null, new[] { "New", "room", "12", "10", "8" });
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/ObjectInsert");
        Assert.Equal("Loading room objects please wait...", Run.Get<Text>("UICanvas/ShowMessage").text);
        Assert.True(Run.Get<Text>("UICanvas/ShowMessage").enabled);
        Assert.Null(Run.Find("UICanvas/ObjectList"));

        run.Type("wait 1");
        Assert.False(Run.Get<Text>("UICanvas/ShowMessage").enabled);
        Assert.True(Camera.main.orthographic);
        Run.Near(new Vector3(90, 0, 0), Camera.main.transform.eulerAngles);
        Assert.Equal(new[] { "Bed_Single", "Bed_Double" }, Items());
        Assert.Null(Run.Get<Image>("UICanvas/ObjectList/GridObjects/Bed_Single").sprite);
        Assert.NotNull(Run.Get<Image>("UICanvas/ObjectList/GridObjects/Bed_Double").sprite);

        // Option 3 in the list's dropdown swaps the grid to doors and windows. Their distinct
        // screen points show that both entries are laid out.
        run.Type("choose UICanvas/ObjectList 3", "wait 0.1");
        Assert.Equal(new[] { "Door_01", "Window_01" }, Items());
        Assert.NotEqual(Item("Door_01"), Item("Window_01"));

        run.Type("tap UICanvas/ObjectList/Close");
        Assert.Null(Run.Find("UICanvas/ObjectList"));
    }

    [Fact]
    public void ListsOpenEmptyBeforeTheCatalogueIsDownloaded()
    {
        // The host as it starts the designer, but before the catalogue is in DATA.
        var output = new List<string>();
        Application.persistentDataPath = Run.NewData();
        Directory.CreateDirectory(Application.persistentDataPath);
        // The host, engine log and scene are built by hand on an empty DATA folder, and every
        // output line is collected so the last assert can look for exceptions.
        new HostActivity(new[] { "New", "room", "12", "10", "8" }) { print = output.Add };
        Engine.log = output.Add;
        Scene.Build();
        Player player = new Player(output.Add);
        player.Frame();
        foreach (string line in new[] { "tap UICanvas/Menu/Expand", "tap UICanvas/Menu/ObjectInsert", "wait 1" }) player.Run(line);
        // With nothing downloaded, the object grid and its dropdown are empty. The floor design
        // list then opens with no options either.
        Assert.Empty(Items());
        Assert.Empty(Run.Get<Dropdown>("UICanvas/ObjectList").options);
        foreach (string line in new[] { "tap UICanvas/ObjectList/Close", "tap UICanvas/Menu/PaintWall", "tap UICanvas/EditWallOptions/FloorDesigns", "wait 1" }) player.Run(line);
        Assert.Empty(Run.Get<Dropdown>("UICanvas/FloorDesignList").options);
        Assert.DoesNotContain(output, line => line.StartsWith("exception"));
    }

    [Fact]
    public void ItemDroppedOverTheRoomIsPlacedAndOverThePanelIsNot()
    {
        Run run = OpenList(true);
        run.Drag(Item("Bed_Single"), new Vector2(800, 400), new Vector2(600, 300));
        Transform placed = Run.Find("Room/RoomObjects").transform.GetChild(0);
        Assert.StartsWith("Object_", placed.name);
        Assert.NotNull(placed.GetComponent<ObjectController>());
        // A floor item sits at y -50 and lands within a pixel of where the finger lifted,
        // projected at floor level.
        Assert.Equal(-50f, placed.position.y, 3);
        Run.Near(Run.Screen(placed.position.x, 0, placed.position.z), new Vector2(600, 300), 1);
        Assert.Equal("Bed_Single", Object.FindObjectOfType<DownloadAssetObject>().SendObjectList()[placed.name].objectType);
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved);

        // This drag ends on the Bed_Single entry, over the panel. Nothing is added to the room or
        // the asset list, and no Object_ root is left behind.
        run.Drag(Item("Bed_Double"), new Vector2(800, 400), Item("Bed_Single"));
        run.Type("wait 0.1");
        Assert.Equal(1, Run.Find("Room/RoomObjects").transform.childCount);
        Assert.Single(Object.FindObjectOfType<DownloadAssetObject>().SendObjectList());
        Assert.DoesNotContain(Engine.Roots(), go => go.name.StartsWith("Object_"));
    }

    /// <summary>
    /// True only when a ray from x 0 along +x, at height y and depth z, first hits the collider
    /// named wall.
    /// </summary>
    static bool WallBlocks(string wall, float y, float z)
    {
        return Physics.Raycast(new Ray(new Vector3(0, y, z), new Vector3(1, 0, 0)), out RaycastHit hit) && hit.collider.name == wall;
    }

    [Fact]
    public void WallItemsSnapToTheWallAndCutTheirOpenings()
    {
        Run run = OpenList();
        run.Type("choose UICanvas/ObjectList 3");
        run.Drag(Item("Door_01"), new Vector2(800, 400), Run.Screen(64.5f, 0, 14));
        run.Drag(Item("Door_01"), new Vector2(800, 400), Run.Screen(64.5f, 0, -30));
        Transform[] doors = Run.Find("Room/RoomObjects").transform.Cast<Transform>().ToArray();
        Assert.Equal(2, doors.Length);
        foreach (Transform door in doors)
        {
            // Each door snaps to x 64.5 with rotation (270, 180, 0), and its Brush_ object is a
            // child of the east wall's target.
            Assert.Equal(64.5f, door.position.x, 3);
            Run.Near(new Vector3(270, 180, 0), door.eulerAngles);
            Assert.Equal("tragetEastWall", Run.Find("Brush_" + door.name).transform.parent.name);
        }
        // A 39 by 83.2 opening from the floor up, at each door, and wall beside them.
        Assert.False(WallBlocks("eastWall", -20, 14));
        Assert.False(WallBlocks("eastWall", -20, -30));
        Assert.True(WallBlocks("eastWall", -20, 50));
        Assert.True(WallBlocks("eastWall", 40, 14));

        // The drag passes over the wall at z 50 but ends on the Door_01 entry. No window is
        // placed, the wall still blocks there, and only the two door brushes remain.
        run.Drag(Item("Window_01"), new Vector2(800, 400), Run.Screen(64.5f, 0, 50), Item("Door_01"));
        run.Type("wait 0.1");
        Assert.True(WallBlocks("eastWall", 0, 50));
        Assert.Equal(2, Run.Find("tragetWalls/tragetEastWall").transform.childCount);

        // Let go just outside the west wall, over nothing, a door still goes onto the wall.
        run.Drag(Item("Door_01"), new Vector2(800, 400), Run.Screen(-67.5f, 0, 0));
        Assert.Equal(3, Run.Find("Room/RoomObjects").transform.childCount);
        Assert.Equal(-64.5f, Run.Find("Room/RoomObjects").transform.GetChild(2).position.x, 3);
    }

    static string Hit(float x, float y, float z, float dx, float dz)
    {
        return Physics.Raycast(new Ray(new Vector3(x, y, z), new Vector3(dx, 0, dz)), out RaycastHit hit) ? hit.collider.name : null;
    }

    [Fact]
    public void OpeningsLineUpWithTheirItemsOnEveryWall()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // Place takes tuples of category, entry, x and z. Here it puts doors on the north and
        // south walls and a window on the west wall.
        Transform[] items = run.Place((3, "Door_01", 20, 77), (3, "Door_01", -20, -77), (3, "Window_01", -64.5f, -10));
        Run.Near(new Vector3(20, -50, 77), items[0].position);
        Run.Near(new Vector3(-20, -50, -77), items[1].position);
        Run.Near(new Vector3(-64.5f, -25, -10), items[2].position);
        // Toward +z, a ray at the door's x hits the door's own collider, while one at x -30 hits
        // the north wall. The same holds toward -z on the south wall.
        Assert.Equal(items[0].name, Hit(20, -20, 0, 0, 1));
        Assert.Equal("northWall", Hit(-30, -20, 0, 0, 1));
        Assert.Equal(items[1].name, Hit(-20, -20, 0, 0, -1));
        Assert.Equal("southWall", Hit(30, -20, 0, 0, -1));
        // The window's opening is a hole with wall all round it.
        Assert.Equal(items[2].name, Hit(0, -7, -10, -1, 0));
        Assert.Equal("westWall", Hit(0, -30, -10, -1, 0));
        Assert.Equal("westWall", Hit(0, 20, -10, -1, 0));
        Assert.Equal("westWall", Hit(0, -7, 30, -1, 0));
    }
}
