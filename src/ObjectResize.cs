/*
 * Shows six resize handles around a room object and turns a one-finger drag on a handle into a
 * change of one axis of the object's local scale. SetResizeArrows stores the target object and its
 * properties, which every other method reads. ArrowsSetting places the handles from the object's
 * BoxCollider bounds and yaw; ShowResizeArrows calls it, Update calls it each drag frame, and
 * ObjectControllerFunctions calls it after its own edits. Update holds the active handle in
 * arrowName and isResize from touch start to release. On each move it applies a scaled delta whose
 * sign depends on object and camera yaw, and on release it marks the design unsaved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectResize : MonoBehaviour
{
    /// <summary>
    /// The handle objects must be named exactly as these fields are, because Update compares
    /// hit.collider.name and calls GameObject.Find with these strings. The Y handles sit along
    /// world Z yet scale local y, and the Z handles sit along world Y yet scale local z.
    /// </summary>
    public GameObject AxisXP;
    public GameObject AxisXN;
    public GameObject AxisYP;
    public GameObject AxisYN;
    public GameObject AxisZP;
    public GameObject AxisZN;

    /// <summary>
    /// Set only by SetResizeArrows; ShowResizeArrows, ArrowsSetting and the drag code in Update
    /// dereference roomObject and objectProperty, so SetResizeArrows must be called first.
    /// </summary>
    GameObject roomObject;
    private ObjectProperties objectProperty;
    /// <summary>
    /// Combined with Deg2Rad, this gives about 0.349 scale units per pixel of drag.
    /// </summary>
    private float resizeSpeed = 20f;

    /// <summary>
    /// Name of the handle latched when the touch began. While isResize is true, a later Began or
    /// Stationary touch does not switch to another handle.
    /// </summary>
    private string arrowName;
    public bool isResize;

    /// <summary>
    /// Yaw angles in degrees, read fresh on every Moved frame and used only to pick the signs of
    /// the resize values.
    /// </summary>
    private float objectRotation;
    private float cameraRotation;

    private float resizeValueX;
    private float resizeValueY;
    private float resizeValueZ;

    private Vector2 touchDelta;
    /// <summary>
    /// Scratch values for ArrowsSetting, overwritten on each call.
    /// </summary>
    private Bounds objBounds;
    private Vector3 arrowCenter;
    private Vector3 axis;
    private BoxCollider boxC;
    private float length;
    private float width;
    private float height;

    /// <summary>
    /// Casts through all of the EventSystem's raycasters at finger 0. It returns true only when at
    /// least one result exists and the first is not on layer 5, Unity's built-in UI layer. A touch
    /// whose first result is on the UI layer, or a touch that hits nothing, returns false.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0 && results[0].gameObject.layer != 5;
    }

    /// <summary>
    /// Stores the target only; it neither moves nor shows the handles.
    /// </summary>
    public void SetResizeArrows(GameObject roomObj, ObjectProperties objectProperties)
    {
        roomObject = roomObj;
        objectProperty = objectProperties;
    }

    /// <summary>
    /// Places the handles before showing them. YP, YN and ZP are always shown; the X pair is shown
    /// only without autoFitWithWall, and ZN only when canChangeElevation is set. Handles are only
    /// switched on here, so any that are already active stay active.
    /// </summary>
    public void ShowResizeArrows()
    {
        ArrowsSetting();

        AxisYP.SetActive(true);
        AxisYN.SetActive(true);
        AxisZP.SetActive(true);

        if (objectProperty.autoFitWithWall == false)
        {
            AxisXP.SetActive(true);
            AxisXN.SetActive(true);
        }

        if (objectProperty.canChangeElevation == true)
        {
            AxisZN.SetActive(true);
        }
    }

    /// <summary>
    /// Hides all six handles regardless of the object's properties.
    /// </summary>
    public void HideResizeArrows()
    {
        AxisXP.SetActive(false);
        AxisXN.SetActive(false);
        AxisYP.SetActive(false);
        AxisYN.SetActive(false);
        AxisZP.SetActive(false);
        AxisZN.SetActive(false);
    }

    private void Update()
    {
        // Only single-finger input is handled; with two or more fingers nothing below runs,
        // including the release branch.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            // Finds the collider under the finger; its name is what tells a handle apart from
            // other objects.
            Physics.Raycast(ray, out RaycastHit hit);

            // Starting and continuing a resize both require the event-system check to pass on this
            // frame.
            if (IsPointerOverUIObject() == true)
            {
                if (hit.collider.name == "AxisXP" || hit.collider.name == "AxisXN" || hit.collider.name == "AxisYP" || hit.collider.name == "AxisYN" || hit.collider.name == "AxisZP" || hit.collider.name == "AxisZN")
                {
                    // The latch happens on Began or Stationary, so a finger that rests on a handle
                    // before it starts moving also starts a resize.
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary)
                    {
                        if (isResize == false)
                        {
                            arrowName = hit.collider.name;
                            isResize = true;

                            // Looks up the handle by name and tints it to show it is active.
                            GameObject.Find(arrowName).GetComponent<MeshRenderer>().material.color = new Color(1f, 0.781f, 0f, 1);

                            if (objectProperty.autoFitWithWall == true)
                            {
                                // With wall fitting, the walls are gathered once when the drag
                                // starts, not on every frame.
                                FindObjectOfType<ObjectsAutoFit>().GetWalls(roomObject);
                            }
                        }
                    }
                }

                if (touch.phase == TouchPhase.Moved && isResize == true)
                {
                    touchDelta = touch.deltaPosition;

                    // The X and Y values use the sum of both delta components, while Z uses only
                    // the vertical delta. Example: a delta of (3, 2) gives X = Y ≈ 1.745 and Z ≈
                    // 0.698.
                    resizeValueX = (touchDelta.x + touchDelta.y) * resizeSpeed * Mathf.Deg2Rad;
                    resizeValueY = (touchDelta.x + touchDelta.y) * resizeSpeed * Mathf.Deg2Rad;
                    resizeValueZ = (touchDelta.y) * resizeSpeed * Mathf.Deg2Rad;

                    objectRotation = roomObject.transform.eulerAngles.y;
                    cameraRotation = Camera.main.transform.eulerAngles.y;

                    // For a tilted orthographic camera, the signs depend only on object yaw.
                    // Example: at object yaw 180, both X and Y are flipped; in the 315–45 sector
                    // neither is.
                    if (Camera.main.orthographic && Camera.main.transform.rotation.x != 0)
                    {
                        if (objectRotation > 45f && objectRotation < 135f)
                        {
                            resizeValueX = -1f * resizeValueX;
                        }
                        else if (objectRotation > 135f && objectRotation < 225f)
                        {
                            resizeValueX = -1f * resizeValueX;
                            resizeValueY = -1f * resizeValueY;
                        }
                        else if (objectRotation > 225f && objectRotation < 315f)
                        {
                            resizeValueY = -1f * resizeValueY;
                        }
                    }
                    else
                    {
                        // Otherwise each pair of object sector and camera sector flips X, Y, both,
                        // or neither; the Z value is never flipped. When both yaws fall in the
                        // same sector nothing flips. Example: object yaw 0 with camera yaw 180
                        // flips both; object yaw 90 with camera yaw 0 flips only X.
                        if (objectRotation > 315f || objectRotation < 45f)
                        {
                            if (cameraRotation > 45f && cameraRotation < 135f)
                            {
                                resizeValueY = -1f * resizeValueY;
                            }
                            else if (cameraRotation > 135f && cameraRotation < 225f)
                            {
                                resizeValueY = -1f * resizeValueY;
                                resizeValueX = -1f * resizeValueX;
                            }
                            else if (cameraRotation > 225f && cameraRotation < 315f)
                            {
                                resizeValueX = -1f * resizeValueX;
                            }
                        }
                        else if (objectRotation > 45f && objectRotation < 135f)
                        {
                            if (cameraRotation > 315f || cameraRotation < 45f)
                            {
                                resizeValueX = -1f * resizeValueX;
                            }
                            else if (cameraRotation > 135f && cameraRotation < 225f)
                            {
                                resizeValueY = -1f * resizeValueY;
                            }
                            else if (cameraRotation > 225f && cameraRotation < 315f)
                            {
                                resizeValueX = -1f * resizeValueX;
                                resizeValueY = -1f * resizeValueY;
                            }
                        }
                        else if (objectRotation > 135f && objectRotation < 225f)
                        {
                            if (cameraRotation > 315f || cameraRotation < 45f)
                            {
                                resizeValueX = -1f * resizeValueX;
                                resizeValueY = -1f * resizeValueY;
                            }
                            else if (cameraRotation > 45f && cameraRotation < 135f)
                            {
                                resizeValueX = -1f * resizeValueX;
                            }
                            else if (cameraRotation > 225f && cameraRotation < 315f)
                            {
                                resizeValueY = -1f * resizeValueY;
                            }
                        }
                        else if (objectRotation > 225f && objectRotation < 315f)
                        {
                            if (cameraRotation > 315f || cameraRotation < 45f)
                            {
                                resizeValueY = -1f * resizeValueY;
                            }
                            else if (cameraRotation > 45f && cameraRotation < 135f)
                            {
                                resizeValueX = -1f * resizeValueX;
                                resizeValueY = -1f * resizeValueY;
                            }
                            else if (cameraRotation > 135f && cameraRotation < 225f)
                            {
                                resizeValueX = -1f * resizeValueX;
                            }
                        }
                    }

                    // Positive handles add the value and negative handles subtract it, so the same
                    // gesture grows the object from one handle and shrinks it from the opposite
                    // one. Only one axis changes per frame.
                    switch (arrowName)
                    {
                        case "AxisXP":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x + resizeValueX, roomObject.transform.localScale.y, roomObject.transform.localScale.z);
                            break;
                        case "AxisXN":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x - resizeValueX, roomObject.transform.localScale.y, roomObject.transform.localScale.z);
                            break;
                        case "AxisYP":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y + resizeValueY, roomObject.transform.localScale.z);
                            break;
                        case "AxisYN":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y - resizeValueY, roomObject.transform.localScale.z);
                            break;
                        case "AxisZP":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y, roomObject.transform.localScale.z + resizeValueZ);
                            break;
                        case "AxisZN":
                            roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y, roomObject.transform.localScale.z - resizeValueZ);
                            break;
                    }

                    // Any axis that reaches zero or below is reset to 1, not clamped to a small
                    // positive value. Example: x = 0.5 dragged on AxisXN by 0.8 becomes -0.3,
                    // which is reset to 1.
                    if (roomObject.transform.localScale.x <= 0)
                    {
                        roomObject.transform.localScale = new Vector3(1, roomObject.transform.localScale.y, roomObject.transform.localScale.z);
                    }
                    if (roomObject.transform.localScale.y <= 0)
                    {
                        roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, 1, roomObject.transform.localScale.z);
                    }
                    if (roomObject.transform.localScale.z <= 0)
                    {
                        roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y, 1);
                    }

                    // The handles follow the new size on every frame; wall fitting then reruns in
                    // the same order used by ObjectControllerFunctions.
                    ArrowsSetting();

                    if (objectProperty.autoFitWithWall == true)
                    {
                        FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
                        FindObjectOfType<ObjectsAutoFit>().FitToWall();
                        FindObjectOfType<CuttingMesh>().CutCube();
                    }
                }
            }

            // The release check sits outside the event-system check, so lifting the finger ends
            // the drag wherever it is. The design is marked unsaved once per drag, and the
            // handle's tint is restored through the same name lookup.
            if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && isResize == true)
            {
                isResize = false;
                FindObjectOfType<SaveDesign>().isSaved = false;

                GameObject.Find(arrowName).GetComponent<MeshRenderer>().material.color = new Color(0.082f, 0.551f, 0.738f, 1);
            }
        }
    }

    /// <summary>
    /// The collider is switched on before its bounds are read, because Unity reports empty bounds
    /// for a disabled collider. It stays enabled afterwards only when autoFitWithWall is set.
    /// </summary>
    public void ArrowsSetting()
    {
        roomObject.GetComponent<BoxCollider>().enabled = true;
        boxC = roomObject.GetComponent<BoxCollider>();
        objBounds = boxC.bounds;
        arrowCenter = objBounds.center;
        axis = Vector3.up;

        if (objectProperty.autoFitWithWall == false)
        {
            roomObject.GetComponent<BoxCollider>().enabled = false;
        }

        // Each offset is half the scaled collider size plus a 5-unit margin. Example: localScale.x
        // 2 and size.x 10 give length 15, so AxisXP sits 15 units from the center before rotation.
        length = ((roomObject.transform.localScale.x * boxC.size.x) / 2f) + 5f;
        width = ((roomObject.transform.localScale.y * boxC.size.y) / 2f) + 5f;
        height = ((roomObject.transform.localScale.z * boxC.size.z) / 2f) + 5f;

        // The handles are placed as if the object had zero yaw: the X pair along world X, the Y
        // pair along world Z, and the Z pair along world Y.
        AxisXP.transform.position = new Vector3(arrowCenter.x + length, arrowCenter.y, arrowCenter.z);
        AxisXN.transform.position = new Vector3(arrowCenter.x - length, arrowCenter.y, arrowCenter.z);
        AxisYP.transform.position = new Vector3(arrowCenter.x, arrowCenter.y, arrowCenter.z + width);
        AxisYN.transform.position = new Vector3(arrowCenter.x, arrowCenter.y, arrowCenter.z - width);
        AxisZP.transform.position = new Vector3(arrowCenter.x, arrowCenter.y + height, arrowCenter.z);
        AxisZN.transform.position = new Vector3(arrowCenter.x, arrowCenter.y - height, arrowCenter.z);

        // The X and Y pairs orbit the vertical line through the center by the object's yaw. The Z
        // pair lies on that line, so it needs no orbit.
        AxisXP.transform.RotateAround(arrowCenter, axis, roomObject.transform.eulerAngles.y);
        AxisXN.transform.RotateAround(arrowCenter, axis, roomObject.transform.eulerAngles.y);
        AxisYP.transform.RotateAround(arrowCenter, axis, roomObject.transform.eulerAngles.y);
        AxisYN.transform.RotateAround(arrowCenter, axis, roomObject.transform.eulerAngles.y);

        // Each handle's yaw is set to the object's yaw, while its own x and z Euler angles are
        // kept.
        AxisXP.transform.rotation = Quaternion.Euler(AxisXP.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisXP.transform.eulerAngles.z);
        AxisXN.transform.rotation = Quaternion.Euler(AxisXN.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisXN.transform.eulerAngles.z);
        AxisYP.transform.rotation = Quaternion.Euler(AxisYP.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisYP.transform.eulerAngles.z);
        AxisYN.transform.rotation = Quaternion.Euler(AxisYN.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisYN.transform.eulerAngles.z);
        AxisZP.transform.rotation = Quaternion.Euler(AxisZP.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisZP.transform.eulerAngles.z);
        AxisZN.transform.rotation = Quaternion.Euler(AxisZN.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, AxisZN.transform.eulerAngles.z);
    }
}
