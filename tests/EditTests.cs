using cakeslice;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditTests
{
    static bool Outlined(Transform item) => Run.Get<OutlineEffect>("Main Camera").outlined.Contains(item.GetComponent<Renderer>());

    static bool Shown(string control) => Run.Get<Image>("UICanvas/ObjectController/" + control).enabled;

    static bool Unsaved() => !Object.FindObjectOfType<SaveDesign>().isSaved;

    static void Tap(Run run, Transform item) => run.Type("tap Room/RoomObjects/" + item.name);

    /// <summary>A finger that rests on the item, moves by dx pixels, rests a moment and lifts.</summary>
    static void Slide(Run run, Transform item, float dx)
    {
        Vector2 at = Player.ScreenPoint(item.gameObject);
        run.Type($"touch {at.x} {at.y} Began", $"touch {at.x} {at.y} Stationary", $"touch {at.x + dx} {at.y} Moved", "wait 0.2", $"touch {at.x + dx} {at.y} Ended");
    }

    [Fact]
    public void QuickTapSelectsAndDeselects()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (0, "Bed_Double", 37, -37), (3, "Window_01", 64.5f, 20));
        run.Type("tap UICanvas/Menu/NormalView");
        Tap(run, items[0]);
        Assert.True(Outlined(items[0]));
        Assert.True(Shown("Front") && Shown("Rotate/Background") && Shown("Delete"));
        Assert.False(Shown("Up"));
        Assert.Equal("7.80' x 4.16' x 2.34'", Run.Get<Text>("UICanvas/DimensionPanel/DimensionText").text);
        Tap(run, items[0]);
        Assert.False(Outlined(items[0]));
        Assert.False(Shown("Front"));

        Tap(run, items[0]);
        Tap(run, items[1]);
        Assert.False(Outlined(items[0]));
        Assert.True(Outlined(items[1]));
        Tap(run, items[1]);
        // A wall item turns with its wall; one that can change elevation goes up and down.
        Tap(run, items[2]);
        Assert.False(Shown("Rotate/Background"));
        Assert.True(Shown("Up") && Shown("Down"));
    }

    static bool WallBlocks(float y, float z)
    {
        return Physics.Raycast(new Ray(new Vector3(0, y, z), new Vector3(1, 0, 0)), out RaycastHit hit) && hit.collider.name == "eastWall";
    }

    [Fact]
    public void SelectedItemsMoveByFingerAndButtons()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (2, "Lamp_Table", 37, -37), (3, "Door_01", 64.5f, 0));
        run.Type("tap UICanvas/Menu/NormalView");
        Quaternion view = Camera.main.transform.rotation;
        Vector3 start = items[0].position;
        Tap(run, items[0]);
        Object.FindObjectOfType<SaveDesign>().isSaved = true;
        // 20 pixels at 15 degrees' worth of radians a pixel, along the top view's x.
        Slide(run, items[0], 20);
        Run.Near(start + new Vector3(5.24f, 0, 0), items[0].position);
        Assert.Equal(view, Camera.main.transform.rotation);
        Assert.True(Unsaved());
        run.Type("hold UICanvas/ObjectController/Front 0.5", "hold UICanvas/ObjectController/Left 0.5");
        Run.Near(start + new Vector3(5.24f - 8, 0, 8), items[0].position);
        run.Type("hold UICanvas/ObjectController/Up 0.5");
        Assert.Equal(-50f, items[0].position.y, 3);

        Tap(run, items[0]);
        Tap(run, items[1]);
        run.Type("hold UICanvas/ObjectController/Up 0.5");
        Assert.Equal(-25 + 16 * 0.25f, items[1].position.y, 3);

        Tap(run, items[1]);
        Tap(run, items[2]);
        Assert.False(WallBlocks(-20, 0));
        run.Type("hold UICanvas/ObjectController/Front 0.2");
        Assert.Equal(64.5f, items[2].position.x, 3);
        Assert.Equal(35f, items[2].position.z, 3);
        Assert.True(WallBlocks(-20, 0));
        Assert.False(WallBlocks(-20, 35));
    }
}
