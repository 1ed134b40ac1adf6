/*
 * Checks how camera input and menu modes act on a new 12 by 10 by 8 room. It covers finger turns
 * and pinches, the top, side and normal views, the move buttons and their limits, resizing, and
 * the preview, edit, expand and exit modes. Interactable reads a menu button and Hidden reads a
 * wall collider.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewTests
{
    static bool Interactable(string button) => Run.Get<Button>("UICanvas/Menu/" + button).interactable;

    static bool Hidden(string wall) => !Run.Get<MeshCollider>("Room/" + wall).enabled;

    [Fact]
    public void FingersTurnAndZoomTheCamera()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // 20 pixels at 10 degrees' worth of radians a pixel.
        run.Type("touch 700 400 Began", "touch 720 400 Moved", "touch 720 380 Moved", "touch 720 380 Ended");
        // The horizontal 20 pixels turn the y angle and the vertical 20 turn the x angle, each by
        // 3.49.
        Run.Near(new Vector3(3.49f, 3.49f, 0), Camera.main.transform.eulerAngles);
        // Bringing two fingers from 200 to 40 pixels apart widens the field of view to 70;
        // spreading them to 400 and then 800 apart narrows it to 20.
        run.Type("touch 600 400 Began 800 400 Began", "touch 680 400 Moved 720 400 Moved");
        Assert.Equal(70f, Camera.main.fieldOfView);
        run.Type("touch 500 400 Moved 900 400 Moved", "touch 300 400 Moved 1100 400 Moved");
        Assert.Equal(20f, Camera.main.fieldOfView);
        run.Type("touch 300 400 Ended 1100 400 Ended", "tap UICanvas/Menu/Expand", "tap UICanvas/Menu/TopView", "touch 600 400 Began 800 400 Began", "touch 699 400 Moved 701 400 Moved");
        // In the top view the fingers close from 200 to 2 pixels apart, a change of 198, which
        // gives 84 + 0.5 × 198 × 0.1 = 93.9.
        Assert.Equal(84 + 0.5f * 198 * 0.1f, Camera.main.orthographicSize, 3);
        // Each spread of 1278 pixels is worth 0.5 × 1278 × 0.1 = 63.9. The first takes 93.9 down
        // to 30, and the second, started again 2 pixels apart, would go below zero but stops at
        // 0.1.
        run.Type("touch 0 400 Moved 1280 400 Moved", "touch 0 400 Ended 1280 400 Ended", "touch 639 400 Began 641 400 Began", "touch 0 400 Moved 1280 400 Moved");
        Assert.Equal(0.1f, Camera.main.orthographicSize, 5);
    }

    [Fact]
    public void ViewsFrameTheRoom()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/TopView");
        Assert.True(Camera.main.orthographic);
        // The top view uses an orthographic camera at height 51 looking straight down with size
        // 84, and its own button is disabled.
        Run.Near(new Vector3(0, 51, 0), Camera.main.transform.position);
        Run.Near(new Vector3(90, 0, 0), Camera.main.transform.eulerAngles);
        Assert.Equal(84f, Camera.main.orthographicSize);
        Assert.False(Interactable("TopView"));
        Assert.True(Interactable("NormalView") && Interactable("SideView"));
        run.Type("tap UICanvas/Menu/SideView");
        // The side view returns to the starting position with size 55, and a finger drag leaves
        // its rotation at zero.
        Run.Near(new Vector3(0, 0, -172.53f), Camera.main.transform.position);
        Run.Near(Vector3.zero, Camera.main.transform.eulerAngles);
        Assert.Equal(55f, Camera.main.orthographicSize);
        Assert.False(Interactable("SideView"));
        run.Type("touch 700 400 Began", "touch 720 400 Moved", "touch 720 400 Ended");
        Run.Near(Vector3.zero, Camera.main.transform.eulerAngles);
        run.Type("tap UICanvas/Menu/NormalView");
        Assert.False(Camera.main.orthographic);
        Assert.Equal(55f, Camera.main.fieldOfView);
        Assert.False(Interactable("NormalView"));
        Assert.True(Interactable("TopView"));
    }

    [Fact]
    public void MovesStayInTheRoomsLimitsAndShowTheWallOnceInside()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        run.Type("tap UICanvas/Menu/MoveBack");
        // MoveBack leaves z at -172.43, and MoveRight and MoveUp step by 2 units each, which gives
        // (2, 4).
        Assert.Equal(-172.43f, Camera.main.transform.position.z, 2);
        run.Type("tap UICanvas/Menu/MoveRight", "tap UICanvas/Menu/MoveUp", "tap UICanvas/Menu/MoveUp");
        Run.Near(new Vector3(2, 4, -172.43f), Camera.main.transform.position);
        Assert.True(Hidden("southWall"));
        // Fifty forward taps of 2 units bring z from -172.43 to -72.43, past the south wall at
        // -77, so that wall gets its collider and specular shader back.
        for (int i = 0; i < 50; i++) run.Type("tap UICanvas/Menu/MoveFront");
        Assert.Equal(-72.43f, Camera.main.transform.position.z, 2);
        Assert.False(Hidden("southWall"));
        Assert.Equal("Legacy Shaders/Specular", Run.Get<Renderer>("Room/southWall").sharedMaterial.shader.name);
        for (int i = 0; i < 30; i++) run.Type("tap UICanvas/Menu/MoveUp");
        // Thirty more up taps would reach 64, but the camera stops at 50.9.
        Assert.Equal(50.9f, Camera.main.transform.position.y, 2);
        // A 516 pixel drag turns the camera to 90 degrees, after which MoveFront steps along x,
        // from 2 to 4.
        run.Type("touch 700 400 Began", "touch 1216 400 Moved", "touch 1216 400 Ended");
        Assert.Equal(90f, Camera.main.transform.eulerAngles.y, 0);
        run.Type("tap UICanvas/Menu/MoveFront");
        Assert.Equal(4f, Camera.main.transform.position.x, 2);
    }

    [Fact]
    public void NewDimensionsResizeTheRoom()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        // A bed, a door on the east wall at z 14 and a floor design are set up so the resize can
        // be seen to carry them along.
        Transform[] items = run.Place((0, "Bed_Single", -20, 20), (3, "Door_01", 64.5f, 14));
        run.Type("tap UICanvas/Menu/PaintWall", "tap UICanvas/EditWallOptions/FloorDesigns", "wait 1",
            "touch 1070 510 Began", "touch 1070 510 Stationary", "touch 640 30 Moved", "touch 640 30 Ended", "tap UICanvas/EditWallOptions/Ok");
        run.Type("tap UICanvas/Menu/NewDimension");
        Assert.Equal(("12", "10", "8"), (Run.Get<InputField>("UICanvas/RoomDimensions/NewLength").text,
            Run.Get<InputField>("UICanvas/RoomDimensions/NewWidth").text, Run.Get<InputField>("UICanvas/RoomDimensions/NewHeight").text));
        run.Type("type UICanvas/RoomDimensions/NewLength 16", "tap UICanvas/RoomDimensions/Cancel");
        Assert.Null(Run.Find("UICanvas/RoomDimensions"));
        Run.Near(new Vector3(0, 0, 77), Run.Find("Room/northWall").transform.position);

        // Saving first lets the last check show that resizing marks the design unsaved again.
        run.Save();
        run.Type("tap UICanvas/Menu/Expand", "tap UICanvas/Menu/NewDimension", "type UICanvas/RoomDimensions/NewLength 14", "type UICanvas/RoomDimensions/NewWidth 10.5",
            "type UICanvas/RoomDimensions/NewHeight 9", "tap UICanvas/RoomDimensions/Ok");
        // Scene units are ten times the feet typed: 140 by 105 by 90.
        Run.Near(new Vector3(0, 0, 72), Run.Find("Room/northWall").transform.position);
        // The east wall moves in from 64.5 to 54.5, and the floor, ceiling, ground and both items
        // follow the new height while the door keeps its z of 14.
        Run.Near(new Vector3(54.5f, 0, 0), Run.Find("Room/eastWall").transform.position);
        Run.Near(new Vector3(0, -47, 0), Run.Find("Room/floor").transform.position);
        Run.Near(new Vector3(113, 148, 4), Run.Find("Room/floor").transform.localScale);
        Run.Near(new Vector3(0, 47, 0), Run.Find("Room/ceiling").transform.position);
        Assert.Equal(-49f, Run.Find("Ground").transform.position.y);
        Assert.Equal(-45f, items[0].position.y, 3);
        Run.Near(new Vector3(54.5f, -45, 14), items[1].position);
        // A ray at z -30 meets the east wall, but one at the door's z of 14 does not hit the east
        // wall.
        Assert.True(Physics.Raycast(new Ray(new Vector3(0, -30, -30), new Vector3(1, 0, 0)), out RaycastHit wall) && wall.collider.name == "eastWall");
        Assert.False(Physics.Raycast(new Ray(new Vector3(0, -30, 14), new Vector3(1, 0, 0)), out RaycastHit door) && door.collider.name == "eastWall");
        // The floor texture tiles once for each 20 units of the floor's scale.
        Run.Near(new Vector2(113 / 20f, 148 / 20f), Run.Get<Renderer>("Room/floor").sharedMaterial.mainTextureScale);
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved);
        Assert.Null(Run.Find("UICanvas/RoomDimensions"));
    }

    [Fact]
    public void ModesHideAndBringBackTheTools()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -20, 20))[0];
        // Preview removes the insert and preview buttons, shows Edit and disables the bed's
        // controller. Edit brings them back, Expand shows the tools in place of itself, and Hide
        // reverses that.
        run.Type("tap UICanvas/Menu/Preview");
        Assert.Null(Run.Find("UICanvas/Menu/Preview"));
        Assert.Null(Run.Find("UICanvas/Menu/ObjectInsert"));
        Assert.NotNull(Run.Find("UICanvas/Menu/Edit"));
        Assert.False(bed.GetComponent<ObjectController>().enabled);
        run.Type("tap UICanvas/Menu/Edit");
        Assert.NotNull(Run.Find("UICanvas/Menu/Preview"));
        Assert.True(bed.GetComponent<ObjectController>().enabled);
        run.Type("tap UICanvas/Menu/Expand");
        Assert.NotNull(Run.Find("UICanvas/Menu/ObjectInsert"));
        Assert.Null(Run.Find("UICanvas/Menu/Expand"));
        run.Type("tap UICanvas/Menu/Hide");
        Assert.Null(Run.Find("UICanvas/Menu/ObjectInsert"));
        Assert.Null(Run.Find("UICanvas/Menu/TopView"));
        Assert.NotNull(Run.Find("UICanvas/Menu/Expand"));
    }

    [Fact]
    public void BackKeyAsksBeforeLeaving()
    {
        Run run = Run.Start("New", "room", "12", "10", "8");
        Transform bed = run.Place((0, "Bed_Single", -20, 20))[0];
        // The back key opens the exit dialog and, until No is tapped, disables the bed's
        // controller and the save button.
        run.Type("key escape");
        Assert.NotNull(Run.Find("UICanvas/Exit"));
        Assert.False(bed.GetComponent<ObjectController>().enabled);
        Assert.False(Interactable("SaveDesign"));
        run.Type("tap UICanvas/Exit/No");
        Assert.Null(Run.Find("UICanvas/Exit"));
        Assert.True(bed.GetComponent<ObjectController>().enabled);
        Assert.True(Interactable("SaveDesign"));

        run.Type("key escape", "tap UICanvas/Exit/Yes");
        Assert.NotNull(Run.Find("UICanvas/SaveConformation"));
        // Exiting with a save takes more than 2 seconds but no more than 2.6 before the host
        // finishes, and the upload is logged.
        run.Type("tap UICanvas/SaveConformation/ExitWithSave", "wait 2");
        Assert.False(run.designer.host.finished);
        run.Type("wait 0.6");
        Assert.True(run.designer.host.finished);
        Assert.Contains("activity: uploadToServer", run.output);

        // A just-loaded design is already saved, so Yes exits at once; an unsaved design that
        // exits without saving writes no save file.
        Run saved = new Run(run.data, null, new[] { "Clone", "room" });
        saved.Type("key escape", "tap UICanvas/Exit/Yes");
        Assert.True(saved.designer.host.finished);
        Run unsaved = Run.Start("New", "room", "12", "10", "8");
        unsaved.Type("key escape", "tap UICanvas/Exit/Yes", "tap UICanvas/SaveConformation/ExitWithoutSave");
        Assert.True(unsaved.designer.host.finished);
        Assert.False(File.Exists(Path.Combine(unsaved.data, "room", "room.save")));
    }
}
