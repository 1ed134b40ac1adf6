/*
 * Gathers the room's dimensions, wall materials and placed objects, writes them as one binary
 * DesignDatas file under the persistent data path, and asks the Android activity to upload.
 * SaveRoom builds the data through CreateSaveDatas, serializes it, locks the save button and turns
 * off every room object's controller. If no manual capture has been taken, it also moves the
 * camera to a fixed view and runs Capture, which takes the screenshot, restores the camera and
 * uploads. Delay then re-enables the buttons and, when isExitAction is set, calls goBack on the
 * activity.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using System.IO;
using UnityEngine;

public class SaveDesign : MonoBehaviour {

	public GameObject UICanvas;
	public GameObject InsertObj;
	public GameObject Preview;
	private Text showMessage;
	private Image saveButton, screenCapture;

	private bool isCapture =  false;
	private Dictionary<string, ObjectProperties> oList = new Dictionary<string, ObjectProperties> ();

	[SerializeField]
	private MyVector3 userRoomDimension;
	[SerializeField]
	private MyVector3 roomDimension;
	[SerializeField]
	private List<WallDatas> wallsList = new List<WallDatas>();
	[SerializeField]
	private List<ObjectDatas> objectsList = new List<ObjectDatas> ();
	[SerializeField]
	private List<string> materialsList = new List<string> ();
	private Vector3 camPrePosition, camPreRotation;
	private float camPreFieldView;

	public bool isSaved = false, isExitAction = false;
	private string id;
	private int check;

	/// <summary>
	/// Caches the message text and the two menu buttons by hierarchy path. The save and capture
	/// methods use these, so they depend on Start having run.
	/// </summary>
	void Start () {
		showMessage = GameObject.Find ("UICanvas/ShowMessage").GetComponent <Text> ();
		saveButton = GameObject.Find ("UICanvas/Menu/SaveDesign").GetComponent <Image> ();
		screenCapture = GameObject.Find ("UICanvas/Menu/ScreenCapture").GetComponent <Image> ();

	}

	public void GetId (string Id) {
		id = Id;
	}

	//Functions are to save all properties of userRoomObject, wallsObject, roomObject, and transform of camera
	public void GetDimensions (Vector3 userRoomD, Vector3 roomD) {
		userRoomDimension = new MyVector3 (userRoomD.x, userRoomD.y, userRoomD.z);
		roomDimension = new MyVector3 (roomD.x, roomD.y, roomD.z);
	}

	/// <summary>
	/// Replaces the entry with the same wall name, or appends a new one; check counts the entries
	/// passed, so a loop that finds no match leaves it at Count + 1. For example, two entries and
	/// no match give check 3 &gt; 2 and an add. A match at the first entry gives check 1 and no
	/// add, and the replaced entry moves to the end.
	/// </summary>
	public void GetWallMaterial (string wName, string Type, string Value) {
		WallDatas wallData = new WallDatas (wName, Type, Value);
		check = 1;
		foreach (var w in wallsList) {
			if (string.Compare (w.wallName, wName) == 0) {
				// The break right after changing the list is required, since continuing a foreach
				// over a modified List throws.
				wallsList.Remove (w);
				wallsList.Add (wallData);
				break;
			}
			check++;
		}
		if (check > wallsList.Count)
			wallsList.Add (wallData);
	}

	/// <summary>
	/// Stores the given list itself, so later GetWallMaterial calls also change the caller's list.
	/// </summary>
	public void GetPreviousWallMaterial(List<WallDatas> WallsList) {
		wallsList = WallsList;
	}

	public void GetObjectList(Dictionary<string, ObjectProperties> objectlist){
		oList = objectlist;
	}

	private DesignDatas CreateSaveDatas(){
		DesignDatas roomSaveData = new DesignDatas ();

		//save all properties of objects in user room object
		roomSaveData.version = FindObjectOfType <LoadDesign> ().version;
		roomSaveData.userRoomDimension = userRoomDimension;
		roomSaveData.roomDimension = roomDimension;
		roomSaveData.groungElevation = GameObject.Find ("Ground").transform.position.y;

		//save all properties of objects in wallsObject
		roomSaveData.wallsList = wallsList;

		//save all properties of objects in camera
		Transform c = Camera.main.transform;
		roomSaveData.cameraPosition= new MyVector3 (c.position.x, c.position.y, c.position.z);
		roomSaveData.cameraRotation = new MyVector3 (c.eulerAngles.x, c.eulerAngles.y, c.eulerAngles.z);
		roomSaveData.cameraZoom = Camera.main.fieldOfView;

		objectsList = new List<ObjectDatas> ();

		//save all properties of objects in room objects		
		foreach (var key in oList.Keys) {
			// Each key must name a scene object that has a BoxCollider, because the lookups below
			// dereference the results directly.
			GameObject obj = GameObject.Find (key);
			MyVector3 position = new MyVector3 (obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
			MyVector3 rotation = new MyVector3 (obj.transform.eulerAngles.x, obj.transform.eulerAngles.y, obj.transform.eulerAngles.z);
			MyVector3 scale = new MyVector3 (obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z); 

			BoxCollider collider = obj.GetComponent <BoxCollider>();
			MyVector3 size = new MyVector3 (collider.size.x, collider.size.y, collider.size.z);
			MyVector3 center = new MyVector3 (collider.center.x, collider.center.y, collider.center.z);

			// The list is rebuilt for each object, so each ObjectDatas gets only this object's
			// material names: taken from its children when it has any, otherwise from the object
			// itself.
			materialsList = new List<string> ();

			//save materials of group, else save the object
			Transform ObjectTransform = obj.transform;
			if (ObjectTransform.childCount > 0) {
				foreach (Transform child in ObjectTransform) {
					materialsList.Add (child.gameObject.GetComponent <MeshRenderer> ().material.name);
				}
			} else {
				materialsList.Add (obj.GetComponent <MeshRenderer> ().material.name);
			}

			string parentName;
			// Only wall-fitted objects record a parent, which is the name of the object their
			// brush sits under.
			if (oList [key].autoFitWithWall)
				parentName = GameObject.Find ("Brush_" + key).transform.parent.name;
			else
				parentName = null;
			ObjectDatas objectData = new ObjectDatas (key, oList [key].objectType, oList [key].canChangeElevation, oList [key].autoFitWithWall, parentName, materialsList, size, center, position, rotation, scale);

			objectsList.Add (objectData);
		}
		roomSaveData.objectsList = objectsList;

		return roomSaveData;
	}

	public void SaveRoom () {

		DesignDatas roomSaveData = CreateSaveDatas ();

		// An id of 42 gives <persistentDataPath>/42/42.save, and File.Create overwrites any
		// earlier save at that path.
		string dirPath = Application.persistentDataPath + "/" + id; 
		if (!Directory.Exists (dirPath)) {
			Directory.CreateDirectory (dirPath);
		} 

		string filePath = dirPath + "/" + id + ".save";
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (filePath);
		bf.Serialize (file, roomSaveData);
		file.Close();

		showMessage.text = "Design saved";
		saveButton.GetComponent<Button> ().interactable = false;

		Transform roomObjects = GameObject.Find ("RoomObjects").transform;
		if (roomObjects.childCount > 0) {
			foreach (Transform obj in roomObjects) {
				obj.gameObject.GetComponent<ObjectController> ().EnableController (false);
			}
		}

		// After TakeScreenCapture, no new screenshot is taken and the upload starts at once.
		// Otherwise the camera pose is stored for Capture to restore, and the camera moves to a
		// fixed view.
		if (!isCapture) {
			camPrePosition = Camera.main.transform.position;
			camPreRotation = Camera.main.transform.eulerAngles;
			camPreFieldView = Camera.main.fieldOfView;

			Camera.main.transform.position = new Vector3 (0.0f, 0.0f, -roomDimension.x);
			Camera.main.transform.eulerAngles = Vector3.zero;
			Camera.main.fieldOfView = 55.0f;
			showMessage.text = "Design is saved with screen capture";
			StartCoroutine (Capture (1.0f));
		}
		else {
			UploadServer();
			StartCoroutine (Delay (0.5f));
		}
		// isSaved is set before the coroutine's capture and upload have finished.
		isSaved = true;
	}

	public void TakeScreenCapture () {
		showMessage.text = "Screen captured";
		// Nothing in this class clears isCapture, so every later save skips the camera move and
		// the screenshot.
		isCapture = true;
		screenCapture.GetComponent<Button> ().interactable = false;
		Transform roomObjects = GameObject.Find ("RoomObjects").transform;
		if (roomObjects.childCount > 0) {
			foreach (Transform obj in roomObjects) {
				obj.gameObject.GetComponent<ObjectController> ().EnableController (false);
			}
		}
		StartCoroutine (Capture (1.0f));
	}


	/// <summary>
	/// Closes open panels and hides the whole canvas so the screenshot shows only the scene.
	/// CaptureScreenshot writes at the end of the frame, and the wait keeps the canvas hidden until
	/// then.
	/// </summary>
	IEnumerator Capture (float delay) {
		FindObjectOfType<UICanvasController> ().DeactiveObjectList ();
		FindObjectOfType<EditWall> ().DeactiveFloorDesignList ();
		FindObjectOfType<EditWall> ().CloseEditWallOptions ();
		FindObjectOfType<UICanvasController> ().Cancel();
		FindObjectOfType<DownloadAssetObject> ().No ();

		// NormalView and the camera restore run only on the SaveRoom path, because
		// TakeScreenCapture sets isCapture before starting this coroutine.
		if(!isCapture)
			FindObjectOfType<CameraController>().NormalView();
		UICanvas.SetActive (false);

		ScreenCapture.CaptureScreenshot ("screenShot.jpg");
		yield return new WaitForSeconds (delay);

		UICanvas.SetActive (true);
		FindObjectOfType<UICanvasController> ().ExpandHide (false);	

		if (!isCapture) {
			Camera.main.transform.position = camPrePosition;
			Camera.main.transform.eulerAngles = camPreRotation;
			// Restores the zoom from before the capture, within the 20 to 70 that zooming allows.
			Camera.main.fieldOfView = Mathf.Clamp (camPreFieldView, 20.0f, 70.0f);
			UploadServer();
		}
		StartCoroutine (Delay (0.5f));
	}

	/// <summary>
	/// With a delay of 0.5, the message shows at 0.5 s, and at 1.5 s the buttons return and the
	/// message hides.
	/// </summary>
	IEnumerator Delay (float delay){
		yield return new WaitForSeconds (delay);
		showMessage.enabled = true;
		yield return new WaitForSeconds (2.0f * delay);
		saveButton.GetComponent<Button> ().interactable = true;
		screenCapture.GetComponent<Button> ().interactable = true;
		showMessage.enabled = false;
		if (isExitAction) {
			AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = player.GetStatic<AndroidJavaObject> ("currentActivity");
			jo.Call ("goBack");
		}
	}

	/// <summary>
	/// Calls uploadToServer on the current Unity Android activity through JNI.
	/// </summary>
	void UploadServer () {
		AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = player.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("uploadToServer");
	}
}
