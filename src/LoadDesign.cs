/*
 * Restores a saved room design from the app's persistent storage and rebuilds the scene from it.
 * LoadData reads and deserializes the save file through DesignBinder and checks its version
 * against this build's. It then hands the data on in a fixed order: room and dimensions first,
 * then ground height, wall materials, camera and finally placed objects. The design id is kept in
 * a static field so wall textures can be found beside the save file. When the file is missing or
 * newer than the app, a message panel is shown instead and versionCheck is cleared, and Exit
 * returns to the Android activity.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LoadDesign : MonoBehaviour
{

    /// <summary>
    /// Highest save format this build reads; Awake sets it to 1, so any Inspector value is
    /// overwritten.
    /// </summary>
    public int version;

    public GameObject room;
    public GameObject exitUnity;
    public Text exitUnityText;

    GameObject wall;
    Renderer rend;
    Material mat;

    /// <summary>
    /// Design id of the last LoadData call; LoadWallsMaterial builds texture paths from it.
    /// </summary>
    private static string Id;
    private CreateDesign createDesign;
    private DownloadAssetObject downloadAssetObject;
    private SaveDesign saveDesign;
    /// <summary>
    /// Shader put on every listed wall before its color or texture is applied.
    /// </summary>
    string shaderType = "Legacy Shaders/Specular";

    /// <summary>
    /// Starts true and is only set false here, when loading fails or the save is too new.
    /// </summary>
    public bool versionCheck = true;

    /// <summary>
    /// Finds the other scene components once; LoadData uses them, so it must not run before Awake.
    /// </summary>
    private void Awake()
    {
        createDesign = FindObjectOfType<CreateDesign>();
        downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
        saveDesign = FindObjectOfType<SaveDesign>();
        version = 1; // Current version
    }

    public void LoadData(string id)
    {
        // Save layout is <persistentDataPath>/<id>/<id>.save, e.g. id "abc" gives
        // .../abc/abc.save.
        string path = Application.persistentDataPath + "/" + id + "/" + id + ".save";
        Id = id;
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new DesignBinder() };
            FileStream file = File.Open(path, FileMode.Open);
            DesignDatas loadDesignDatas = (DesignDatas)bf.Deserialize(file);
            file.Close();

            // Saves at or below this build's version are loaded; with version 1, a version-1 save
            // loads and a version-2 save falls to the update message.
            if (loadDesignDatas.version <= version)
            {
                Vector3 userRoomDimension = new Vector3(loadDesignDatas.userRoomDimension.x, loadDesignDatas.userRoomDimension.y, loadDesignDatas.userRoomDimension.z);
                Vector3 roomDimension = new Vector3(loadDesignDatas.roomDimension.x, loadDesignDatas.roomDimension.y, loadDesignDatas.roomDimension.z);

                // The room is built and its sizes passed on before LoadWallsMaterial looks walls
                // up by name, since GameObject.Find returns null for a name not yet in the scene.
                createDesign.CreateRoom(userRoomDimension, roomDimension);
                saveDesign.GetDimensions(userRoomDimension, roomDimension);
                // Only the ground's y changes to the saved elevation; its x and z are kept.
                GameObject.Find("Ground").transform.position = new Vector3(GameObject.Find("Ground").transform.position.x, loadDesignDatas.groungElevation, GameObject.Find("Ground").transform.position.z);
                downloadAssetObject.GetDimensions(roomDimension);

                LoadWallsMaterial(loadDesignDatas.wallsList);
                LoadCamera(loadDesignDatas.cameraPosition, loadDesignDatas.cameraRotation, loadDesignDatas.cameraZoom);
                LoadObjects(loadDesignDatas.objectsList);
            }
            else if (loadDesignDatas.version > version)
            {
                exitUnityText.text = "To edit/view this design, you need to update the app!";
                versionCheck = false;
                exitUnity.SetActive(true);
            }
        }
        else
        {
            // The panel is widened to 450 x 100 for this message.
            exitUnity.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 100);
            exitUnityText.text = "Unable to load the design file. Try later.";
            versionCheck = false;
            exitUnity.SetActive(true);
        }
        // Runs on every path, failures included, so a freshly loaded design starts with no unsaved
        // changes.
        FindObjectOfType<SaveDesign>().isSaved = true;
    }

    public void Exit()
    {
        // Calls goBack on the current activity through UnityPlayer, which needs the Android
        // player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goBack");
    }

    /// <summary>
    /// Rotation is stored as Euler angles and zoom as the camera's field of view.
    /// </summary>
    void LoadCamera(MyVector3 cameraPosition, MyVector3 cameraRotation, float cameraZoom)
    {
        //Camera
        Camera.main.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z);
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(cameraRotation.x, cameraRotation.y, cameraRotation.z));
        Camera.main.fieldOfView = cameraZoom;
    }

    void LoadWallsMaterial(List<WallDatas> wallsList)
    {
        // The saver receives the loaded wall list before any wall is changed.
        saveDesign.GetPreviousWallMaterial(wallsList);

        foreach (WallDatas wallMat in wallsList)
        {
            //Walls
            wall = GameObject.Find(wallMat.wallName);
            // Reading .material gives this renderer its own material instance, so the changes
            // below touch only this wall.
            mat = wall.GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderType);

            if (wallMat.type == "Color")
            {
                mat.color = Color.white;
                // The value is four comma-separated invariant-culture floats, r,g,b,a; e.g.
                // "0.9,0.8,0.7,1" gives Color(0.9, 0.8, 0.7, 1), and fewer than four parts throws.
                string[] col = wallMat.value.Split(char.Parse(","));
                mat.color = new Color(float.Parse(col[0], CultureInfo.InvariantCulture), float.Parse(col[1], CultureInfo.InvariantCulture), float.Parse(col[2], CultureInfo.InvariantCulture), float.Parse(col[3], CultureInfo.InvariantCulture));
            }
            else if (wallMat.type == "Texture")
            {
                // Only the floor tiles its texture, ten times in each direction.
                if (wallMat.wallName == "floor")
                    mat.mainTextureScale = new Vector2(10, 10);

                // The texture sits beside the save file as <wallName>.jpg; if it is missing,
                // ReadTexture returns null and the wall gets no texture.
                string texturePath = Application.persistentDataPath + "/" + Id + "/" + wallMat.wallName + ".jpg";
                // White so the texture is not tinted by an earlier color.
                mat.color = Color.white;
                mat.mainTexture = FindObjectOfType<LoadTexture>().ReadTexture(texturePath);
            }
            else if (wallMat.type == "FloorMat")
            {
                // AddFloorDesign rebuilds the floor from the stored value; any other type string
                // gets only the shader change.
                FindObjectOfType<AddFloorDesign>().LoadFloorDesign(wallMat.value);
            }
        }//End of WallsList
    }

    void LoadObjects(List<ObjectDatas> objectList)
    {
        //Objects
        foreach (ObjectDatas obj in objectList)
        {
            downloadAssetObject.LoadRoomObject(obj);
        }

        // Walls are recut once after every object is placed, not once per object.
        FindObjectOfType<CuttingMesh>().GetTragetWalls();
        FindObjectOfType<CuttingMesh>().CutCube();
    }

    /// <summary>
    /// A save file may hold only the design's own types; any other type is refused before it is built.
    /// </summary>
    class DesignBinder : SerializationBinder
    {
        /// <summary>
        /// Generic lists are checked as their closed types, so each list type a save holds must be
        /// named here as well as its element type.
        /// </summary>
        static readonly Type[] designTypes = { typeof(DesignDatas), typeof(WallDatas), typeof(ObjectDatas), typeof(MyVector3),
            typeof(List<WallDatas>), typeof(List<ObjectDatas>), typeof(List<string>) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and null is not in the
            // array, so unresolvable names are refused too.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(designTypes, type) < 0)
                throw new SerializationException("Not a design type: " + typeName);
            return type;
        }
    }
}
