/*
 * Drives the room-design screen's UI and the main camera. It toggles panels and button
 * interactivity, and walks every child of RoomObjects to switch each one's ObjectController on or
 * off. It sends new room dimensions to SaveDesign, CreateDesign and DownloadAssetObject. The
 * camera bounds NS_Position, EW_Position and FC_Position are set in GetLimits and again in Ok,
 * then read by the Move methods, LimitCameraEnvironment, CameraReset and CameraCurrentPosition.
 * Escape toggles an exit panel whose handlers either call the Android activity's goBack or save
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICanvasController : MonoBehaviour
{
    /// <summary>
    /// Hidden in Start and shown only while the Delay coroutine waits.
    /// </summary>
    private Text showMessage;
    private Image saveButton;
    public GameObject objectList;
    public GameObject objectInsertIcon;
    public GameObject exit;
    public GameObject saveConformation;
    public GameObject paintWallIcon;
    public GameObject editWallOption;
    public GameObject preview;
    public GameObject edit;
    public GameObject screenCapture;
    public GameObject expand;
    public GameObject hide;
    public GameObject roomDimensionsPanel;
    public GameObject newDimension;
    public GameObject objectsDimension;
    public GameObject clearRoomObjectIcon;
    public GameObject clearRoomObjectConform;
    public GameObject deleteObjectConform;
    public GameObject normalView;
    public GameObject topView;
    public GameObject sideView;
    public InputField newLength;
    public InputField newWidth;
    public InputField newHeight;
    /// <summary>
    /// Scratch value holding the camera's yaw in degrees, rewritten by each Move method.
    /// </summary>
    private float yRotation;
    private Vector3 currentCameraPosition;
    /// <summary>
    /// Half-extents of the box the camera may move in: EW on x, FC on y, NS on z, each applied as
    /// ±value around the origin.
    /// </summary>
    private float EW_Position;
    private float FC_Position;
    private float NS_Position;
    /// <summary>
    /// Room size in the user's units as typed; Ok multiplies each by 10 to get scene units.
    /// </summary>
    private float length,width,height;
    /// <summary>
    /// Parent of the placed objects; the loops expect every child to carry an ObjectController.
    /// </summary>
    private Transform children;

    /// <summary>
    /// World units moved per Move call.
    /// </summary>
    private float moveSpeed = 2.0f;
    /// <summary>
    /// True when the next Escape should open the exit panel, false when it should close it.
    /// </summary>
    private bool isExitPanel = true;

    void Start()
    {
        // These are found by name and path once. Every method that uses children, showMessage or
        // saveButton depends on Start having run and on those scene objects existing under these
        // names.
        children = GameObject.Find("RoomObjects").transform;
        showMessage = GameObject.Find("UICanvas/ShowMessage").GetComponent<Text>();
        saveButton = GameObject.Find("UICanvas/Menu/SaveDesign").GetComponent<Image>();
        showMessage.enabled = false;


        // Each field writes its value only when editing ends; float.Parse throws on empty or
        // non-numeric text, and the stored value then stays as it was.
        newLength.onEndEdit.AddListener(delegate { length = float.Parse(newLength.text); });
        newWidth.onEndEdit.AddListener(delegate { width = float.Parse(newWidth.text); });
        newHeight.onEndEdit.AddListener(delegate { height = float.Parse(newHeight.text); });
    }

    /// <summary>
    /// userRoomD is the size in user units and roomD in scene units, with x as length, y as width
    /// and z as height.
    /// </summary>
    public void GetLimits(Vector3 userRoomD, Vector3 roomD)
    {
        length = userRoomD.x;
        width = userRoomD.y;
        height = userRoomD.z;
        // fieldOfView*PI/360 is half the vertical field of view in radians. For example, with fov
        // 60, tan ≈ 0.577, and with roomD (40,30,20), (20+8)/0.577 ≈ 48.5, so NS = (40+48.5+8)/2 ≈
        // 48.25 and EW ≈ 43.25.
        NS_Position = (roomD.x + ((roomD.z + 8f) / Mathf.Tan(Camera.main.fieldOfView * Mathf.PI / 360)) + 8f) / 2f;
        EW_Position = (roomD.y + ((roomD.z + 8f) / Mathf.Tan(Camera.main.fieldOfView * Mathf.PI / 360)) + 8f) / 2f;
        FC_Position = roomD.z / 2f;
        // Starts the camera centred on x and y, at the south limit of z.
        Camera.main.transform.position = new Vector3(0, 0, -NS_Position);
    }

    public bool CameraCurrentPosition()
    {
        Vector3 cameraCurrentPos = Camera.main.transform.position;
        // True only when the camera is more than 0.1 inside every limit, so a position clamped
        // exactly onto ±EW_Position by LimitCameraEnvironment counts as outside.
        if(cameraCurrentPos.x < EW_Position - 0.1f && cameraCurrentPos.x > -EW_Position + 0.1f && cameraCurrentPos.y < FC_Position - 0.1f && cameraCurrentPos.y > -FC_Position + 0.1f && cameraCurrentPos.z < NS_Position - 0.1f && cameraCurrentPos.z > -NS_Position + 0.1f)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        // Opening the panel freezes the editing UI first; closing it restores the UI after hiding
        // the panel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (isExitPanel)
            {
                StopEverything(false);
                exit.SetActive(true);
            }
            else
            {
                exit.SetActive(false);
                StopEverything(true);
            }
            isExitPanel = !isExitPanel;
        }
    }

    public void Yes()
    {
        exit.SetActive(false);
        // When the design is saved, the app returns through the Android activity; otherwise the
        // user is asked whether to save.
        if (FindObjectOfType<SaveDesign>().isSaved)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("goBack");
        }
        else {
            saveConformation.SetActive(true);
        }
    }

    public void No()
    {
        exit.SetActive(false);
        StopEverything(true);
        // Resets the toggle so the next Escape opens the panel again.
        isExitPanel = true;
    }

    public void ExitWithSave()
    {
        saveConformation.SetActive(false);
        // The flag is set before SaveRoom is called so that it is already in place when the save
        // runs.
        FindObjectOfType<SaveDesign>().isExitAction = true;
        FindObjectOfType<SaveDesign>().SaveRoom();        
    }

    public void ExitWithoutSave()
    {
        saveConformation.SetActive(false);
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("goBack");
    }

    /// <summary>
    /// With val false it also closes the wall, floor and object lists, collapses the toolbar, hides
    /// the dimension and clear-room panels and turns off each object's controller. With val true it
    /// only re-enables the components and buttons below.
    /// </summary>
    void StopEverything(bool val)
    {

        if (!val)
        {
            FindObjectOfType<EditWall>().CloseEditWallOptions();
            FindObjectOfType<EditWall>().DeactiveFloorDesignList();
            DeactiveObjectList();
            ExpandHide(false);
            roomDimensionsPanel.SetActive(false);
            clearRoomObjectConform.SetActive(false);
            // A local lookup that shadows the children field and points at the same RoomObjects
            // transform.
            Transform children = GameObject.Find("RoomObjects").transform;
            if (children.childCount > 0)
            {
                foreach (Transform child in children)
                {
                    child.gameObject.GetComponent<ObjectController>().EnableController(false);
                }
            }
        }

        ObjectControllerEnable(val);
        screenCapture.GetComponent<Button>().interactable = val;
        // saveButton holds the Image, so its Button is fetched from the same GameObject.
        saveButton.GetComponent<Button>().interactable = val;
        preview.GetComponent<Button>().interactable = val;
        edit.GetComponent<Button>().interactable = val;
        // The expand button is touched only when the edit button is hidden, which is the state
        // EditRoom leaves.
        if (!edit.activeSelf)
        {
            expand.GetComponent<Button>().interactable = val;
        }
    }

    /// <summary>
    /// Sets each ObjectController's enabled flag, which stops or resumes Unity calling its
    /// per-frame methods.
    /// </summary>
    public void ObjectControllerEnable(bool val)
    {
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().enabled = val;
            }
        }
    }

    /// <summary>
    /// Pre-fills the fields with the stored size, closes the other tools and opens the dimensions
    /// panel. The panel's button is disabled so it can't be reopened until Ok or Cancel restore it.
    /// </summary>
    public void GetNewDimensions()
    {
        newLength.text = length.ToString();
        newWidth.text = width.ToString();
        newHeight.text = height.ToString();
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        FindObjectOfType<DownloadAssetObject>().No();
        DeactiveObjectList();
        roomDimensionsPanel.SetActive(true);
        newDimension.GetComponent<Button>().interactable = false;
        ObjectControllerEnable(false);
    }

    public void Ok(){
        // The fields' listeners are put back each time Ok runs, so they never pile up. They only
        // affect later edits, so Ok works with the values already stored.
        newLength.onEndEdit.RemoveAllListeners();
        newWidth.onEndEdit.RemoveAllListeners();
        newHeight.onEndEdit.RemoveAllListeners();
        newLength.onEndEdit.AddListener(delegate { length = float.Parse(newLength.text); });
        newWidth.onEndEdit.AddListener(delegate { width = float.Parse(newWidth.text); });
        newHeight.onEndEdit.AddListener(delegate { height = float.Parse(newHeight.text); });
        // Scene units are ten times user units: a room of 4 × 3 × 2.5 gives l=40, w=30, h=25 and
        // FC_Position=12.5.
        float h = 10.0f * height;
        float l = 10.0f * length;
        float w = 10.0f * width;

        // Same formula as GetLimits, recomputed so the Move methods clamp to the resized room.
        NS_Position = (l + ((h + 8f) / Mathf.Tan(Camera.main.fieldOfView * Mathf.PI / 360)) + 8f) / 2f;
        EW_Position = (w + ((h + 8f) / Mathf.Tan(Camera.main.fieldOfView * Mathf.PI / 360)) + 8f) / 2f;
        FC_Position = h / 2f;
        Vector3 userRoomD = new Vector3(length, width, height);
        Vector3 roomD = new Vector3(l, w, h);
        FindObjectOfType<DownloadAssetObject>().GetDimensions(roomD);
        FindObjectOfType<CreateDesign>().ResizeRoom(roomD);
        FindObjectOfType<SaveDesign>().GetDimensions(userRoomD, roomD);
        // Marks the design unsaved, so a later Yes on exit asks about saving.
        FindObjectOfType<SaveDesign>().isSaved = false;
        ObjectControllerEnable(true);
        roomDimensionsPanel.SetActive(false);
        newDimension.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Values the field listeners already stored in length, width and height stay there, so they
    /// reappear the next time the panel opens.
    /// </summary>
    public void Cancel(){
        ObjectControllerEnable(true);
        roomDimensionsPanel.SetActive(false);
        newDimension.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// true shows the tool icons, the view buttons and hide and makes the icons clickable; false
    /// reverses that. expand is always set to the opposite of hide.
    /// </summary>
    public void ExpandHide(bool value)
    {
        objectInsertIcon.GetComponent<Button>().interactable = value;
        paintWallIcon.GetComponent<Button>().interactable = value;
        newDimension.GetComponent<Button>().interactable = value;
        clearRoomObjectIcon.GetComponent<Button>().interactable = value;
        objectInsertIcon.SetActive(value);
        paintWallIcon.SetActive(value);
        newDimension.SetActive(value);
        clearRoomObjectIcon.SetActive(value);
        normalView.SetActive(value);
        topView.SetActive(value);
        sideView.SetActive(value);
        expand.SetActive(!value);
        hide.SetActive(value);
    }

    /// <summary>
    /// Enters edit mode: the preview button shows, the edit button hides, and the tool buttons,
    /// including expand, become clickable again.
    /// </summary>
    public void EditRoom()
    {
        bool value = true;
        ObjectControllerEnable(value);
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        objectInsertIcon.GetComponent<Button>().interactable = true;
        paintWallIcon.GetComponent<Button>().interactable = true;
        newDimension.GetComponent<Button>().interactable = true;
        clearRoomObjectIcon.GetComponent<Button>().interactable = true;
        expand.GetComponent<Button>().interactable = true;
        preview.SetActive(value);
        edit.SetActive(!value);
        objectsDimension.SetActive(value);
    }

    /// <summary>
    /// Enters preview mode: it collapses the toolbar, closes every panel, deselects each object and
    /// disables its controller. expand stays unclickable until EditRoom.
    /// </summary>
    public void Preview()
    {
        bool value = false;
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        ExpandHide(false);
        expand.GetComponent<Button>().interactable = false;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
        clearRoomObjectConform.SetActive(value);
        editWallOption.SetActive(value);
        preview.SetActive(value);
        edit.SetActive(!value);
        objectList.SetActive(value);
        roomDimensionsPanel.SetActive(value);
        ObjectControllerEnable(value);
        objectsDimension.SetActive(value);
    }

    public void ViewDesign()
    {
        bool value = false;

        preview.SetActive(value);
        screenCapture.SetActive(value);
        expand.SetActive(value);
        // Disables only the save button's Image, not its GameObject.
        saveButton.enabled = value;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().HighlighterEnable(false);
            }
        }
        ObjectControllerEnable(value);
    }

    public void ActiveObjectList(){
        showMessage.text = "Loading room objects please wait...";
        objectInsertIcon.GetComponent<Button>().interactable = false;
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        roomDimensionsPanel.SetActive(false);
        FindObjectOfType<DownloadAssetObject>().No();
        // Clears each object's selection, highlight and controller before the list opens.
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().thisObject = false;
                child.gameObject.GetComponent<ObjectController>().HighlighterEnable(false);
                child.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
        roomDimensionsPanel.SetActive(false);
        // The list itself opens after a one-second wait in Delay, while the loading message is
        // visible.
        StartCoroutine(Delay(1.0f));
    }

    /// <summary>
    /// Acts only when the list is open. It goes back to the top view, re-enables the insert button
    /// and moves the logo back to x = -50, undoing Delay's shift to -215.
    /// </summary>
    public void DeactiveObjectList(){
        if (objectList.activeSelf)
        {
            objectList.SetActive(false);
            FindObjectOfType<CameraController>().TopView();
            objectInsertIcon.GetComponent<Button>().interactable = true;
            GameObject.Find("UICanvas/Logo").GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-50.0f, 30, 0);
        }
    }

    /// <summary>
    /// Coroutine: shows the loading message for delay seconds, then opens the object list, switches
    /// to the top view and moves the logo left.
    /// </summary>
    IEnumerator Delay(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        showMessage.enabled = false;
        objectList.SetActive(true);
        FindObjectOfType<CameraController>().TopView();
        GameObject.Find("UICanvas/Logo").GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-215.0f, 30, 0);
    }

    public void CameraReset()
    {
        if (Camera.main.orthographic)
        {
            // Compares the quaternion's x component, not an Euler angle. It is 0 for identity or
            // pure yaw, about 0.707 for the 90° top-down rotation set below.
            if (Camera.main.transform.rotation.x == 0.0f)
            {
                Vector3 vertical_Dimension = GameObject.Find("tragetNorthWall").transform.localScale;
                Camera.main.transform.rotation = Quaternion.identity;
                Camera.main.transform.position = new Vector3(0, 0, -NS_Position);
                // Ortho size is half the visible height; a wall scaled 25 tall gives (25+10)/2 =
                // 17.5.
                Camera.main.orthographicSize = (vertical_Dimension.y + 10) / 2;
            }
            else
            {
                Vector3 horizontal_Dimension = GameObject.Find("floor").transform.localScale;
                Vector3 vertical_Dimension = GameObject.Find("tragetNorthWall").transform.localScale;
                // Puts the camera one unit above half the wall height, looking straight down.
                Camera.main.transform.position = new Vector3(0, (vertical_Dimension.y / 2f) + 1, 0);
                Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
                // Sizes to the larger floor side: a floor scaled (40, 30) gives (40+10)/2 = 25.
                if (horizontal_Dimension.x > horizontal_Dimension.y)
                {
                    Camera.main.orthographicSize = (horizontal_Dimension.x + 10) / 2;
                }
                else
                {
                    Camera.main.orthographicSize = (horizontal_Dimension.y + 10) / 2;
                }
            }
        }
        else
        {
            // Perspective reset: back to GetLimits' start position, facing +z with a 55° field of
            // view.
            Camera.main.transform.position = new Vector3(0, 0, -NS_Position);
            Camera.main.transform.rotation = Quaternion.identity;
            Camera.main.fieldOfView = 55f;
        }
    }

    public void MoveFront()
    {
        // The yaw picks the world axis closest to the camera's facing; yaw 90 moves along +x. At
        // exactly 45, 135, 225 or 315 no branch matches and the camera stays put.
        yRotation = Camera.main.transform.eulerAngles.y;
        if (yRotation > 315 || yRotation < 45)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, moveSpeed);
        }
        else if (yRotation > 45 && yRotation < 135)
        {
            Camera.main.transform.position += new Vector3(moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 135 && yRotation < 225)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, -moveSpeed);
        }
        else if (yRotation > 225 && yRotation < 315)
        {
            Camera.main.transform.position += new Vector3(-moveSpeed, 0.0f, 0.0f);
        }
        LimitCameraEnvironment();
    }

    /// <summary>
    /// Moves 90° clockwise from the facing used in MoveFront; yaw 0 moves along +x.
    /// </summary>
    public void MoveRight()
    {
        yRotation = Camera.main.transform.eulerAngles.y;
        if (yRotation > 315 || yRotation < 45)
        {
            Camera.main.transform.position += new Vector3(moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 45 && yRotation < 135)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, -moveSpeed);
        }
        else if (yRotation > 135 && yRotation < 225)
        {
            Camera.main.transform.position += new Vector3(-moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 225 && yRotation < 315)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, moveSpeed);
        }
        LimitCameraEnvironment();
    }

    /// <summary>
    /// Opposite of MoveFront for each yaw band.
    /// </summary>
    public void MoveBack()
    {
        yRotation = Camera.main.transform.eulerAngles.y;
        if (yRotation > 315 || yRotation < 45)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, -moveSpeed);
        }
        else if (yRotation > 45 && yRotation < 135)
        {
            Camera.main.transform.position += new Vector3(-moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 135 && yRotation < 225)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, moveSpeed);
        }
        else if (yRotation > 225 && yRotation < 315)
        {
            Camera.main.transform.position += new Vector3(moveSpeed, 0.0f, 0.0f);
        }
        LimitCameraEnvironment();
    }

    /// <summary>
    /// Opposite of MoveRight for each yaw band.
    /// </summary>
    public void MoveLeft()
    {
        yRotation = Camera.main.transform.eulerAngles.y;
        if (yRotation > 315 || yRotation < 45)
        {
            Camera.main.transform.position += new Vector3(-moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 45 && yRotation < 135)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, moveSpeed);
        }
        else if (yRotation > 135 && yRotation < 225)
        {
            Camera.main.transform.position += new Vector3(moveSpeed, 0.0f, 0.0f);
        }
        else if (yRotation > 225 && yRotation < 315)
        {
            Camera.main.transform.position += new Vector3(0.0f, 0.0f, -moveSpeed);
        }
        LimitCameraEnvironment();
    }

    /// <summary>
    /// Moves along world y whatever the camera's rotation.
    /// </summary>
    public void MoveUp()
    {
        Camera.main.transform.position += new Vector3(0.0f, moveSpeed, 0.0f);
        LimitCameraEnvironment();
    }

    public void MoveDown()
    {
        Camera.main.transform.position += new Vector3(0.0f, -moveSpeed, 0.0f);
        LimitCameraEnvironment();
    }

    /// <summary>
    /// Clamps each axis on its own against the room limits. Each clamp carries the ones before it,
    /// so when several axes are out, all of them are clamped.
    /// </summary>
    public void LimitCameraEnvironment()
    {
        currentCameraPosition = Camera.main.transform.position;
        // x is clamped exactly onto ±EW_Position, while y and z are pulled 0.1 inside their
        // limits.
        if (currentCameraPosition.x >= EW_Position)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(EW_Position, currentCameraPosition.y, currentCameraPosition.z);
        }
        else if (currentCameraPosition.x <= -EW_Position)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(-EW_Position, currentCameraPosition.y, currentCameraPosition.z);
        }
        // The ceiling limit is FC_Position+1: with FC=10, y = 11.5 becomes 10.9, and y = -10
        // becomes -9.9.
        if (currentCameraPosition.y >= FC_Position + 1)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(currentCameraPosition.x, FC_Position + 1 - 0.1f, currentCameraPosition.z);
        }
        else if (currentCameraPosition.y <= -FC_Position)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(currentCameraPosition.x, -FC_Position + 0.1f, currentCameraPosition.z);
        }
        // With NS = 48.25, z = 50 becomes 48.15 and z = -49 becomes -48.15.
        if (currentCameraPosition.z >= NS_Position)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(currentCameraPosition.x, currentCameraPosition.y, NS_Position - 0.1f);
        }
        else if (currentCameraPosition.z <= -NS_Position)
        {
            Camera.main.transform.position = currentCameraPosition = new Vector3(currentCameraPosition.x, currentCameraPosition.y, -NS_Position + 0.1f);
        }
    }
}
