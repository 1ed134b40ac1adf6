/*
 * Lets the user drag furniture from an asset bundle into a room by touch, and keeps a dictionary
 * of placed items, keyed by generated names, that is passed to SaveDesign after every change.
 * BeginDrag creates the prefab named after the dragged icon, Drag moves it with the first touch,
 * and EndDrag either keeps it under the room or destroys it. objectType, objectName and
 * newFurniture carry state across those three calls, so they must run in that order. Three type
 * lists decide whether an item keeps its height, drops to the floor at -roomDimension.z / 2, or is
 * fitted to a wall through ObjectsAutoFit and CuttingMesh. Saved designs come back through
 * LoadRoomObject. The clear, duplicate, reset and remove actions keep the dictionary and the scene
 * in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cakeslice;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DownloadAssetObject : MonoBehaviour
{
    public GameObject room;
    GameObject newFurniture;
    public GameObject clearRoomObjectConform;
    public GameObject clearRoomObjectIcon;

    /// <summary>
    /// Maps each placed object's GameObject name to its properties. ResetPosition indexes this map
    /// with the names of the children of RoomObjects, so every such child must have an entry, or
    /// the indexer throws.
    /// </summary>
    Dictionary<string, ObjectProperties> objectList = new Dictionary<string, ObjectProperties>();
    string objectName, objectType;

    /// <summary>
    /// These three lists hold asset type names, the same names used to load prefabs from the
    /// bundle. BeginDrag, Drag, EndDrag and ResetObject test membership in them to pick placement
    /// and scaling rules.
    /// </summary>
    [HideInInspector] public List<string> canChangeElevationList = new List<string>();
    [HideInInspector] public List<string> autoFitWithWall = new List<string>();
    [HideInInspector] public List<string> topToBottom = new List<string>();

    /// <summary>
    /// Multiplies the y and z scale of wall-fitted items, and all three axes of other items, when
    /// they are placed or reset.
    /// </summary>
    int scaleFactor = 26;
    Vector2 TouchPosition;
    /// <summary>
    /// Only the z component is read. It serves as the room's vertical extent, so the floor sits at
    /// -z / 2; for z = 12, floor-bound items get y = -6.
    /// </summary>
    Vector3 roomDimension;

    AssetBundle bundle; 

    SaveDesign saveDesign;
    void Awake()
    {
        saveDesign = FindObjectOfType<SaveDesign>();
    }

    public void GetDimensions(Vector3 RoomDimension)
    {
        roomDimension = RoomDimension;
    }
    public void GetAssetBundle(AssetBundle objectBundle)
    {
        bundle = objectBundle;
    }

    /// <summary>
    /// Builds a name from a random number from 0 to 99 (Range's int maximum is exclusive) and the
    /// current time as a string. If that name is already a key, it recurses with a fresh random
    /// number until the name is unused.
    /// </summary>
    string GenerateKey()
    {
        string key = "Object_" + UnityEngine.Random.Range(0, 100) + "_" + System.DateTime.Now;
        if (objectList.ContainsKey(key))
        {
            return GenerateKey();
        }
        else
        {
            return key;
        }
    }

    bool IsPointerOverUIObject()
    {
        Vector2 pos = Input.GetTouch(0).position;
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(pos.x, pos.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // Only the topmost raycast hit is checked: the method returns false when that hit is on
        // layer 5 (the UI layer) and true otherwise, also when nothing is hit, so its result is
        // inverted from its name.
        return !(results.Count > 0 && results[0].gameObject.layer == 5);
    }

    /// <summary>
    /// Turns off ObjectsDrag on every child of GridObjects, then turns it on for obj alone. The
    /// loop must come first, so that obj stays enabled even when it is one of those children. Each
    /// child and obj must carry ObjectsDrag.
    /// </summary>
    public void DisableDragScript(GameObject obj)
    {
        Transform gridObjects = GameObject.Find("GridObjects").transform;
        foreach (Transform childObject in gridObjects)
        {
            childObject.gameObject.GetComponent<ObjectsDrag>().enabled = false;
        }
        obj.GetComponent<ObjectsDrag>().enabled = true;
    }
    public void EnableDragScript()
    {
        Transform gridObjects = GameObject.Find("GridObjects").transform;
        foreach (Transform childObject in gridObjects)
        {
            childObject.gameObject.GetComponent<ObjectsDrag>().enabled = true;
        }
    }

    /// <summary>
    /// Creates the dragged item. The name of the UI object that was touched is the asset name
    /// looked up in the bundle. With no bundle, nothing is created, but the current selection is
    /// still cleared below.
    /// </summary>
    public void BeginDrag(GameObject roomObject)
    {
        objectType = roomObject.name;

        if (bundle != null)
        {
            GameObject asset = bundle.LoadAsset<GameObject>(objectType);
            newFurniture = Instantiate(asset);
            newFurniture.transform.localScale = Vector3.one;
            newFurniture.AddComponent<BoxCollider>();
            newFurniture.AddComponent<MeshCollider>();

            // The name is assigned before AddHighlighter and before any later lookup of "Brush_" +
            // name, and EndDrag reuses it as the dictionary key.
            objectName = GenerateKey();
            newFurniture.name = objectName;
            AddHighlighter(newFurniture);

            TouchPosition = Input.GetTouch(0).position;
            // In orthographic view the touch is projected at a depth of half the room's z for
            // elevation-capable items and the full z for others. In perspective view, the x and y
            // of a point projected at depth 100 become world x and z, and y is 0 or the floor
            // height.
            if (Camera.main.orthographic)
            {
                if (canChangeElevationList.Contains(objectType))
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, roomDimension.z / 2));
                }
                else
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, roomDimension.z));
            }
            else
            {
                Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, 100));
                if (canChangeElevationList.Contains(objectType))
                {
                    newFurniture.transform.position = new Vector3(pos.x, 0, pos.y);
                }
                else
                    newFurniture.transform.position = new Vector3(pos.x, -roomDimension.z / 2, pos.y);
            }

            if (autoFitWithWall.Contains(objectType))
            {
                // Wall items are scaled so their box collider is 3 units wide on x: a collider 0.5
                // wide gives an x scale of 6. y and z are multiplied by 26. The box collider stays
                // enabled here because this width and the fitting calls that follow depend on it.
                newFurniture.transform.localScale = new Vector3(newFurniture.transform.localScale.x * 3 / newFurniture.GetComponent<BoxCollider>().size.x, newFurniture.transform.localScale.y * scaleFactor,
                    newFurniture.transform.localScale.z * scaleFactor);
                FindObjectOfType<ObjectsAutoFit>().GetWalls(newFurniture);
                FindObjectOfType<CuttingMesh>().CreateBrush(newFurniture);
                FindObjectOfType<CuttingMesh>().GetTragetWalls();
            }
            else
            {
                newFurniture.transform.localScale = newFurniture.transform.localScale * scaleFactor;
                // Items that are not fitted to a wall are turned 180 degrees about z, and their
                // box collider is switched off, leaving only the MeshCollider active.
                newFurniture.transform.rotation = Quaternion.Euler(newFurniture.transform.eulerAngles.x, newFurniture.transform.eulerAngles.y, 180f);
                newFurniture.GetComponent<BoxCollider>().enabled = false;
            }
        }
        // Deselects every object already in the room, so that only the new item is active while it
        // is dragged.
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        if (roomObjects.childCount > 0)
        {
            foreach (Transform childObject in roomObjects)
            {
                childObject.gameObject.GetComponent<ObjectController>().thisObject = false;
                childObject.gameObject.GetComponent<ObjectController>().HighlighterEnable(false);
                childObject.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
    }
    /// <summary>
    /// Moves newFurniture to the first touch on every drag event. The depth passed to
    /// ScreenToWorldPoint depends on camera pitch and item type.
    /// </summary>
    public void Drag()
    {
        TouchPosition = Input.GetTouch(0).position;

        // With pitch 0 the depth is the camera's distance on z. Otherwise it is the camera's
        // height plus an offset. For a camera at y = 20 and room z = 12, the depth is 18 for
        // topToBottom items, 23 for other elevation-capable items and 26 for floor items.
        if (Camera.main.orthographic)
        {
            if (canChangeElevationList.Contains(objectType))
            {
                if (Camera.main.transform.eulerAngles.x == 0)
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, Mathf.Abs(Camera.main.transform.position.z)));
                }
                else if (topToBottom.Contains(objectType))
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, Mathf.Abs(Camera.main.transform.position.y) - (roomDimension.z / 6)));
                }
                else
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, Mathf.Abs(Camera.main.transform.position.y) + roomDimension.z / 4));
            }
            else
            {
                if (Camera.main.transform.eulerAngles.x == 0)
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, Mathf.Abs(Camera.main.transform.position.z)));
                }
                else
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, Mathf.Abs(Camera.main.transform.position.y) + roomDimension.z / 2));
            }
        }
        else
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(TouchPosition.x, TouchPosition.y, 100));
            if (canChangeElevationList.Contains(objectType))
            {
                newFurniture.transform.position = new Vector3(pos.x, 0, pos.y);
            }
            else
                newFurniture.transform.position = new Vector3(pos.x, -roomDimension.z / 2, pos.y);
        }

        // Wall items are refitted and their cut redone on each move, which relies on the GetWalls
        // and CreateBrush calls made in BeginDrag.
        if (autoFitWithWall.Contains(objectType))
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
    }
    /// <summary>
    /// Keeps the item when the check returns true, which by that method's inverted result means the
    /// touch did not end over UI. Otherwise the item and its brush are removed.
    /// </summary>
    public void EndDrag()
    {
        if (IsPointerOverUIObject())
        {
            // Only floor-bound items are moved here, onto the floor plane. Elevation-capable items
            // keep their dragged position.
            if (canChangeElevationList.Contains(objectType))
            {
                if (Camera.main.orthographic)
                {
                    if (Camera.main.transform.eulerAngles.x == 0)
                        newFurniture.transform.position = new Vector3(newFurniture.transform.position.x,
                        newFurniture.transform.position.y, newFurniture.transform.position.z);
                    else
                        newFurniture.transform.position = new Vector3(newFurniture.transform.position.x,
                        newFurniture.transform.position.y, newFurniture.transform.position.z);
                }
                else
                    newFurniture.transform.position = new Vector3(newFurniture.transform.position.x,
                        newFurniture.transform.position.y, newFurniture.transform.position.z);
            }
            else
                newFurniture.transform.position = new Vector3(newFurniture.transform.position.x,
                    -roomDimension.z / 2, newFurniture.transform.position.z);

            // The properties are stored under the key made in BeginDrag, and the updated map is
            // sent to SaveDesign before the object is parented and given its ObjectController.
            ObjectProperties objectProperty = new ObjectProperties(objectType, canChangeElevationList.Contains(objectType),
                autoFitWithWall.Contains(objectType));
            objectList.Add(objectName, objectProperty);
            saveDesign.GetObjectList(objectList);
            newFurniture.transform.parent = room.transform;
            newFurniture.AddComponent<ObjectController>();
            newFurniture.GetComponent<ObjectController>().GetObjectProperties(objectProperty);

            if (autoFitWithWall.Contains(objectType))
            {
                FindObjectOfType<ObjectsAutoFit>().FitToWall();
                FindObjectOfType<CuttingMesh>().CutCube();
            }
            FindObjectOfType<SaveDesign>().isSaved = false;
        }
        else
        {
            // Destroy only takes effect after the current frame, so the wall cut is redone after a
            // short coroutine delay, once the item and its "Brush_" object are gone.
            Destroy(newFurniture);
            Destroy(GameObject.Find("Brush_" + newFurniture.name));
            StartCoroutine(Delay(0.03f));
        }
        // Removes any item that was not put under the room in the branch above.
        if (newFurniture.transform.parent == null)
        {
            Destroy(newFurniture);
        }
    }
    public Dictionary<string, ObjectProperties> SendObjectList()
    {
        return objectList;
    }
    /// <summary>
    /// Snaps every floor-bound child of RoomObjects to the floor, and moves each wall-fitted child
    /// onto the wall named by its brush's parent. Each wall-fitted child needs a "Brush_" object
    /// whose parent has one of the four target names; any other parent name leaves the child in
    /// place.
    /// </summary>
    public void ResetPosition()
    {
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        if (roomObjects.childCount > 0)
        {
            
            foreach (Transform childObject in roomObjects)
            {
                if (objectList[childObject.gameObject.name].canChangeElevation == false)
                {
                    childObject.gameObject.transform.position = new Vector3(childObject.gameObject.transform.position.x,
                        -roomDimension.z / 2, childObject.gameObject.transform.position.z);
                }
                if(objectList[childObject.gameObject.name].autoFitWithWall == true)
                {
                    GameObject wall;
                    GameObject BrushObject = GameObject.Find("Brush_" + childObject.gameObject.name);
                    string parentName = BrushObject.transform.parent.name;
                    BoxCollider childcollider = childObject.gameObject.GetComponent<BoxCollider>();
                    // The brush gets the child's coordinate along that wall as x, with its sign
                    // flipped for the north and west walls. It gets the collider's centre height
                    // as y, and 0 as z. A child at x = 4 on the north wall puts its brush at x =
                    // -4.
                    switch (parentName)
                    {
                        case "tragetNorthWall":
                            wall = GameObject.Find("northWall");
                            childObject.gameObject.transform.position = new Vector3(childObject.gameObject.transform.position.x,
                                childObject.gameObject.transform.position.y, wall.transform.position.z);
                            BrushObject.transform.position = new Vector3(-childObject.gameObject.transform.position.x,
                                 childcollider.bounds.center.y, 0f);
                            break;
                        case "tragetEastWall":
                            wall = GameObject.Find("eastWall");
                            childObject.gameObject.transform.position = new Vector3(wall.transform.position.x,
                                childObject.gameObject.transform.position.y, childObject.gameObject.transform.position.z);
                            BrushObject.transform.position = new Vector3(childObject.gameObject.transform.position.z,
                                 childcollider.bounds.center.y,0);
                            break;
                        case "tragetSouthWall":
                            wall = GameObject.Find("southWall");
                            childObject.gameObject.transform.position = new Vector3(childObject.gameObject.transform.position.x,
                                childObject.gameObject.transform.position.y, wall.transform.position.z);
                            BrushObject.transform.position = new Vector3(childObject.gameObject.transform.position.x,
                                 childcollider.bounds.center.y, 0f);
                            break;
                        case "tragetWestWall":
                            wall = GameObject.Find("westWall");
                            childObject.gameObject.transform.position = new Vector3(wall.transform.position.x,
                                childObject.gameObject.transform.position.y, childObject.gameObject.transform.position.z);
                            BrushObject.transform.position = new Vector3(-childObject.gameObject.transform.position.z,
                                 childcollider.bounds.center.y,0);
                            break;
                    }
                    FindObjectOfType<CuttingMesh>().ResizeBrush(childObject.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds one saved object. It does nothing when no bundle is set or when the name is already
    /// a key, so loading the same design twice adds no duplicates. Properties are registered before
    /// the prefab is created.
    /// </summary>
    public void LoadRoomObject(ObjectDatas roomObject)
    {
        if (bundle != null && !(objectList.ContainsKey(roomObject.objectName)))
        {
            ObjectProperties objectProperty =new ObjectProperties(roomObject.objectType, roomObject.canChangeElevation,roomObject.autoFitWithWall);
            objectList.Add(roomObject.objectName, objectProperty);

            GameObject asset = bundle.LoadAsset<GameObject>(roomObject.objectType);
            GameObject newFurnish = Instantiate(asset);
            saveDesign.GetObjectList(objectList);
            newFurnish.name = roomObject.objectName;
            newFurnish.transform.parent = room.transform;
            AddHighlighter(newFurnish);
            newFurnish.AddComponent<BoxCollider>();
            newFurnish.AddComponent<MeshCollider>();
            newFurnish.AddComponent<ObjectController>();
            newFurnish.GetComponent<ObjectController>().GetObjectProperties(objectProperty);
            // The saved scale, position and rotation replace those from the prefab after the
            // colliders and controller are added.
            newFurnish.transform.localScale = new Vector3(roomObject.objectScale.x, roomObject.objectScale.y,
                roomObject.objectScale.z);
            newFurnish.transform.position = new Vector3(roomObject.objectPosition.x, roomObject.objectPosition.y,
                roomObject.objectPosition.z);
            newFurnish.transform.rotation = Quaternion.Euler(roomObject.objectRotation.x, roomObject.objectRotation.y,
                roomObject.objectRotation.z); 
            // Wall items are attached to the saved brush parent, and then ResetPosition realigns
            // every object in the room, not just this one.
            if (roomObject.autoFitWithWall)
            {
                FindObjectOfType<CuttingMesh>().CreateBrush(newFurnish);
                FindObjectOfType<ObjectsAutoFit>().GetWalls(newFurnish);
                FindObjectOfType<ObjectsAutoFit>().SetParent(roomObject.objectName, roomObject.brushParentName);
                ResetPosition();
            }
            else
            {
                newFurnish.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }
    /// <summary>
    /// Returns an object to the default scale used when it was first placed, then for wall items
    /// repeats the same fitting sequence used on placement. The design is marked unsaved.
    /// </summary>
    public void ResetObject(GameObject resetObject,ObjectProperties objectProperty)
    {
        resetObject.transform.localScale = Vector3.one;
        if (objectProperty.autoFitWithWall)
        {
            // Reset uses the same 3 as when an item is first placed. A collider 1.5 wide therefore
            // gets an x scale of 2.
            resetObject.transform.localScale = new Vector3(resetObject.transform.localScale.x * 3 / resetObject.GetComponent<BoxCollider>().size.x,
                resetObject.transform.localScale.y*scaleFactor, resetObject.transform.localScale.z*scaleFactor);
            FindObjectOfType<ObjectsAutoFit>().GetWalls(resetObject);
            FindObjectOfType<CuttingMesh>().ResizeBrush(resetObject);
            FindObjectOfType<CuttingMesh>().GetTragetWalls();
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
        else
        {
            resetObject.transform.localScale = resetObject.transform.localScale * scaleFactor;
        }
        FindObjectOfType<SaveDesign>().isSaved = false;
    }
    /// <summary>
    /// Instantiate copies the source, including its ObjectController, which is then fetched without
    /// being added. The copy gets a new key and the same properties, and is offset by 3 on both x
    /// and z. This overwrites the shared objectName field.
    /// </summary>
    public void DuplicateObject(GameObject duplicateObject,ObjectProperties objectProperty)
    {
        GameObject newFurnish = Instantiate(duplicateObject);

        objectName = GenerateKey();
        objectList.Add(objectName, objectProperty);
        saveDesign.GetObjectList(objectList);
        newFurnish.name = objectName;
        newFurnish.transform.parent = room.transform;
        newFurnish.transform.position = new Vector3(duplicateObject.transform.position.x +3,duplicateObject.transform.position.y,
            duplicateObject.transform.position.z +3);
        newFurnish.transform.rotation = duplicateObject.transform.rotation;
        newFurnish.GetComponent<ObjectController>().GetObjectProperties(objectProperty);
        newFurnish.GetComponent<ObjectController>().thisObject = false;
        if (objectProperty.autoFitWithWall)
        {
            FindObjectOfType<ObjectsAutoFit>().GetWalls(newFurnish);
            FindObjectOfType<CuttingMesh>().CreateBrush(newFurnish);
            FindObjectOfType<CuttingMesh>().GetTragetWalls();
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
            // After the copy is fitted, ObjectsAutoFit is pointed back at the source object.
            FindObjectOfType<ObjectsAutoFit>().GetWalls(duplicateObject);
        } FindObjectOfType<SaveDesign>().isSaved = false;
    }
    /// <summary>
    /// Only the dictionary entry is removed. The GameObject itself is not touched here.
    /// </summary>
    public void RemoveObject(string objectName)
    {
        objectList.Remove(objectName);
        saveDesign.GetObjectList(objectList);
        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Closes the wall and canvas options. If the room has objects, it shows the confirmation
    /// panel, disables the clear icon and turns off each controller. Yes or No later closes the
    /// panel and restores the icon.
    /// </summary>
    public void clearRoomObjects()
    {
		FindObjectOfType<EditWall>().CloseEditWallOptions();
		FindObjectOfType<UICanvasController>().Cancel();
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        if(roomObjects.childCount > 0)
        {
            clearRoomObjectIcon.GetComponent<Button>().interactable = false;
            clearRoomObjectConform.SetActive(true);
            foreach (Transform childObject in roomObjects)
            {
                childObject.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
        FindObjectOfType<UICanvasController>().ObjectControllerEnable(false);
    }
    /// <summary>
    /// Confirmed clear: it empties the map, tells SaveDesign, destroys every room object with its
    /// brush, and then redoes the wall cut after the delay, as EndDrag does.
    /// </summary>
    public void Yes()
    {
        objectList.Clear();//clears the objectList
        saveDesign.GetObjectList(objectList);
        FindObjectOfType<ObjectController>().EnableController(false);  
        FindObjectOfType<ObjectResize>().HideResizeArrows();
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        //Destroy all roomObjects and Brush object
        foreach (Transform childObject in roomObjects)
        {
            Destroy(childObject.gameObject);
            Destroy(GameObject.Find("Brush_" + childObject.gameObject.name)); 
        }
        StartCoroutine(Delay(0.03f));
        clearRoomObjectConform.SetActive(false);
        clearRoomObjectIcon.GetComponent<Button>().interactable = true;
        FindObjectOfType<UICanvasController>().ObjectControllerEnable(true);
        FindObjectOfType<SaveDesign>().isSaved = false;
    }
    /// <summary>
    /// Cancelled clear: it hides the panel and restores the icon and the object controller UI
    /// without changing any objects.
    /// </summary>
    public void No()
    {
        clearRoomObjectConform.SetActive(false);
        clearRoomObjectIcon.GetComponent<Button>().interactable = true;
        FindObjectOfType<UICanvasController>().ObjectControllerEnable(true);
    }

    /// <summary>
    /// Only direct children get an Outline. A model with no children gets one on its root.
    /// </summary>
    void AddHighlighter(GameObject furniture)
    {
        Transform knownModels = furniture.transform;
        if (knownModels.childCount > 0)
        {
            foreach (Transform childCube in knownModels)
            {
                childCube.gameObject.AddComponent<Outline>();
            }
        }
        else
        {
            furniture.AddComponent<Outline>();
        }
    }

    /// <summary>
    /// Waits the given time, then asks CuttingMesh to find the target walls again and redo the cut.
    /// </summary>
    IEnumerator Delay(float delay)
    {
        yield return new WaitForSeconds(delay);
        FindObjectOfType<CuttingMesh>().GetTragetWalls();
        FindObjectOfType<CuttingMesh>().CutCube();
    }
}
