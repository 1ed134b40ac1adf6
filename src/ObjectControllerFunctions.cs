/*
 * Applies single edits to a room object: a touch-drag move, fixed steps along camera-relative
 * floor axes or straight up and down, 1° turns about local Z, and 0.1 scale steps. Each method
 * changes the transform first and then calls ArrowsSetting on ObjectResize and ObjectRotate so
 * their handles follow the object. When autoFitWithWall is set, moves and scales then run
 * ObjectsAutoFit.FitToWall followed by CuttingMesh.CutCube. Every method except ObjectMoving
 * clears SaveDesign.isSaved after it changes the object. The collaborating components are looked
 * up with FindObjectOfType on every call, so each must be present in the scene.
 */
using UnityEngine;

public class ObjectControllerFunctions : MonoBehaviour
{
    /// <summary>
    /// Multiplied by Mathf.Deg2Rad (about 0.01745), this gives roughly 0.262 world units of
    /// movement per pixel of touch delta.
    /// </summary>
    private float dragSpeed = 15f;
    /// <summary>
    /// moveX, moveY, touchDelta and yRotation are per-call scratch values: each method writes them
    /// before reading them, so nothing carries over between calls.
    /// </summary>
    private float moveX;
    private float moveY;
    private Vector2 touchDelta;
    private float yRotation;

    /// <summary>
    /// Reads finger 0's movement since the previous frame, so it must be called only while a touch
    /// is active; calling it every frame of a drag adds up the per-frame deltas into the total
    /// move.
    /// </summary>
    public void ObjectMoving(GameObject roomObject, ObjectProperties objectProperty)
    {
        yRotation = Camera.main.transform.eulerAngles.y;
        touchDelta = Input.GetTouch(0).deltaPosition;

        // Turns off the scene's CameraController component; nothing in this class turns it back
        // on.
        FindObjectOfType<CameraController>().enabled = false;

        // Example: a delta of (10, -4) pixels gives moveX ≈ 2.62 and moveY ≈ -1.05.
        moveX = touchDelta.x * dragSpeed * Mathf.Deg2Rad;
        moveY = touchDelta.y * dragSpeed * Mathf.Deg2Rad;

        if (Camera.main.orthographic)
        {
            // rotation.x here is the quaternion component, not an Euler angle; it is zero when the
            // camera's rotation has no part about the X axis, and in that view the drag maps onto
            // world X and, optionally, world Y.
            if (Camera.main.transform.rotation.x == 0)
            {
                // Without canChangeElevation the vertical part of the drag is dropped, so the
                // object slides only along world X at its current height.
                if (objectProperty.canChangeElevation == true)
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveX, roomObject.transform.position.y + moveY, roomObject.transform.position.z);
                } 
                else
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveX, roomObject.transform.position.y, roomObject.transform.position.z);
                }
            }
            else
            {
                // For a tilted orthographic camera, the drag is mapped onto the floor plane by the
                // 90° sector that the camera yaw falls in. Example: at yaw 90, dragging right
                // (+moveX) moves the object toward -Z, and dragging up moves it toward +X.
                if (yRotation > 315f || yRotation < 45f)
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveX, roomObject.transform.position.y, roomObject.transform.position.z + moveY);
                }
                else if (yRotation > 45f && yRotation < 135f)
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveY, roomObject.transform.position.y, roomObject.transform.position.z - moveX);
                }
                else if (yRotation > 135f && yRotation < 225f)
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x - moveX, roomObject.transform.position.y, roomObject.transform.position.z - moveY);
                }
                else if (yRotation > 225f && yRotation < 315f)
                {
                    roomObject.transform.position = new Vector3(roomObject.transform.position.x - moveY, roomObject.transform.position.y, roomObject.transform.position.z + moveX);
                }
            }
        }
        else
        {
            // A perspective camera uses the same sector mapping as the tilted orthographic view
            // and never changes the object's height.
            if (yRotation > 315f || yRotation < 45f)
            {
                roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveX, roomObject.transform.position.y, roomObject.transform.position.z + moveY);
            }
            else if (yRotation > 45f && yRotation < 135f)
            {
                roomObject.transform.position = new Vector3(roomObject.transform.position.x + moveY, roomObject.transform.position.y, roomObject.transform.position.z - moveX);
            }
            else if (yRotation > 135f && yRotation < 225f)
            {
                roomObject.transform.position = new Vector3(roomObject.transform.position.x - moveX, roomObject.transform.position.y, roomObject.transform.position.z - moveY);
            }
            else if (yRotation > 225f && yRotation < 315f)
            {
                roomObject.transform.position = new Vector3(roomObject.transform.position.x - moveY, roomObject.transform.position.y, roomObject.transform.position.z + moveX);
            }
        }

        // The handles are placed before wall fitting here, so they use the collider bounds as they
        // are before FitToWall runs.
        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        // Every method in this class that fits to walls calls FitToWall first and CutCube second.
        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
    }

    /// <summary>
    /// Moves one step of moveSpeed along the world axis closest to the camera's forward direction
    /// on the floor. Example: at camera yaw 100 the object moves +X by moveSpeed. This method reads
    /// no touch input.
    /// </summary>
    public void MoveFrontFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(-moveSpeed, 0, 0);
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Goes the opposite way from MoveFrontFunction in each sector. Example: at yaw 10 the object
    /// moves -Z.
    /// </summary>
    public void MoveBackFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(moveSpeed, 0, 0);
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Moves toward the camera's left on the floor. Example: at yaw 0 the object moves -X; at yaw
    /// 90 it moves +Z.
    /// </summary>
    public void MoveLeftFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, -moveSpeed);
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Each sector applies the negation of MoveLeftFunction's step. Example: at yaw 180 the object
    /// moves -X.
    /// </summary>
    public void MoveRightFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObject.transform.position = roomObject.transform.position + new Vector3(0, 0, moveSpeed);
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// The vertical step is half of moveSpeed and does not depend on camera yaw; for example,
    /// moveSpeed 2 lifts the object by 1. Here fitting runs before the handles are placed, so
    /// ArrowsSetting reads the bounds after FitToWall.
    /// </summary>
    public void MoveUpFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        roomObject.transform.position = roomObject.transform.position + new Vector3(0, moveSpeed / 2, 0);

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Mirrors MoveUpFunction with a downward half step.
    /// </summary>
    public void MoveDownFunction(GameObject roomObject, ObjectProperties objectProperty, float moveSpeed)
    {
        roomObject.transform.position = roomObject.transform.position + new Vector3(0, -moveSpeed / 2, 0);

        if (objectProperty.autoFitWithWall == true)
        {
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Turns the object by 1 degree per call about its own local Z axis; no wall fitting runs after
    /// the turn.
    /// </summary>
    public void RotateClockwise(GameObject roomObject, ObjectProperties objectProperty)
    {
        roomObject.transform.Rotate(0, 0, 1, Space.Self);

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();
         
        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// Same as RotateClockwise but turns by -1 degree.
    /// </summary>
    public void RotateAntiClockwise(GameObject roomObject, ObjectProperties objectProperty)
    {
        roomObject.transform.Rotate(0, 0, -1, Space.Self);

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    /// <summary>
    /// With autoFitWithWall, only local y and z grow by 0.1 and x stays as it is; ResizeBrush
    /// receives the new scale before FitToWall and CutCube run. Otherwise all three axes grow, e.g.
    /// (1,1,1) becomes (1.1,1.1,1.1).
    /// </summary>
    public void ScaleIncrease(GameObject roomObject, ObjectProperties objectProperty)
    {
        if (objectProperty.autoFitWithWall == true)
        {
            roomObject.transform.localScale = roomObject.transform.localScale + new Vector3(0, 0.1f, 0.1f);

            FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
        else
        {
            roomObject.transform.localScale = roomObject.transform.localScale + Vector3.one * 0.1f;
        }

        FindObjectOfType<ObjectResize>().ArrowsSetting();
        FindObjectOfType<ObjectRotate>().ArrowsSetting();

        FindObjectOfType<SaveDesign>().isSaved = false;
    }

    public void ScaleDecrease(GameObject roomObject, ObjectProperties objectProperty)
    {
        // The guard checks only y and z, and both must be above 1. Example: y = 1.05 passes and
        // drops to 0.95, after which later calls do nothing. When the guard fails, no handles move
        // and isSaved is left unchanged.
        if (roomObject.transform.localScale.y > 1f && roomObject.transform.localScale.z > 1f)
        {
            if (objectProperty.autoFitWithWall == true)
            {
                roomObject.transform.localScale = roomObject.transform.localScale - new Vector3(0, 0.1f, 0.1f);

                FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
                FindObjectOfType<ObjectsAutoFit>().FitToWall();
                FindObjectOfType<CuttingMesh>().CutCube();
            }
            else
            {
                roomObject.transform.localScale = roomObject.transform.localScale - Vector3.one * 0.1f;
            }

            FindObjectOfType<ObjectResize>().ArrowsSetting();
            FindObjectOfType<ObjectRotate>().ArrowsSetting();

            FindObjectOfType<SaveDesign>().isSaved = false;
        }
    }
}
