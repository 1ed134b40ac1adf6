/*
 * Sets up the room editor at startup from values exposed by the hosting Android activity. Start
 * opens the furniture asset bundle from a file stream if the file exists, and passes the bundle,
 * or null, to the download and floor design components. OnApp then reads the mode string myDesign.
 * New builds a room from the given dimensions, Clone loads an existing design and keeps saving
 * under its id, and Preview loads a design for viewing only.
 */
using System.IO;
using UnityEngine;




public class GetDatas : MonoBehaviour
{
    string id;

    // 안드로이드에서 전달할 값
    string isExistDesign;
    float length;
    float width;
    float height;

    // 유저 사이즈에 대한 정보
    Vector3 userRoomDimension;
    Vector3 roomDimension;

    AssetBundle bundle;
    // The bundle reads from this stream while it is loaded, so it stays open until BundleUnload or
    // until this is destroyed.
    FileStream stream;



    CreateDesign createDesign;
    LoadDesign loadDesign;
    SaveDesign saveDesign;
    ApplyImage applyImage;
    DownloadAssetObject downloadAssetObject;

    private void Awake()
    {
        createDesign = FindObjectOfType<CreateDesign>();
        loadDesign = FindObjectOfType<LoadDesign>();
        saveDesign = FindObjectOfType<SaveDesign>();
        applyImage = FindObjectOfType<ApplyImage>();
        downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
    }

    // Use this for initialization
    void Start()
    {
        // 패키지 파일 Load
        string asset = Path.Combine(Application.persistentDataPath, "AndroidFurniturePackage");

        if (File.Exists(asset))
        {
            stream = File.Open(asset, FileMode.Open);
            bundle = AssetBundle.LoadFromStream(stream);
        }

        downloadAssetObject.GetAssetBundle(bundle);
        FindObjectOfType<AddFloorDesign>().GetAssetBundle4Material(bundle);

        OnApp();
    }

    
    public void BundleUnload()
    {
        // Unload(false) frees the bundle but keeps any assets already loaded from it.
        bundle.Unload(false);
        stream.Close();
    }

    private void OnDestroy()
    {
        // The null check covers runs where the package file did not exist and no stream was
        // opened.
        stream?.Close();
    }

    // 안드로이드에서 값을 설정해주어야 하는 것들
    void OnApp()
    {

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        // Any value other than New, Clone or Preview leaves the scene with neither a room nor a
        // design.
        isExistDesign = currentActivity.Get<string>("myDesign");

        if (string.Compare(isExistDesign, "New") == 0)
        {
            // 디자인 설정
            id = currentActivity.Get<string>("myId");
            length = currentActivity.Get<float>("myLength");
            width = currentActivity.Get<float>("myWidth");
            height = currentActivity.Get<float>("myHeight");

            // Each design id gets its own folder under persistentDataPath.
            string path = Application.persistentDataPath + "/" + id;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }


            // 방 사이즈
            float ceiling = 100;

            float x = length * ceiling / height;
            float z = width * ceiling / height;

            userRoomDimension = new Vector3(length, width, height);
            roomDimension = new Vector3(x, z, ceiling);

            // 방 생성
            createDesign.CreateRoom(userRoomDimension, roomDimension);
            applyImage.GetID(id);

            // 부속 설정
            downloadAssetObject.GetDimensions(roomDimension);

            // 디자인 저장
            saveDesign.GetId(id);
            saveDesign.GetDimensions(userRoomDimension, roomDimension);

        }
        else if(string.Compare(isExistDesign, "Clone") == 0)
        {
            id = currentActivity.Get<string>("myId");

            // 부속 설정
            applyImage.GetID(id);

            // 디자인 저장
            saveDesign.GetId(id);


            // 디자인 로드
            loadDesign.LoadData(id);
        }
        else if (string.Compare(isExistDesign, "Preview") == 0)
        {
            // Unlike Clone, Preview passes no id to SaveDesign or ApplyImage.
            id = currentActivity.Get<string>("myId");

            // 디자인 로드
            loadDesign.LoadData(id);
            FindObjectOfType<UICanvasController>().ViewDesign();
        }


    }



}
