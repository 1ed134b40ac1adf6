/*
 * Lets a single touch turn a placed object about the vertical axis through its bounds center by
 * dragging on one of two arrow meshes. SetRotateArrows must supply the object and its
 * ObjectProperties before ShowRotateArrows or ArrowsSetting run, because both read them. Update
 * records the pressed arrow in arrowName and sets isRotate, rotates the object on each Moved phase
 * and re-places the arrows through ArrowsSetting. On release it restores the arrow colors and
 * clears SaveDesign.isSaved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObjectRotate : MonoBehaviour {

	public GameObject RotateCW, RotateACW;
	private GameObject roomObject;
	private ObjectProperties objectProperty;

	public bool isRotate = false;

	private string arrowName;
	private Bounds objBounds;
	private Vector3 objectCenter;
	private Vector3 axis;
	private BoxCollider boxC;
	private float length, width, height;
	private float rotateAngle;
	private Vector2 touchDelta;
	private float rotSpeed = 10.0f;

	/// <summary>
	/// Raycasts the first touch against the EventSystem. It returns true only when the top hit is
	/// on a layer other than 5; a top hit on layer 5, or no hit at all, returns false.
	/// </summary>
	private bool IsPointerOverUIObject () {

		PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);
		eventDataCurrentPosition.position = new Vector2 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y);
		List<RaycastResult> results = new List<RaycastResult> ();
		EventSystem.current.RaycastAll (eventDataCurrentPosition, results);
		if (results.Count > 0) {
			if (results [0].gameObject.layer == 5)
				return false;
			return true;
		}
		return false;
	}

	public void SetRotateArrows (GameObject roomObj, ObjectProperties objectProperties) {
		roomObject = roomObj;
		objectProperty = objectProperties;
	}

	/// <summary>
	/// Objects that fit to walls get no arrows.
	/// </summary>
	public void ShowRotateArrows () {
		if (!objectProperty.autoFitWithWall) {
			RotateCW.SetActive (true);
			RotateACW.SetActive (true);
			ArrowsSetting ();
		}
	}

	public void HideRotateArrows () {
		RotateCW.SetActive (false);
		RotateACW.SetActive (false);
	}

	void Update () {
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch (0);
			Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
			RaycastHit hit;
			Physics.Raycast (ray, out hit);
			if (IsPointerOverUIObject ()) {
				if (hit.collider != null && (hit.collider.name == "RotateCW" || hit.collider.name == "RotateACW")) {
					if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary) {
						// The arrow is picked once per press, so later Began or Stationary frames
						// over either arrow leave arrowName unchanged until release.
						if (isRotate == false) {
							isRotate = true;
							arrowName = hit.collider.name;
							switch (arrowName) {
							case "RotateCW":
								RotateCW.GetComponent<MeshRenderer> ().material.color = new Color (1f, 0.781f, 0f, 1f);
								break;
							case "RotateACW":
								RotateACW.GetComponent<MeshRenderer> ().material.color = new Color (1f, 0.781f, 0f, 1f);
								break;
							}
						} 
					} 
				} 
				if (touch.phase == TouchPhase.Moved && isRotate == true) {
					touchDelta = touch.deltaPosition;
					// Only the size of the summed drag matters, and the arrow sets the direction.
					// A delta of (3, 2) gives 5 * 10 * Deg2Rad, about 0.87 degrees per frame,
					// while (-3, 3) sums to zero and turns nothing.
					rotateAngle = Mathf.Abs (touchDelta.x + touchDelta.y) * rotSpeed * Mathf.Deg2Rad;
					switch (arrowName) {
					case "RotateCW":
						roomObject.transform.RotateAround (objectCenter, axis, rotateAngle);
						break;
					case "RotateACW":
						roomObject.transform.RotateAround (objectCenter, axis, -rotateAngle);
						break;
					}
					// The arrows are re-placed after every step so they stay at the object's
					// corners.
					ArrowsSetting ();
				}
			}
			// Release is handled outside the pointer check, so the press ends and the design is
			// marked unsaved even when the touch ends away from the arrows.
			if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && isRotate == true) {
				RotateCW.GetComponent<MeshRenderer> ().material.color = new Color (0.082f, 0.551f, 0.738f, 1f);
				RotateACW.GetComponent<MeshRenderer> ().material.color = new Color (0.082f, 0.551f, 0.738f, 1f);
				FindObjectOfType <SaveDesign> ().isSaved = false;
				isRotate = false;
			}
		}
	}

	public void ArrowsSetting () {
		// A disabled collider reports empty bounds, so the collider is enabled for the read. It is
		// disabled again afterwards unless the object fits to walls.
		roomObject.GetComponent<BoxCollider> ().enabled = true;
		objBounds = roomObject.GetComponent<Collider> ().bounds;
		boxC = roomObject.GetComponent<BoxCollider> ();
		objectCenter = objBounds.center;
		axis = Vector3.up;
		if (!objectProperty.autoFitWithWall) {
			roomObject.GetComponent<BoxCollider> ().enabled = false;
		}

		// These are half extents: collider size times local scale, halved, with the y extent used
		// as the z offset. For example, scale.x 2 and size.x 1.5 give a length of 1.5, which puts
		// RotateCW 1.5 toward +x of the center before the turn.
		length = roomObject.transform.localScale.x * boxC.size.x / 2.0f;
		width = roomObject.transform.localScale.y * boxC.size.y / 2.0f;

		// The arrows start at opposite corners on the world axes.
		RotateCW.transform.position = new Vector3 (objectCenter.x + length, objectCenter.y, objectCenter.z + width);
		RotateACW.transform.position = new Vector3 (objectCenter.x - length, objectCenter.y, objectCenter.z - width);

		// They are then swung about the center by the object's yaw so they follow its heading. The
		// rotations set next override the orientation that RotateAround changes.
		RotateCW.transform.RotateAround (objectCenter, axis, roomObject.transform.eulerAngles.y);
		RotateACW.transform.RotateAround (objectCenter, axis, roomObject.transform.eulerAngles.y);
		RotateCW.transform.rotation = Quaternion.Euler (RotateCW.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, RotateCW.transform.eulerAngles.z - 90.0f);
		RotateACW.transform.rotation = Quaternion.Euler (RotateACW.transform.eulerAngles.x, roomObject.transform.eulerAngles.y, RotateACW.transform.eulerAngles.z + 180.0f);
	}

}
