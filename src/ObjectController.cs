/*
 * Attached to each placed object, it handles touch selection and dragging for that object and
 * drives on-screen controls that all placed objects share. Start wires this instance's handlers
 * onto the shared buttons and OnDestroy takes them off, so a press reaches every instance and each
 * handler acts only when its object is selected (thisObject) and no delete is pending (isDelete).
 * Update runs ByTouch each frame, which raycasts the first touch to tell a tap that selects, a
 * hold that drags and a tap elsewhere that deselects. GetObjectProperties must be called before
 * touches or controls reach the object, because both read the stored properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class ObjectController : MonoBehaviour
{

    Image moveFront, moveBack, moveLeft, moveRight, moveUp, moveDown;
    Image resetObject, duplicateObject, delete;
    Toggle rotateToggle;
    Image rotateToggleBackground;
    Text rotateToggleLabel;
    Image rotateCW, rotateACW;
    Toggle resizeToggle;
    Image resizeToggleBackground;
    Text resizeToggleLabel;
    Image scaleI, scaleD;
    Image dimensionPanel;
    Text dimensionText;
    Image conformPanel, yesButton, noButton;
    Text message, yesText, noText;

    float yRotation;
    /// <summary>
    /// Step passed to the move functions, picked in GetObjectProperties.
    /// </summary>
    float moveSpeed;
    BoxCollider boxC;

    /// <summary>
    /// True while this object is selected; a short tap on it toggles it and a tap on another placed
    /// object clears it.
    /// </summary>
    public bool thisObject;
    /// <summary>
    /// Set by holding a still finger on the selected object; while true, finger movement drags it.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// Time.time of the last Began touch on a placed object, used for the 0.2 s tap test.
    /// </summary>
    float touchTime;
    /// <summary>
    /// Set while the delete confirmation is open; blocks touches and every control handler until
    /// Yes or No.
    /// </summary>
    bool isDelete;

    ObjectProperties objectProperty;
    Dictionary<string, ObjectProperties> objectList;
    /// <summary>
    /// Copied each frame from the resize and rotate tools; while either is set, dragging is
    /// suppressed.
    /// </summary>
    bool isResize;
    bool isRotate;

    public void GetObjectProperties(ObjectProperties objectProperties)
    {
        objectProperty = objectProperties;

        // Wall-fitted objects step ten times farther per press than free ones, 5 against 0.5.
        if (objectProperty.autoFitWithWall)
            moveSpeed = 5f;
        else
            moveSpeed = 0.5f;
    }

    void Start()
    {
        // Outlines start off; this uses only the object's own Outline components, so it can run
        // before the UI lookups.
        HighlighterEnable(false);
        // Controls are found by fixed paths under UICanvas; a path that is not in the scene makes
        // GetComponent throw on null.
        moveFront = GameObject.Find("UICanvas/ObjectController/Front").GetComponent<Image>();
        moveBack = GameObject.Find("UICanvas/ObjectController/Back").GetComponent<Image>();
        moveLeft = GameObject.Find("UICanvas/ObjectController/Left").GetComponent<Image>();
        moveRight = GameObject.Find("UICanvas/ObjectController/Right").GetComponent<Image>();
        moveUp = GameObject.Find("UICanvas/ObjectController/Up").GetComponent<Image>();
        moveDown = GameObject.Find("UICanvas/ObjectController/Down").GetComponent<Image>();

        resetObject = GameObject.Find("UICanvas/ObjectController/ResetObject").GetComponent<Image>();
        duplicateObject = GameObject.Find("UICanvas/ObjectController/Duplicate").GetComponent<Image>();
        delete = GameObject.Find("UICanvas/ObjectController/Delete").GetComponent<Image>();

        rotateToggle = GameObject.Find("UICanvas/ObjectController/Rotate").GetComponent<Toggle>();
        rotateToggleBackground = GameObject.Find("UICanvas/ObjectController/Rotate/Background").GetComponent<Image>();
        rotateToggleLabel = GameObject.Find("UICanvas/ObjectController/Rotate/Label").GetComponent<Text>();
        rotateCW = GameObject.Find("UICanvas/ObjectController/RotateCW").GetComponent<Image>();
        rotateACW = GameObject.Find("UICanvas/ObjectController/RotateACW").GetComponent<Image>();

        resizeToggle = GameObject.Find("UICanvas/ObjectController/Resize").GetComponent<Toggle>();
        resizeToggleBackground = GameObject.Find("UICanvas/ObjectController/Resize/Background").GetComponent<Image>();
        resizeToggleLabel = GameObject.Find("UICanvas/ObjectController/Resize/Label").GetComponent<Text>();
        scaleI = GameObject.Find("UICanvas/ObjectController/ScaleI").GetComponent<Image>();
        scaleD = GameObject.Find("UICanvas/ObjectController/ScaleD").GetComponent<Image>();

        dimensionPanel = GameObject.Find("UICanvas/DimensionPanel").GetComponent<Image>();
        dimensionText = GameObject.Find("UICanvas/DimensionPanel/DimensionText").GetComponent<Text>();

        conformPanel = GameObject.Find("UICanvas/DeleteObjectConform").GetComponent<Image>();
        message = GameObject.Find("UICanvas/DeleteObjectConform/Message").GetComponent<Text>();
        yesButton = GameObject.Find("UICanvas/DeleteObjectConform/Yes").GetComponent<Image>();
        yesText = GameObject.Find("UICanvas/DeleteObjectConform/Yes/Text").GetComponent<Text>();
        noButton = GameObject.Find("UICanvas/DeleteObjectConform/No").GetComponent<Image>();
        noText = GameObject.Find("UICanvas/DeleteObjectConform/No/Text").GetComponent<Text>();

        // Every placed object adds its own listeners, so one press calls each instance's handler
        // and the checks inside pick the selected one.
        moveFront.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveFront);
        moveBack.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveBack);
        moveLeft.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveLeft);
        moveRight.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveRight);
        moveUp.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveUp);
        moveDown.GetComponent<ButtonLongPress>().onLongPress.AddListener(MoveDown);

        // The new value is not used; ShowHideRotateIcons reads rotateToggle.isOn itself.
        rotateToggle.onValueChanged.AddListener((bool onValueChanged) =>
        {
            ShowHideRotateIcons();
        });
        resizeToggle.onValueChanged.AddListener((bool onValueChanged) =>
        {
            ShowHideResizeIcons();
        });

        rotateCW.GetComponent<ButtonLongPress>().onLongPress.AddListener(RotateClockwise);
        rotateACW.GetComponent<ButtonLongPress>().onLongPress.AddListener(RotateAntiClockwise);
        scaleI.GetComponent<ButtonLongPress>().onLongPress.AddListener(ScaleIncrease);
        scaleD.GetComponent<ButtonLongPress>().onLongPress.AddListener(ScaleDecrease);

        resetObject.GetComponent<Button>().onClick.AddListener(ResetObject);
        duplicateObject.GetComponent<Button>().onClick.AddListener(Duplicate);
        delete.GetComponent<Button>().onClick.AddListener(DeleteObject);
        yesButton.GetComponent<Button>().onClick.AddListener(Yes);
        noButton.GetComponent<Button>().onClick.AddListener(No);
    }

    // The controls are shared by every placed object, so a destroyed one takes off the listeners
    // that its Start put on them.
    void OnDestroy()
    {
        // moveFront is still null when Start never ran, and then there is nothing to remove.
        if (moveFront == null)
            return;
        moveFront.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveFront);
        moveBack.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveBack);
        moveLeft.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveLeft);
        moveRight.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveRight);
        moveUp.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveUp);
        moveDown.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(MoveDown);

        rotateCW.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(RotateClockwise);
        rotateACW.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(RotateAntiClockwise);
        scaleI.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(ScaleIncrease);
        scaleD.GetComponent<ButtonLongPress>().onLongPress.RemoveListener(ScaleDecrease);

        resetObject.GetComponent<Button>().onClick.RemoveListener(ResetObject);
        duplicateObject.GetComponent<Button>().onClick.RemoveListener(Duplicate);
        delete.GetComponent<Button>().onClick.RemoveListener(DeleteObject);
        yesButton.GetComponent<Button>().onClick.RemoveListener(Yes);
        noButton.GetComponent<Button>().onClick.RemoveListener(No);
    }

    /// <summary>
    /// Raycasts the first touch through the EventSystem and returns true only when the topmost hit
    /// is on a layer other than 5, Unity's built-in UI layer; a layer-5 hit or no hit gives false.
    /// Callers must ensure a touch exists, since GetTouch(0) throws otherwise.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        if(results.Count > 0)
        {
            if (results[0].gameObject.layer != 5)
               return true;
            else
                return false;
        }
        else
        {
            return false;
        }
        
    }

    /// <summary>
    /// Every instance runs the touch logic each frame, but only the selected one refreshes the
    /// dimension readout.
    /// </summary>
    void Update()
    {
        ByTouch();

        if (thisObject)
        {
            boxC = gameObject.GetComponent<BoxCollider>();

            // Each size is scale times collider size times 0.1; e.g. localScale.y 2 and size.y 15
            // give a height of 3.00.
            float height = transform.localScale.y * boxC.size.y * 0.1f;
            float width = transform.localScale.x * boxC.size.x * 0.1f;
            float depth = transform.localScale.z * boxC.size.z * 0.1f;

            // Shown as height x width x depth, two decimals each, each followed by an apostrophe.
            dimensionText.text = height.ToString("F2") + "\'" + " x " + width.ToString("F2") + "\'" + " x " + depth.ToString("F2") + "\'";
        }
    }

    void ByTouch()
    {
        isResize = FindObjectOfType<ObjectResize>().isResize;
        isRotate = FindObjectOfType<ObjectRotate>().isRotate;

        // The touch count is tested first so IsPointerOverUIObject is reached only with a touch
        // present; multi-touch and an open delete dialog skip all handling.
        if (Input.touchCount == 1 && !isDelete && IsPointerOverUIObject())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            RaycastHit hitObject;
            if (Physics.Raycast(ray, out hitObject))
            {
                Touch touch = Input.GetTouch(0);

                // Colliders are matched by name, so this branch needs the hit collider to share
                // the object's name.
                if (hitObject.collider.name == gameObject.name)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        touchTime = Time.time;
                        // Wall-fitted objects register their walls with the fit and cutting tools
                        // as soon as they are touched.
                        if (objectProperty.autoFitWithWall)
                        {
                            FindObjectOfType<ObjectsAutoFit>().GetWalls(gameObject);
                            FindObjectOfType<CuttingMesh>().GetTragetWalls();
                        }
                    }

                    // Holding still arms dragging only on a selected object; an unselected one
                    // must be tapped first.
                    if (touch.phase == TouchPhase.Stationary)
                    {
                        if (thisObject)
                        {
                            isMoving = true;
                        }
                    }

                    // A tap is an end within 0.2 s of Began; e.g. Began at 3.00 and Ended at 3.15
                    // toggles selection, Ended at 3.30 does not.
                    if (touch.phase == TouchPhase.Ended && Time.time - touchTime < 0.2f)
                    {
                        thisObject = !thisObject;
                        HighlighterEnable(thisObject);
                        EnableController(thisObject);
                        if (thisObject)
                        {
                            // Arrows are placed for this object only when it becomes selected.
                            FindObjectOfType<ObjectResize>().SetResizeArrows(gameObject, objectProperty);
                            FindObjectOfType<ObjectRotate>().SetRotateArrows(gameObject, objectProperty);
                        }
                    }
                }

                else
                {
                    objectList = FindObjectOfType<DownloadAssetObject>().SendObjectList();
                    // A tap on another placed object clears this one's selection and outline; only
                    // those two change here.
                    if (objectList.ContainsKey(hitObject.collider.name))
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            touchTime = Time.time;
                        }

                        if (touch.phase == TouchPhase.Ended && Time.time - touchTime < 0.2f)
                        {
                            thisObject = false;
                            HighlighterEnable(false);
                        }
                    }
                    else
                    {
                        // A hit on anything that is not a placed object turns camera control back
                        // on.
                        FindObjectOfType<CameraController>().enabled = true;
                    }

                }


                // These checks run whatever collider the ray hit, so a drag continues after the
                // finger leaves the object as long as the ray still hits something.
                if (touch.phase == TouchPhase.Moved && isMoving)
                {
                    if(!isResize && !isRotate)//isResize && isRotate is false
                    {
                        FindObjectOfType<ObjectControllerFunctions>().ObjectMoving(gameObject, objectProperty);
                    }
                }

                // Ending a drag gives the camera back and marks the design as changed.
                if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && isMoving)
                {
                    FindObjectOfType<CameraController>().enabled = true;
                    isMoving = false;
                    FindObjectOfType<SaveDesign>().isSaved = false;
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the shared controls by enabling their Image and Text components; rotation
    /// stays hidden for wall-fitted objects and up/down appear only when canChangeElevation is set.
    /// </summary>
    public void EnableController(bool val)
    {
        HighlighterEnable(val);
        moveFront.enabled = val;
        moveBack.enabled = val;
        moveLeft.enabled = val;
        moveRight.enabled = val;
        rotateToggleBackground.enabled = !objectProperty.autoFitWithWall && val;
        rotateToggleLabel.enabled = !objectProperty.autoFitWithWall && val;
        // Both toggles are reset to off; setting isOn fires onValueChanged when the value changes,
        // so the ShowHide handlers hide their icons and arrows.
        rotateToggle.isOn = false;
        resizeToggleBackground.enabled = val;
        resizeToggleLabel.enabled = val;
        resizeToggle.isOn = false;
        resetObject.enabled = val;
        duplicateObject.enabled = val;
        delete.enabled = val;
        dimensionPanel.enabled = val;
        dimensionText.enabled = val;
        moveUp.enabled = objectProperty.canChangeElevation && val;
        moveDown.enabled = objectProperty.canChangeElevation && val;

        // Selecting closes the wall editing options; deselecting hides any resize and rotate
        // arrows.
        if (val)
            FindObjectOfType<EditWall>().CloseEditWallOptions();
        else
        {
            FindObjectOfType<ObjectResize>().HideResizeArrows();
            FindObjectOfType<ObjectRotate>().HideRotateArrows();
        }
        
    }

    /// <summary>
    /// Rotate and resize modes exclude each other: turning rotate on switches resize off, whose own
    /// listener then hides the scale icons and resize arrows.
    /// </summary>
    void ShowHideRotateIcons()
    {
        rotateCW.enabled = rotateToggle.isOn;
        rotateACW.enabled = rotateToggle.isOn;
        if (rotateToggle.isOn)
        {
            resizeToggle.isOn = false;
            FindObjectOfType<ObjectRotate>().HideRotateArrows();
            FindObjectOfType<ObjectRotate>().ShowRotateArrows();
        }
        else
            FindObjectOfType<ObjectRotate>().HideRotateArrows();
    }

    void ShowHideResizeIcons()
    {
        scaleI.enabled = resizeToggle.isOn;
        scaleD.enabled = resizeToggle.isOn;
        if (resizeToggle.isOn)
        {
            rotateToggle.isOn = false;
            FindObjectOfType<ObjectResize>().HideResizeArrows();
            FindObjectOfType<ObjectResize>().ShowResizeArrows();
        }
        else
            FindObjectOfType<ObjectResize>().HideResizeArrows();
    }

    /// <summary>
    /// Shows or hides the delete confirmation by enabling each of its parts.
    /// </summary>
    void EnabledMessage(bool val)
    {
        conformPanel.enabled = val;
        message.enabled = val;
        yesButton.enabled = val;
        yesText.enabled = val;
        noButton.enabled = val;
        noText.enabled = val;
    }

    /// <summary>
    /// An object with children outlines each direct child, one without children outlines itself;
    /// each must carry an Outline, or GetComponent returns null and this throws.
    /// </summary>
    public void HighlighterEnable(bool val)//Frame Enable - Disable
    {
        Transform children = gameObject.transform;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<cakeslice.Outline>().enabled = val;
            }
        }
        else
        {
            gameObject.GetComponent<cakeslice.Outline>().enabled = val;
        }
        
    }

    /// <summary>
    /// Each move handler acts only for the selected object and passes moveSpeed; the rotate and
    /// scale handlers below pass no step.
    /// </summary>
    void MoveFront()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveFrontFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void MoveBack()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveBackFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void MoveLeft()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveLeftFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void MoveRight()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveRightFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void MoveUp()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveUpFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void MoveDown()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().MoveDownFunction(gameObject, objectProperty, moveSpeed);
        }
    }

    void RotateClockwise()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().RotateClockwise(gameObject, objectProperty);
        }
    }

    void RotateAntiClockwise()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().RotateAntiClockwise(gameObject, objectProperty);
        }
    }

    void ScaleIncrease()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().ScaleIncrease(gameObject, objectProperty);
        }
    }

    void ScaleDecrease()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<ObjectControllerFunctions>().ScaleDecrease(gameObject, objectProperty);
        }
    }

    /// <summary>
    /// After a reset the resize and rotate arrows are re-placed to match the object.
    /// </summary>
    void ResetObject()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<DownloadAssetObject>().ResetObject(gameObject, objectProperty);
            FindObjectOfType<ObjectResize>().ArrowsSetting();
            FindObjectOfType<ObjectRotate>().ArrowsSetting();
        }
    }

    void Duplicate()
    {
        if (thisObject && !isDelete)
        {
            FindObjectOfType<DownloadAssetObject>().DuplicateObject(gameObject, objectProperty);
        }
    }

    /// <summary>
    /// There is no selection check, so every instance sets isDelete and the scene ignores touches
    /// while the dialog is open.
    /// </summary>
    void DeleteObject()
    {
        delete.GetComponent<Button>().interactable = false;
        isDelete = true;
        EnabledMessage(true);
    }

    /// <summary>
    /// Every instance receives Yes, but only the selected one deletes itself; all of them clear
    /// isDelete and re-enable the delete button.
    /// </summary>
    public void Yes()
    {
        if (thisObject)
        {
            EnableController(false);
            FindObjectOfType<DownloadAssetObject>().RemoveObject(gameObject.name);

            FindObjectOfType<ObjectResize>().HideResizeArrows();
            FindObjectOfType<ObjectRotate>().HideRotateArrows();
            if (objectProperty.autoFitWithWall)
            {
                 Destroy(GameObject.Find("Brush_" + gameObject.name));
            }
            // Destroy takes effect at the end of the frame, so the walls are recut after a short
            // wait, once any destroyed brush is gone, and only then is this object destroyed.
            StartCoroutine(DeleteBrush(0.03f));
        }
        delete.GetComponent<Button>().interactable = true;
        EnabledMessage(false);
        isDelete = false;
    }

    public void No()
    {
        delete.GetComponent<Button>().interactable = true;
        EnabledMessage(false);
        isDelete = false;
    }

    /// <summary>
    /// del is the wait in seconds before the recut.
    /// </summary>
    IEnumerator DeleteBrush(float del)
    {
        yield return new WaitForSeconds(del);
        FindObjectOfType<CuttingMesh>().GetTragetWalls();
        FindObjectOfType<CuttingMesh>().CutCube();
        Destroy(gameObject);
    }

}
