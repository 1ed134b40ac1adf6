/*
 * Drives the wall-editing mode. While it is on, the user chooses a color with the picker, samples
 * a color from the screen, or starts the camera for an image, then drags a swatch (the Copy
 * object) onto a wall, the floor or the ceiling to apply it. The flags isEditWall, CopyColor and
 * SelectCamera are shared state: the public button handlers set them and Update reacts to them
 * each frame. OpenEditWallOptions must run first, because Update does nothing until it sets
 * isEditWall, and CloseEditWallOptions clears every flag again. GetWallName supplies both the
 * highlight during Drag and the target surface in PastColor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EditWall : MonoBehaviour
{

    Text showMessage;


    public GameObject floorDesignList;
    public GameObject editOptions;
    public GameObject editWall;
    public GameObject PickerGameObject;
    public GameObject Copy;
    public GameObject colorPanelIcon;
    public GameObject copyIcon;
    public GameObject cameraIcon;
    public GameObject okIcon;

    /// <summary>
    /// isEditWall gates all of Update. SelectCamera makes Update call LoadCameraImage on every
    /// frame. CopyColor arms one screen-color sample on the next tap.
    /// </summary>
    bool isEditWall;
    bool SelectCamera;
    bool CopyColor;
    /// <summary>
    /// Holds the last averaged sample produced by GetColor.
    /// </summary>
    Color copyColor;

    ApplyColor applyColor;
    ApplyImage applyImage;
    vc3ColorPicker Picker;

    private void Awake()
    {
        applyColor = FindObjectOfType<ApplyColor>();
        applyImage = FindObjectOfType<ApplyImage>();
    }

    // Use this for initialization
    void Start()
    {
        showMessage = GameObject.Find("UICanvas/ShowMessage").GetComponent<Text>();
        Picker = PickerGameObject.GetComponent<vc3ColorPicker>();
    }


    /// <summary>
    /// Raycasts the first touch through the event system. It returns true only when there are more
    /// than layerCount hits and the hit at index layerCount is not on layer 5, Unity's built-in UI
    /// layer. With 0 it tests the topmost hit. PastColor passes 1, so it tests the hit directly
    /// under the topmost one.
    /// </summary>
    bool IsPointerOverUIObject(int layerCount)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > layerCount && !(results[layerCount].gameObject.layer == 5);
    }

    void Update()
    {
        if (isEditWall)
        {
            if (Input.touchCount == 1)
            {
                // 컬러 복사
                if (Input.GetTouch(0).phase == TouchPhase.Began && CopyColor == true && IsPointerOverUIObject(0) == true)
                {
                    // This is cleared before the coroutine starts, so taps during the 0.5 s wait
                    // start no second sample. GetColor sets it to true again when it finishes.
                    CopyColor = false;

                    StartCoroutine(GetColor(0.5f, Input.GetTouch(0).position));
                }
            }

            // 카메라 전환
            if (SelectCamera == true)
            {
                // This runs on every frame while SelectCamera is set, not just once.
                applyImage.LoadCameraImage();
            }
        }
    }

    /// <summary>
    /// Turns off the Outline on every child of this object except child 0, then turns it on for the
    /// object that GameObject.Find returns for wallName. Passing null only clears the highlights.
    /// </summary>
    void HighlighterEnable(string wallName)
    {
        // 모두 비활성화
        Transform children = gameObject.transform;
        for (int i = 1; i < children.childCount; i++)
        {
            children.GetChild(i).GetComponent<cakeslice.Outline>().enabled = false;
        }

        // 해당 벽면 활성화
        if (wallName != null)
        {
            GameObject.Find(wallName).GetComponent<cakeslice.Outline>().enabled = true;
        }
    }

    /// <summary>
    /// Enables the three tool buttons, shows the options panel and locks the edit-wall button so
    /// the mode cannot be entered twice. It then calls out to the canvas, camera and download
    /// controllers. Finally it both calls EnableController(false) on every ObjectController under
    /// RoomObjects and disables those components, so furniture ignores touches while walls are
    /// edited.
    /// </summary>
    public void OpenEditWallOptions()
    {
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;

        editOptions.SetActive(true);
        editWall.GetComponent<Button>().interactable = false;


        FindObjectOfType<UICanvasController>().Cancel();
        FindObjectOfType<UICanvasController>().DeactiveObjectList();
        FindObjectOfType<CameraController>().NormalView();
        FindObjectOfType<DownloadAssetObject>().No();



        // 오브젝트 editMode 전환
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        if (roomObjects.childCount > 0)
        {
            foreach (Transform child in roomObjects)
            {
                child.gameObject.GetComponent<ObjectController>().EnableController(false);
            }
        }
        objectControllerEnable(false);
    
        isEditWall = true;

    }

    /// <summary>
    /// Undoes OpenEditWallOptions. It clears all three flags so Update goes idle, re-enables the
    /// ObjectControllers, hides the picker and any highlight, and closes the floor design list if
    /// it is open.
    /// </summary>
    public void CloseEditWallOptions()
    {
        editOptions.SetActive(false);
        editWall.GetComponent<Button>().interactable = true;

        isEditWall = false;
        CopyColor = false;
        SelectCamera = false;

        // 오브젝트 상호작용 가능
        objectControllerEnable(true);

        // 하이라이터, 피커 비활성화
        Picker.HidePicker();
        HighlighterEnable(null);

        // 패브릭 리스트 비활성화
        if (floorDesignList.activeSelf)
            floorDesignList.SetActive(false);

    }

    /// <summary>
    /// Both picker callbacks hide the picker and re-enable the color button. Only the first writes
    /// the chosen color into the swatch. It also clears the swatch's sprite, so PastColor treats
    /// the swatch as a color rather than an image.
    /// </summary>
    public void ApplyColor()
    {
        SelectCamera = false;
        CopyColor = false;

        // 버튼 비활성화
        colorPanelIcon.GetComponent<Button>().interactable = false;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;

        Picker.PickColor(col =>
        {
            Copy.GetComponent<Image>().sprite = null;
            Copy.GetComponent<Image>().color = col;

            Picker.HidePicker();

            // 버튼 활성화
            colorPanelIcon.GetComponent<Button>().interactable = true;
        }, () => {
            Picker.HidePicker();

            // 버튼 활성화
            colorPanelIcon.GetComponent<Button>().interactable = true;
        });
    }

    /// <summary>
    /// Sets enabled on the ObjectController of each direct child of RoomObjects. An empty
    /// RoomObjects does nothing.
    /// </summary>
    void objectControllerEnable(bool val)
    {
        Transform roomObjects = GameObject.Find("RoomObjects").transform;
        if (roomObjects.childCount > 0)
        {
            foreach (Transform child in roomObjects)
            {
                child.gameObject.GetComponent<ObjectController>().enabled = val;
            }
        }
    }

    /// <summary>
    /// Shows "Loading..." and opens the camera after one second through Delay. It sets
    /// SelectCamera, so Update calls LoadCameraImage every frame until another tool or
    /// CloseEditWallOptions clears the flag.
    /// </summary>
    public void ApplyImage()
    {
        // 버튼 활성화
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;

        showMessage.text = "Loading...";

        StartCoroutine(Delay(1f));

        SelectCamera = true;
        CopyColor = false;


        Picker.HidePicker();
    }


    /// <summary>
    /// Arms the screen sampler. With CopyColor set, the next single touch that begins over a non-UI
    /// hit makes Update start GetColor.
    /// </summary>
    public void ColorCopy()
    {
        // 버튼 비활성화
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = false;
        cameraIcon.GetComponent<Button>().interactable = true;


        HighlighterEnable(null);

        SelectCamera = false;
        CopyColor = true;

        Picker.HidePicker();
    }

    /// <summary>
    /// Runs while the swatch is dragged. It locks all four buttons, cancels the camera and copy
    /// modes, moves the swatch to the touch, and outlines whichever surface GetWallName reports
    /// under it, if any.
    /// </summary>
    public void Drag()
    {
        // 버튼 비활성화
        colorPanelIcon.GetComponent<Button>().interactable = false;
        copyIcon.GetComponent<Button>().interactable = false;
        cameraIcon.GetComponent<Button>().interactable = false;
        okIcon.GetComponent<Button>().interactable = false;

        SelectCamera = false;
        CopyColor = false;
        Copy.transform.position = Input.GetTouch(0).position;

        // 하이라이터
        HighlighterEnable(GetWallName());

    }


    /// <summary>
    /// Drop handler for the swatch. A null sprite means the swatch holds a plain color, which goes
    /// to ChangeColor; otherwise ChangeImage is called for the surface. Either way the swatch then
    /// snaps back to its anchor and every button unlocks.
    /// </summary>
    public void PastColor()
    {
        // 색상 적용
        if (IsPointerOverUIObject(1) == true)
        {
            if (Copy.GetComponent<Image>().sprite == null)
            {
                Color col = Copy.GetComponent<Image>().color;
                applyColor.ChangeColor(GetWallName(), col);
            }
            else
            {
                applyImage.ChangeImage(GetWallName());
            }
        }

        // 하이라이터 끄기
        HighlighterEnable(null);

        CopyColor = false;
        Copy.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

        // 버튼 활성화
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;
        okIcon.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Casts a ray from the main camera through the first touch. It returns the hit collider's name
    /// only if that is one of the six room surfaces; any other hit, or no hit, gives null. Walls
    /// whose colliders HideWalls has switched off are not hit.
    /// </summary>
    string GetWallName()
    {
        string name = null;

        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.name == "northWall")
            {
                name = "northWall";
            }
            else if (hit.collider.name == "eastWall")
            {
                name = "eastWall";
            }
            else if (hit.collider.name == "southWall")
            {
                name = "southWall";
            }
            else if (hit.collider.name == "westWall")
            {
                name = "westWall";
            }
            else if (hit.collider.name == "floor")
            {
                name = "floor";
            }
            else if (hit.collider.name == "ceiling")
            {
                name = "ceiling";
            }

        }

        return name;
    }

    /// <summary>
    /// Shows the message, waits, opens the camera, then hides and empties the message.
    /// </summary>
    IEnumerator Delay(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        applyImage.OpenCamera();
        showMessage.enabled = false;
        showMessage.text = string.Empty;
    }

    /// <summary>
    /// Takes a screenshot, waits for the file, reads it back, and averages an 11 by 11 block of
    /// pixels around the touch into the swatch color.
    /// </summary>
    IEnumerator GetColor(float delay, Vector2 coordinates)
    {
        // The file is read back only after the delay passed in, 0.5 s from Update.
        ScreenCapture.CaptureScreenshot("colorCopyTexture.jpg");

        // The offset of 5 centres the 11 by 11 loop on the touch. A touch at (200.4, 300.6) gives
        // px 195 and py 296, so it samples x 195 to 205 and y 296 to 306.
        int px = Mathf.RoundToInt(coordinates.x) - 5;
        int py = Mathf.RoundToInt(coordinates.y) - 5;

        yield return new WaitForSeconds(delay);

        string filePath = Application.persistentDataPath + "/colorCopyTexture.jpg";
        Texture2D image = FindObjectOfType<LoadTexture>().ReadTexture(filePath);

        float r = 0;
        float g = 0;
        float b = 0;
        float a = 0;

        for(int i=0; i<11; i++)
        {
            for(int j=0; j<11; j++)
            {
                r += image.GetPixel(px + i, py + j)[0];
                g += image.GetPixel(px + i, py + j)[1];
                b += image.GetPixel(px + i, py + j)[2];
                a += image.GetPixel(px + i, py + j)[3];
            }
        }

        // 121 is 11 times 11, so each channel is the mean of the sampled pixels.
        copyColor = new Color(r/121f, g/121f, b/121f, a/121f);

        Copy.GetComponent<Image>().sprite = null;
        Copy.GetComponent<Image>().color = copyColor;

        // Re-arms sampling, so the user can tap again for another color without pressing the copy
        // button.
        CopyColor = true;

    }

    /// <summary>
    /// Shows the loading text; OpenList opens the list after one second.
    /// </summary>
    public void ActiveFloorDesignList()
    {
        showMessage.text = "Loading floor designs. please wait...";
        StartCoroutine(OpenList(1.0f));
    }

    public void DeactiveFloorDesignList()
    {
        if (floorDesignList.activeSelf)
        {
            floorDesignList.SetActive(false);
            // Moves the logo back to x -50; OpenList shifts it to -215 while the list is shown.
            GameObject.Find("UICanvas/Logo").GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-50, 30, 0);
        }
    }

    IEnumerator OpenList(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        showMessage.enabled = false;

        floorDesignList.SetActive(true);
        GameObject.Find("UICanvas/Logo").GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-215, 30, 0);
    }

   
}
