/*
 * Snaps a room object onto the first wall whose bounds overlap it and places its matching brush in
 * that wall's 2D space. GetWalls must run first: it collects the Wall-tagged objects and caches
 * the object's collider, both of which FitToWall reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectsAutoFit : MonoBehaviour {

	GameObject roomObject;
	public GameObject tragetWalls;
	private GameObject[] walls;
	private Collider wallCollider, objectCollider;
	private string tragetWall;

	public void GetWalls (GameObject roomObj) {
		walls = GameObject.FindGameObjectsWithTag ("Wall");
		roomObject = roomObj;
		objectCollider = roomObject.GetComponent<Collider> ();
	}

	public void FitToWall () {
		bool check = false;
		// The brush is found by the "Brush_" prefix plus the object's name, and every branch below
		// uses it.
		GameObject brush = GameObject.Find ("Brush_" + roomObject.name);
		foreach (var w in walls) {
			wallCollider = w.GetComponent <Collider>();
			// Only the first overlapping wall is used, because the break after reparenting ends
			// the loop.
			if (wallCollider.bounds.Intersects (objectCollider.bounds)) {
				check = true;
				Vector3 size = roomObject.GetComponent<BoxCollider> ().size;
				// Each case moves the object onto the wall's plane along one axis and sets a fixed
				// yaw. It then sets the brush x from the bounds center along the wall, negated for
				// north and west. For example, a center x of 1.2 gives brush x -1.2 on the north
				// wall and 1.2 on the south wall.
				switch (w.name) {
				case "northWall":
					tragetWall = "tragetNorthWall";
					roomObject.transform.position = new Vector3 (roomObject.transform.position.x, roomObject.transform.position.y, w.transform.position.z);
					roomObject.transform.rotation = Quaternion.Euler (roomObject.transform.eulerAngles.x, 90.0f, roomObject.transform.eulerAngles.z);
					brush.transform.position = new Vector3 (-objectCollider.bounds.center.x, objectCollider.bounds.center.y, 0.0f);
					break;
				case "eastWall":
					tragetWall = "tragetEastWall";
					roomObject.transform.position = new Vector3 (w.transform.position.x, roomObject.transform.position.y, roomObject.transform.position.z);
					roomObject.transform.rotation = Quaternion.Euler (roomObject.transform.eulerAngles.x, 180.0f, roomObject.transform.eulerAngles.z);
					brush.transform.position = new Vector3 (objectCollider.bounds.center.z, objectCollider.bounds.center.y, 0.0f);
					break;
				case "southWall":
					tragetWall = "tragetSouthWall";
					roomObject.transform.position = new Vector3 (roomObject.transform.position.x, roomObject.transform.position.y, w.transform.position.z);
					roomObject.transform.rotation = Quaternion.Euler (roomObject.transform.eulerAngles.x, -90.0f, roomObject.transform.eulerAngles.z);
					brush.transform.position = new Vector3 (objectCollider.bounds.center.x, objectCollider.bounds.center.y, 0.0f);
					break;
				case "westWall":
					tragetWall = "tragetWestWall";
					roomObject.transform.position = new Vector3 (w.transform.position.x, roomObject.transform.position.y, roomObject.transform.position.z);
					roomObject.transform.rotation = Quaternion.Euler (roomObject.transform.eulerAngles.x, 0.0f, roomObject.transform.eulerAngles.z);
					brush.transform.position = new Vector3 (-objectCollider.bounds.center.z, objectCollider.bounds.center.y, 0.0f);
					break;
				}
				// The brush goes under the object whose name the chosen case stored in tragetWall.
				brush.transform.parent = GameObject.Find (tragetWall).transform;
				break;
			}
		}
		// When no wall overlaps, the brush is parked under tragetWalls at (500, 500, 500).
		if (!check) {
			brush.transform.parent = tragetWalls.transform;
			brush.transform.position = new Vector3 (500.0f, 500.0f, 500.0f);
		}
	}

	/// <summary>
	/// Reparents the brush of childName under the object named parentName. That is the same parent
	/// name that CreateSaveDatas in SaveDesign records for wall-fitted objects.
	/// </summary>
	public void SetParent (string childName, string parentName) {
		GameObject child = GameObject.Find ("Brush_" + childName);
		GameObject parent = GameObject.Find (parentName);
		child.transform.parent = parent.transform;
	}
}
