/*
 * Selects, moves, turns, resizes, copies and deletes placed room items through scripted taps,
 * touches and held buttons. It checks positions, scales, outlines and which ObjectController
 * controls show. Each test starts a 12 by 10 by 8 room, places items, switches to NormalView and
 * records the camera rotation to show that edits leave the view alone. Saving before an edit lets
 * Unsaved show that the edit itself cleared isSaved.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditTests
{
    /// <summary>
    /// True while the camera's OutlineEffect holds the item's renderer, which is how a selection
    /// shows.
    /// </summary>
    static bool Outlined(Transform item) => Run.Get<OutlineEffect>("Main Camera").outlined.Contains(item.GetComponent<Renderer>());

    static bool Shown(string control) => Run.Get<Image>("UICanvas/ObjectController/" + control).enabled;

    static bool Unsaved() => !Object.FindObjectOfType<SaveDesign>().isSaved;

    static void Tap(Run run, Transform item) => run.Type("tap Room/RoomObjects/" + item.name);

    /// <summary>A finger that rests on the item, moves by dx pixels, rests a moment and lifts.</summary>
    static void Slide(Run run, Transform item, float dx)
    {
        Vector2 at = Player.ScreenPoint(item.gameObject);
        run.Type($"touch {at.x} {at.y} Began", $"touch {at.x} {at.y} Stationary", $"touch {at.x + dx} {at.y} Moved");
        for (int i = 0; i < 6; i++) run.Type($"touch {at.x + dx} {at.y} Stationary");
        run.Type($"touch {at.x + dx} {at.y} Ended");
    }

    [Fact]
    public void QuickTapSelectsAndDeselects()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // Two floor beds, plus a category 3 window on the east wall at x 64.5.
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (0, "Bed_Double", 37, -37), (3, "Window_01", 64.5f, 20));
        run.Type("tap UICanvas/Menu/NormalView");
        Tap(run, items[0]);
        Assert.True(Outlined(items[0]));
        Assert.True(Shown("Front") && Shown("Rotate/Background") && Shown("Delete"));
        Assert.False(Shown("Up"));
        Assert.Equal("7.80' x 4.16' x 2.34'", Run.Get<Text>("UICanvas/DimensionPanel/DimensionText").text);
        // A second quick tap on the selected item lets it go and hides the controls.
        Tap(run, items[0]);
        Assert.False(Outlined(items[0]));
        Assert.False(Shown("Front"));

        Tap(run, items[0]);
        // Tapping another item while one is selected moves the selection, and the outline leaves
        // the first item.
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
        run.Save();
        Tap(run, items[0]);
        // 20 pixels at 15 degrees' worth of radians a pixel, along the top view's x.
        Slide(run, items[0], 20);
        // 20 pixels times 0.2618 radians is 5.24 along world x, and the camera rotation stays
        // unchanged.
        Run.Near(start + new Vector3(5.24f, 0, 0), items[0].position);
        Assert.Equal(view, Camera.main.transform.rotation);
        Assert.True(Unsaved());
        // Half a second each on Front and Left moves the bed 8 along -x and 8 along +z.
        run.Type("hold UICanvas/ObjectController/Front 0.5", "hold UICanvas/ObjectController/Left 0.5");
        Run.Near(start + new Vector3(5.24f - 8, 0, 8), items[0].position);
        // Up is hidden for the bed, so holding it leaves the bed on the floor at y -50.
        run.Type("hold UICanvas/ObjectController/Up 0.5");
        Assert.Equal(-50f, items[0].position.y, 3);

        Tap(run, items[0]);
        Tap(run, items[1]);
        run.Type("hold UICanvas/ObjectController/Up 0.5");
        // The category 2 lamp starts at y -25. Half a second on Up lifts it by 16 times 0.25, to
        // -21.
        Assert.Equal(-25 + 16 * 0.25f, items[1].position.y, 3);

        Tap(run, items[1]);
        Tap(run, items[2]);
        Assert.False(WallBlocks(-20, 0));
        // 0.2 s on Front slides the door along the wall from z 0 to 35, keeping x 64.5. Its
        // opening moves with it, so the wall at z 0 blocks again.
        run.Type("hold UICanvas/ObjectController/Front 0.2");
        Assert.Equal(64.5f, items[2].position.x, 3);
        Assert.Equal(35f, items[2].position.z, 3);
        Assert.True(WallBlocks(-20, 0));
        Assert.False(WallBlocks(-20, 35));
    }

    /// <summary>A finger that grabs a 3D handle and moves by (dx, dy) pixels in two steps.</summary>
    static void Pull(Run run, GameObject handle, float dx, float dy)
    {
        Vector2 at = Player.ScreenPoint(handle);
        // Two Moved steps, each half of (dx, dy), and no Ended, so the handle stays held until
        // Lift.
        run.Type($"touch {at.x} {at.y} Began", $"touch {at.x} {at.y} Stationary", $"touch {at.x + dx / 2} {at.y + dy / 2} Moved", $"touch {at.x + dx} {at.y + dy} Moved");
    }

    static void Lift(Run run) => run.Type("touch 640 300 Ended");

    [Fact]
    public void RotateArrowsAndButtonsTurnTheItem()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -10, -14))[0];
        run.Type("tap UICanvas/Menu/NormalView");
        Quaternion view = Camera.main.transform.rotation;
        run.Save();
        Tap(run, bed);
        run.Type("tap UICanvas/ObjectController/Rotate");
        ObjectRotate rotate = Object.FindObjectOfType<ObjectRotate>();
        Assert.True(rotate.RotateCW.activeSelf && rotate.RotateACW.activeSelf);
        Assert.True(Shown("RotateCW"));

        // 10 pixels at 10 degrees' worth of radians a pixel: 1.75 degrees.
        Pull(run, rotate.RotateCW, 20, 0);
        // While the arrow is held its material turns orange. The 20 pixels arrive as two steps of
        // 10, giving 3.49 degrees in all on top of the bed's 180.
        Assert.Equal(new Color(1f, 0.781f, 0f, 1f), rotate.RotateCW.GetComponent<Renderer>().sharedMaterial.color);
        Assert.Equal(180 + 3.49f, bed.eulerAngles.y, 1);
        Lift(run);
        Assert.Equal(new Color(0.082f, 0.551f, 0.738f, 1f), rotate.RotateCW.GetComponent<Renderer>().sharedMaterial.color);
        Assert.Equal(view, Camera.main.transform.rotation);
        Assert.True(Unsaved());

        // Half a second on RotateACW takes off 16 degrees and leaves the bed on the floor.
        run.Type("hold UICanvas/ObjectController/RotateACW 0.5");
        Assert.Equal(180 + 3.49f - 16, bed.eulerAngles.y, 1);
        Assert.Equal(-50f, bed.position.y, 3);
    }

    [Fact]
    public void ResizeArrowsAndButtonsScaleTheItem()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (3, "Door_01", 64.5f, 0));
        run.Type("tap UICanvas/Menu/NormalView");
        Quaternion view = Camera.main.transform.rotation;
        ObjectResize resize = Object.FindObjectOfType<ObjectResize>();
        Tap(run, items[0]);
        run.Type("tap UICanvas/ObjectController/Resize");
        // A floor item shows arrows such as AxisXP, AxisYN and AxisZP, but AxisZN stays hidden.
        Assert.True(resize.AxisXP.activeSelf && resize.AxisYN.activeSelf && resize.AxisZP.activeSelf);
        Assert.False(resize.AxisZN.activeSelf);

        // The bed faces the camera, so pulling the far (y) arrow right by 10 pixels shrinks it by 3.49.
        Pull(run, resize.AxisYP, 10, 0);
        Lift(run);
        // The y scale starts at 26, so 10 pixels take it to 22.51.
        Assert.Equal(26 - 3.49f, items[0].localScale.y, 1);
        // 100 pixels would take off about 34.9, but the scale stops at 1 instead of going below
        // it.
        Pull(run, resize.AxisYP, 100, 0);
        Lift(run);
        Assert.Equal(1f, items[0].localScale.y);
        Assert.Equal(view, Camera.main.transform.rotation);
        // Half a second on ScaleI adds 1.6 to each axis: 26 to 27.6 and 1 to 2.6.
        run.Type("hold UICanvas/ObjectController/ScaleI 0.5");
        Run.Near(new Vector3(27.6f, 2.6f, 27.6f), items[0].localScale);

        Tap(run, items[0]);
        Tap(run, items[1]);
        run.Type("tap UICanvas/ObjectController/Resize");
        // For a door the x arrows stay hidden. Under ScaleI, x stays at 20 while y and z grow,
        // widening the opening until the wall at height 40 opens.
        Assert.False(resize.AxisXP.activeSelf || resize.AxisXN.activeSelf);
        Assert.True(WallBlocks(40, 10));
        run.Type("hold UICanvas/ObjectController/ScaleI 1");
        Run.Near(new Vector3(20, 29.1f, 29.1f), items[1].localScale);
        Assert.False(WallBlocks(40, 10));
    }

    [Fact]
    public void ResetDuplicateAndDelete()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (3, "Door_01", 64.5f, 0));
        run.Type("tap UICanvas/Menu/NormalView");
        Tap(run, items[0]);
        // ResetObject puts the enlarged bed back to a scale of 26 on every axis.
        run.Type("tap UICanvas/ObjectController/Resize", "hold UICanvas/ObjectController/ScaleI 0.5", "tap UICanvas/ObjectController/ResetObject");
        Run.Near(new Vector3(26, 26, 26), items[0].localScale);

        // A save leaves the item marked as selected, so it is let go first and taken again after.
        Tap(run, items[0]);
        run.Save();
        Tap(run, items[0]);
        run.Type("tap UICanvas/ObjectController/Duplicate", "wait 0.1");
        Assert.True(Unsaved());
        Transform roomObjects = Run.Find("Room/RoomObjects").transform;
        // The copy is the third child. It has its own name and asset list entry, sits 3 along x
        // and z from the original, and is neither selected nor outlined.
        Transform copy = roomObjects.GetChild(2);
        Assert.NotEqual(items[0].name, copy.name);
        Assert.True(Object.FindObjectOfType<DownloadAssetObject>().SendObjectList().ContainsKey(copy.name));
        Run.Near(items[0].position + new Vector3(3, 0, 3), copy.position);
        Assert.False(copy.GetComponent<ObjectController>().thisObject);
        Assert.False(Outlined(copy));

        Tap(run, items[0]);
        Tap(run, items[1]);
        run.Type("tap UICanvas/ObjectController/Duplicate", "wait 0.1");
        // The copied door keeps x 64.5 and its own Brush_ under the east wall. The wall at z 21,
        // beyond the original's opening, is now open.
        Transform door = roomObjects.GetChild(3);
        Assert.Equal("tragetEastWall", Run.Find("Brush_" + door.name).transform.parent.name);
        Assert.Equal(64.5f, door.position.x, 3);
        Assert.False(WallBlocks(-20, 21));

        run.Type("tap UICanvas/ObjectController/Delete");
        Assert.True(Run.Get<Image>("UICanvas/DeleteObjectConform").enabled);
        run.Type("tap UICanvas/DeleteObjectConform/No", "wait 0.1");
        Assert.False(Run.Get<Image>("UICanvas/DeleteObjectConform").enabled);
        Assert.Equal(4, roomObjects.childCount);
        Tap(run, items[1]);
        run.Save();
        Tap(run, items[1]);
        // Yes removes the original door, its brush and its asset list entry. z 21 stays open
        // through the copy, while z -18, inside only the original's opening, blocks again.
        run.Type("tap UICanvas/ObjectController/Delete", "tap UICanvas/DeleteObjectConform/Yes", "wait 0.1");
        Assert.Equal(3, roomObjects.childCount);
        Assert.Null(Run.Find("Brush_" + items[1].name));
        Assert.False(Object.FindObjectOfType<DownloadAssetObject>().SendObjectList().ContainsKey(items[1].name));
        Assert.False(WallBlocks(-20, 21));
        Assert.True(WallBlocks(-20, -18));
        Assert.True(Unsaved());

        // The deleted door leaves the controls to the items after it.
        Vector3 at = door.position;
        Tap(run, door);
        run.Type("hold UICanvas/ObjectController/Front 0.2");
        Assert.NotEqual(at, door.position);
    }

    [Fact]
    public void ClearingTheRoomAsksFirst()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform[] items = run.Place((0, "Bed_Single", -10, -14), (3, "Door_01", 64.5f, 0));
        // ClearRoomObjects asks through ClearRoomObjectConform. No removes the prompt and keeps
        // both items.
        run.Type("tap UICanvas/Menu/ClearRoomObjects");
        Assert.NotNull(Run.Find("UICanvas/ClearRoomObjectConform"));
        run.Type("tap UICanvas/ClearRoomObjectConform/No");
        Assert.Null(Run.Find("UICanvas/ClearRoomObjectConform"));
        Assert.Equal(2, Run.Find("Room/RoomObjects").transform.childCount);

        run.Save();
        // Yes empties RoomObjects and the asset list, removes the door's brush, closes its opening
        // and marks the design unsaved.
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/ClearRoomObjects", "tap UICanvas/ClearRoomObjectConform/Yes", "wait 0.1");
        Assert.Equal(0, Run.Find("Room/RoomObjects").transform.childCount);
        Assert.Empty(Object.FindObjectOfType<DownloadAssetObject>().SendObjectList());
        Assert.Null(Run.Find("Brush_" + items[1].name));
        Assert.True(WallBlocks(-20, 0));
        Assert.True(Unsaved());
    }
}
