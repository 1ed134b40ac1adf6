/*
 * Builds, inside Engine.LoadScene, the object graph the scripts rely on. It makes a tagged main
 * camera with its controller and outline effect, the Room and tragetWalls containers, one Designer
 * object carrying every script component, the resize and rotate handles, and a canvas of menus,
 * panels and catalogues. Buttons get their click listeners when they are made. Only after every
 * object exists are the scripts' fields pointed at them; panels and folded tools are then switched
 * off, and GetDatas is added last. Every UI helper goes through Ui, which makes a layer 5
 * RectTransform at an offset and size in its parent.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scene that Unity would load: the objects, components and field values that the scripts find by
/// name or take in their fields, with the clicks, drags and drops wired as in the editor. The screen is
/// 1280 by 720 pixels; UI positions are offsets in the parent, the canvas at the bottom left. The menu is
/// a column on the left, the camera moves at the bottom right, the item controls at the bottom.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        // Everything in the callback becomes the loaded scene's content.
        Engine.LoadScene(() =>
        {
            GameObject camera = new GameObject("Main Camera");
            // The tag is what lets Camera.main, used by Player.ScreenPoint, find this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            CameraController cameraController = camera.AddComponent<CameraController>();
            // Dump reports a renderer as outlined by looking for the OutlineEffect on every
            // camera.
            camera.AddComponent<OutlineEffect>();
            GameObject light = new GameObject("Directional Light");
            // Inactive from the start. CreateDesign receives it as DirectionalLight.
            light.SetActive(false);
            new GameObject("Ground");
            // One container shared by ObjectsAutoFit, CuttingMesh and CreateDesign. CuttingMesh
            // parents its "Brush_" cubes to it.
            GameObject tragetWalls = new GameObject("tragetWalls");
            GameObject room = new GameObject("Room");
            EditWall editWall = room.AddComponent<EditWall>();
            GameObject roomObjects = new GameObject("RoomObjects");
            // DownloadAssetObject is given this child, not Room itself, as its room.
            roomObjects.transform.parent = room.transform;

            // Each handle is a cube primitive scaled 6 on every axis, tinted and left inactive.
            // ObjectResize and ObjectRotate receive them as their axis and rotate handles.
            GameObject Handle(string name)
            {
                GameObject handle = GameObject.CreatePrimitive(PrimitiveType.Cube);
                handle.name = name;
                handle.transform.localScale = new Vector3(6, 6, 6);
                handle.GetComponent<MeshRenderer>().material.color = new Color(0.082f, 0.551f, 0.738f, 1);
                handle.SetActive(false);
                return handle;
            }
            ObjectResize objectResize;
            ObjectRotate objectRotate;

            // All the script components share this one object, which is what the later field
            // assignments and button listeners refer to.
            GameObject designer = new GameObject("Designer");
            CreateDesign createDesign = designer.AddComponent<CreateDesign>();
            LoadDesign loadDesign = designer.AddComponent<LoadDesign>();
            SaveDesign saveDesign = designer.AddComponent<SaveDesign>();
            ApplyImage applyImage = designer.AddComponent<ApplyImage>();
            designer.AddComponent<ApplyColor>();
            designer.AddComponent<LoadTexture>();
            DownloadAssetObject download = designer.AddComponent<DownloadAssetObject>();
            AddFloorDesign addFloorDesign = designer.AddComponent<AddFloorDesign>();
            designer.AddComponent<ObjectsAutoFit>().tragetWalls = tragetWalls;
            designer.AddComponent<CuttingMesh>().tragetWalls = tragetWalls;
            designer.AddComponent<ObjectControllerFunctions>();
            objectResize = designer.AddComponent<ObjectResize>();
            objectRotate = designer.AddComponent<ObjectRotate>();
            designer.AddComponent<HideWalls>();
            ListController list = designer.AddComponent<ListController>();
            FloorDesignListController floorList = designer.AddComponent<FloorDesignListController>();
            UICanvasController ui = designer.AddComponent<UICanvasController>();
            // The event system that the UI components need to receive input.
            new GameObject("EventSystem").AddComponent<EventSystem>();

            objectResize.AxisXP = Handle("AxisXP");
            objectResize.AxisXN = Handle("AxisXN");
            objectResize.AxisYP = Handle("AxisYP");
            objectResize.AxisYN = Handle("AxisYN");
            objectResize.AxisZP = Handle("AxisZP");
            objectResize.AxisZN = Handle("AxisZN");
            objectRotate.RotateCW = Handle("RotateCW");
            objectRotate.RotateACW = Handle("RotateACW");

            GameObject canvas = new GameObject("UICanvas", typeof(RectTransform));
            // Layer 5 matches what Ui gives every element below it.
            canvas.layer = 5;
            // 640 is half the 1280 pixel width, so the message sits centred near the top.
            Text showMessage = Ui("ShowMessage", canvas, 640, 560, 600, 40).AddComponent<Text>();
            Ui("Logo", canvas, -50, 30, 80, 40).AddComponent<Image>();

            // Zero size at the canvas origin, so its children's offsets are plain screen pixels.
            GameObject menu = Ui("Menu", canvas, 0, 0, 0, 0);
            int slot = 0;
            // Stacks a column at x 30, 52 pixels apart from y 690 downwards. The slot advances for
            // hidden tools too, so SaveDesign sits at 690, ScreenCapture at 638, and the
            // thirteenth, SideView, at 690 - 52 * 12 = 66.
            GameObject Tool(string name, UnityAction click) => Button(name, menu, 30, 690 - 52 * slot++, click);
            GameObject save = Tool("SaveDesign", saveDesign.SaveRoom);
            GameObject capture = Tool("ScreenCapture", saveDesign.TakeScreenCapture);
            GameObject preview = Tool("Preview", ui.Preview);
            GameObject edit = Tool("Edit", ui.EditRoom);
            // Edit starts hidden while Preview shows.
            edit.SetActive(false);
            GameObject expand = Tool("Expand", () => ui.ExpandHide(true));
            GameObject hide = Tool("Hide", () => ui.ExpandHide(false));
            GameObject insert = Tool("ObjectInsert", ui.ActiveObjectList);
            GameObject paint = Tool("PaintWall", editWall.OpenEditWallOptions);
            GameObject dimension = Tool("NewDimension", ui.GetNewDimensions);
            GameObject clear = Tool("ClearRoomObjects", download.clearRoomObjects);
            GameObject normalView = Tool("NormalView", cameraController.NormalView);
            GameObject topView = Tool("TopView", cameraController.TopView);
            GameObject sideView = Tool("SideView", cameraController.SideView);
            // Four camera moves form a cross at the bottom right, with Up and Down in a column to
            // its left.
            Button("MoveFront", menu, 1180, 200, ui.MoveFront);
            Button("MoveBack", menu, 1180, 80, ui.MoveBack);
            Button("MoveLeft", menu, 1120, 140, ui.MoveLeft);
            Button("MoveRight", menu, 1240, 140, ui.MoveRight);
            Button("MoveUp", menu, 1060, 200, ui.MoveUp);
            Button("MoveDown", menu, 1060, 80, ui.MoveDown);

            GameObject controller = Ui("ObjectController", canvas, 0, 0, 0, 0);
            string[] held = { "Front", "Back", "Left", "Right", "Up", "Down", "RotateCW", "RotateACW", "ScaleI", "ScaleD" };
            // Ten press-and-hold controls along y 40, 60 apart from x 400 to 940, each with its
            // Image switched off and a ButtonLongPress.
            for (int i = 0; i < held.Length; i++)
            {
                GameObject button = Ui(held[i], controller, 400 + 60 * i, 40, 50, 50);
                Off(button.AddComponent<Image>());
                button.AddComponent<ButtonLongPress>();
            }
            string[] pressed = { "ResetObject", "Duplicate", "Delete" };
            // These three buttons get no click listener, and their Images start off.
            for (int i = 0; i < pressed.Length; i++) Off(Button(pressed[i], controller, 400 + 60 * i, 100, null).GetComponent<Image>());
            string[] toggles = { "Rotate", "Resize" };
            for (int i = 0; i < toggles.Length; i++)
            {
                // The two toggles sit at x 600 and 680, each with Background and Label children.
                GameObject toggle = Ui(toggles[i], controller, 600 + 80 * i, 100, 50, 50);
                toggle.AddComponent<Toggle>();
                Off(Ui("Background", toggle, 0, 0, 50, 50).AddComponent<Image>());
                Off(Label("Label", toggle, 0, -35, toggles[i]));
            }
            GameObject dimensionPanel = Ui("DimensionPanel", canvas, 1140, 690, 260, 40);
            Off(dimensionPanel.AddComponent<Image>());
            Off(Label("DimensionText", dimensionPanel, 0, 0, ""));
            // Built by hand rather than with Question: all its graphics start off, and Yes and No
            // each get a child named Text.
            GameObject deleteConform = Ui("DeleteObjectConform", canvas, 640, 360, 400, 200);
            Off(deleteConform.AddComponent<Image>());
            Off(Label("Message", deleteConform, 0, 40, "Delete this object?"));
            Off(Button("Yes", deleteConform, -80, -50, null).GetComponent<Image>());
            // Finds the Yes button just made as a direct child of the panel.
            Off(Label("Text", deleteConform.transform.Find("Yes").gameObject, 0, 0, "Yes"));
            Off(Button("No", deleteConform, 80, -50, null).GetComponent<Image>());
            Off(Label("Text", deleteConform.transform.Find("No").gameObject, 0, 0, "No"));

            GameObject editOptions = Panel("EditWallOptions", canvas, 190, 360, 200, 440);
            GameObject colorPanel = Button("ColorPanel", editOptions, -50, 160, editWall.ApplyColor);
            GameObject copyColor = Button("CopyColor", editOptions, 50, 160, editWall.ColorCopy);
            GameObject cameraIcon = Button("Camera", editOptions, -50, 90, editWall.ApplyImage);
            Button("FloorDesigns", editOptions, 50, 90, editWall.ActiveFloorDesignList);
            GameObject ok = Button("Ok", editOptions, 0, -170, editWall.CloseEditWallOptions);
            GameObject swatch = Ui("Swatch", editOptions, 0, 0, 80, 80);
            swatch.AddComponent<Image>();
            EventTrigger trigger = swatch.AddComponent<EventTrigger>();
            // Dragging the swatch calls Drag, and releasing it calls PastColor. The event data is
            // dropped by Entry.
            trigger.triggers.Add(Entry(EventTriggerType.Drag, editWall.Drag));
            trigger.triggers.Add(Entry(EventTriggerType.EndDrag, editWall.PastColor));
            // Placed to the right of the options and inactive; its Close button has no listener.
            GameObject picker = Ui("ColorPicker", editOptions, 330, 0, 400, 240);
            picker.AddComponent<Image>();
            picker.AddComponent<vc3ColorPicker>();
            Button("Close", picker, 180, 100, null);
            picker.SetActive(false);

            GameObject objectList = Catalogue("ObjectList", canvas, "GridObjects", ui.DeactiveObjectList, out GameObject objectItem);
            // The template is its own roomObject, and the scroll panel is passed along with it.
            objectItem.AddComponent<ObjectsDrag>().roomObject = objectItem;
            objectItem.GetComponent<ObjectsDrag>().scrollRect = objectList;
            GameObject floorDesignList = Catalogue("FloorDesignList", canvas, "GridFloorDesigns", editWall.DeactiveFloorDesignList, out GameObject floorItem);
            floorItem.AddComponent<FloorDesignDrag>().texture = floorItem;
            floorItem.GetComponent<FloorDesignDrag>().scrollRect = floorDesignList;
            // Handed to AddFloorDesign as its texture.
            GameObject floorDesignImage = Ui("FloorDesignImage", canvas, 50, 0, 100, 100);
            floorDesignImage.AddComponent<Image>();

            GameObject exit = Question("Exit", canvas, "Leave the designer?", "Yes", ui.Yes, "No", ui.No);
            GameObject saveConformation = Question("SaveConformation", canvas, "Save the design before leaving?", "ExitWithSave", ui.ExitWithSave, "ExitWithoutSave", ui.ExitWithoutSave);
            GameObject roomDimensions = Panel("RoomDimensions", canvas, 640, 360, 400, 300);
            // Each field gets an Image and an InputField under RoomDimensions, stacked at y 80, 20
            // and -40.
            InputField Field(string name, float y)
            {
                GameObject field = Ui(name, roomDimensions, 0, y, 200, 40);
                field.AddComponent<Image>();
                return field.AddComponent<InputField>();
            }
            ui.newLength = Field("NewLength", 80);
            ui.newWidth = Field("NewWidth", 20);
            ui.newHeight = Field("NewHeight", -40);
            Button("Ok", roomDimensions, -80, -110, ui.Ok);
            Button("Cancel", roomDimensions, 80, -110, ui.Cancel);
            GameObject clearConform = Question("ClearRoomObjectConform", canvas, "Remove every object?", "Yes", download.Yes, "No", download.No);
            GameObject exitUnity = Panel("ExitUnity", canvas, 640, 360, 400, 150);
            // Starts with empty text; LoadDesign receives it as exitUnityText.
            Text exitUnityText = Label("Text", exitUnity, 0, 20, "");
            Button("Ok", exitUnity, 0, -40, loadDesign.Exit);
            // A zero-size anchor near the top centre.
            GameObject objectsDimension = Ui("ObjectsDimension", canvas, 640, 600, 0, 0);

            // References are assigned only now, when every object they name has been built.
            cameraController.normalView = normalView;
            cameraController.topView = topView;
            cameraController.sideView = sideView;
            cameraController.objectList = objectList;
            editWall.floorDesignList = floorDesignList;
            editWall.editOptions = editOptions;
            editWall.editWall = paint;
            editWall.PickerGameObject = picker;
            editWall.Copy = swatch;
            editWall.colorPanelIcon = colorPanel;
            editWall.copyIcon = copyColor;
            editWall.cameraIcon = cameraIcon;
            editWall.okIcon = ok;
            createDesign.room = room;
            createDesign.tragetWalls = tragetWalls;
            createDesign.DirectionalLight = light;
            loadDesign.room = room;
            loadDesign.exitUnity = exitUnity;
            loadDesign.exitUnityText = exitUnityText;
            saveDesign.UICanvas = canvas;
            saveDesign.InsertObj = insert;
            saveDesign.Preview = preview;
            applyImage.imageBox = swatch;
            download.room = roomObjects;
            download.clearRoomObjectConform = clearConform;
            download.clearRoomObjectIcon = clear;
            addFloorDesign.texture = floorDesignImage;
            // Looked up by the same grid name that Catalogue was given, so the two names must
            // match.
            list.ContentPanel = objectList.transform.Find("GridObjects").gameObject;
            list.ObjectPrefab = objectItem;
            // The Dropdown and Scrollbar sit on the panel itself, not on the grid.
            list.objectDropdown = objectList.GetComponent<Dropdown>();
            list.objectScroll = objectList.GetComponent<Scrollbar>();
            floorList.ContentPanel = floorDesignList.transform.Find("GridFloorDesigns").gameObject;
            floorList.FloorDesignPrefab = floorItem;
            floorList.fabricsDropdown = floorDesignList.GetComponent<Dropdown>();
            floorList.fabricsScroll = floorDesignList.GetComponent<Scrollbar>();
            ui.objectList = objectList;
            ui.objectInsertIcon = insert;
            ui.exit = exit;
            ui.saveConformation = saveConformation;
            ui.paintWallIcon = paint;
            ui.editWallOption = editOptions;
            ui.preview = preview;
            ui.edit = edit;
            ui.screenCapture = capture;
            ui.expand = expand;
            ui.hide = hide;
            ui.roomDimensionsPanel = roomDimensions;
            ui.newDimension = dimension;
            ui.objectsDimension = objectsDimension;
            ui.clearRoomObjectIcon = clear;
            ui.clearRoomObjectConform = clearConform;
            ui.deleteObjectConform = deleteConform;
            ui.normalView = normalView;
            ui.topView = topView;
            ui.sideView = sideView;
            // Switched off only after the wiring, so the scripts already hold references to these
            // panels.
            foreach (GameObject panel in new[] { editOptions, objectList, floorDesignList, exit, saveConformation, roomDimensions, clearConform, exitUnity })
                panel.SetActive(false);
            // The toolbar starts folded to its Expand button, as Hide and a capture leave it.
            foreach (GameObject tool in new[] { hide, insert, paint, dimension, clear, normalView, topView, sideView })
                tool.SetActive(false);

            // Its Start opens the design, so it comes last.
            designer.AddComponent<GetDatas>();
        });
    }

    /// <summary>
    /// Every UI element passes through here. It gets a RectTransform, layer 5, an anchored offset
    /// in its parent and a size.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.layer = 5;
        RectTransform rect = (RectTransform)go.transform;
        // Parented before positioning, so the offset is taken in the parent.
        rect.SetParent(parent.transform);
        rect.anchoredPosition3D = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject Panel(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject panel = Ui(name, parent, x, y, width, height);
        // A light grey Image gives every panel its background.
        panel.AddComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 1);
        return panel;
    }

    /// <summary>A panel in the middle of the screen with a question and two buttons.</summary>
    static GameObject Question(string name, GameObject parent, string text, string yes, UnityAction onYes, string no, UnityAction onNo)
    {
        // Centred on the 1280 by 720 screen, with the question above the yes button on the left
        // and the no button on the right.
        GameObject panel = Panel(name, parent, 640, 360, 400, 200);
        Label("Text", panel, 0, 40, text);
        Button(yes, panel, -80, -50, onYes);
        Button(no, panel, 80, -50, onNo);
        return panel;
    }

    static GameObject Button(string name, GameObject parent, float x, float y, UnityAction click)
    {
        GameObject button = Ui(name, parent, x, y, 50, 50);
        button.AddComponent<Image>();
        Button b = button.AddComponent<Button>();
        // A null click leaves the button with no listener.
        if (click != null) b.onClick.AddListener(click);
        return button;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text)
    {
        // Labels are 300 by 30.
        Text label = Ui(name, parent, x, y, 300, 30).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Disables only the component, so the object stays active and can still be found.
    /// </summary>
    static void Off(Behaviour graphic) => graphic.enabled = false;

    static EventTrigger.Entry Entry(EventTriggerType id, UnityAction call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
        // Wraps a parameterless action, so the handler never sees the event data.
        entry.callback.AddListener(data => call());
        return entry;
    }

    /// <summary>A list panel on the right: Dropdown, Scrollbar and ScrollRect, a grid whose child 0 is the item template, and Close.</summary>
    static GameObject Catalogue(string name, GameObject parent, string gridName, UnityAction close, out GameObject item)
    {
        // Placed on the right: 580 high around y 330, so it spans y 40 to 620.
        GameObject panel = Panel(name, parent, 1140, 330, 280, 580);
        panel.AddComponent<Dropdown>();
        panel.AddComponent<Scrollbar>();
        panel.AddComponent<ScrollRect>();
        Button("Close", panel, 115, 265, close);
        GameObject grid = Ui(gridName, panel, 0, -20, 260, 520);
        // Cells of 120 with spacing of 10 take 120 + 10 + 120 = 250 of the 260 pixel grid, so two
        // columns fit.
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.cellSize = new Vector2(120, 120);
        layout.spacing = new Vector2(10, 10);
        // The grid's first child, the template that the list controllers receive as their prefab.
        item = Ui("Item", grid, 0, 0, 120, 120);
        item.AddComponent<Image>();
        return panel;
    }
}
