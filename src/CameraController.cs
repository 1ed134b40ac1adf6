/*
 * Turns a one-finger drag into rotation of this object and a two-finger pinch into main-camera
 * zoom. It also switches between a perspective normal view and orthographic top and side views.
 * Each frame it polls ObjectResize and ObjectRotate and ignores gestures while either is active.
 * Each view method sets isCameraRotation and the projection, calls UICanvasController.CameraReset,
 * and disables only the button for the view now shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
	public GameObject normalView;

	public GameObject topView;

	public GameObject sideView;

	public GameObject objectList;

	public bool isCameraRotation = true;

	private float rotSpeed = 10f;

	private float zoomSpeed = 0.1f;

	private float rotX;

	private float rotY;

	private Vector2 touchDelta;

	private bool isResize;

	private bool isRotate;

	/// <summary>
	/// Returns true when the touch hits nothing, or when the first hit is not on layer 5, Unity's
	/// default UI layer; a true result lets the touch drive the camera.
	/// </summary>
	private bool IsPointerOverUIObject()
	{
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
		List<RaycastResult> list = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, list);
		if (list.Count <= 0)
		{
			return true;
		}
		return list[0].gameObject.layer != 5;
	}

	private void Update()
	{
		// Read every frame so that object editing gestures take priority over camera movement.
		isResize = FindObjectOfType<ObjectResize>().isResize;
		isRotate = FindObjectOfType<ObjectRotate>().isRotate;
		// While the object list is open, the normal view button is forced off again on every
		// frame.
		if (objectList.activeSelf)
		{
			normalView.GetComponent<Button>().interactable = false;
		}
		if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved && isCameraRotation && !isResize && !isRotate && IsPointerOverUIObject())
		{
			touchDelta = Input.GetTouch(0).deltaPosition;
			// Multiplying by 10 and by Deg2Rad gives about 0.17 degrees per pixel, so a 30-pixel
			// drag turns the view about 5.2 degrees. Roll stays at zero.
			rotX = touchDelta.x * rotSpeed * Mathf.Deg2Rad;
			rotY = touchDelta.y * rotSpeed * Mathf.Deg2Rad;
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x - rotY, transform.eulerAngles.y + rotX, 0f);
		}
		else if (Input.touchCount == 2 && !isResize && !isRotate && IsPointerOverUIObject())
		{
			Touch touch = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			Vector2 touchPrevPosition = touch.position - touch.deltaPosition;
			Vector2 touch2PrevPosition = touch2.position - touch2.deltaPosition;
			float prevTouchDistance = (touchPrevPosition - touch2PrevPosition).magnitude;
			float touchDistance = (touch.position - touch2.position).magnitude;
			// Positive when the fingers move together; for example, a spread of 200 shrinking to
			// 180 gives 20.
			float distanceChange = prevTouchDistance - touchDistance;
			if (Camera.main.orthographic)
			{
				// With a change of 20, the orthographic size grows by 1, which zooms out. The size
				// is then kept at 0.1 or more so it stays positive.
				Camera.main.orthographicSize += distanceChange * zoomSpeed / 2f;
				Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize, 0.1f);
			}
			else
			{
				Camera.main.fieldOfView += distanceChange * zoomSpeed;
				// The same change of 20 widens the field of view by 2, clamped to 20 through 70
				// degrees.
				Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView, 20f, 70f);
			}
		}
	}

	public void NormalView()
	{
		isCameraRotation = true;
		Camera.main.orthographic = false;
		FindObjectOfType<UICanvasController>().CameraReset();
		normalView.GetComponent<Button>().interactable = false;
		topView.GetComponent<Button>().interactable = true;
		sideView.GetComponent<Button>().interactable = true;
	}

	public void TopView()
	{
		isCameraRotation = false;
		Camera.main.orthographic = true;
		// Looks straight down but keeps the current yaw.
		transform.rotation = Quaternion.Euler(90f, transform.eulerAngles.y, 0f);
		FindObjectOfType<UICanvasController>().CameraReset();
		normalView.GetComponent<Button>().interactable = true;
		topView.GetComponent<Button>().interactable = false;
		sideView.GetComponent<Button>().interactable = true;
	}

	public void SideView()
	{
		isCameraRotation = false;
		Camera.main.orthographic = true;
		transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		FindObjectOfType<UICanvasController>().CameraReset();
		normalView.GetComponent<Button>().interactable = true;
		topView.GetComponent<Button>().interactable = true;
		sideView.GetComponent<Button>().interactable = false;
	}
}
