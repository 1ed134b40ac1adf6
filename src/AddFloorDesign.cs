/*
 * Lets the user drag a floor design preview by touch and drop it onto the object named "floor",
 * which then gets a material of the same name from the stored asset bundle. BeginDrag shows the
 * preview at the first touch and stops camera rotation. Drag moves it with the touch and outlines
 * the floor while the ray hits it. EndDrag applies the material, reports it to SaveDesign and
 * resets the preview. GetAssetBundle4Material must be called before EndDrag or LoadFloorDesign,
 * since both read from that bundle.
 */
using UnityEngine;
using UnityEngine.UI;
using cakeslice;
using System.IO;
using System.IO.Compression;

public class AddFloorDesign : MonoBehaviour
{
    public GameObject texture;

    private GameObject floor;
    private Texture2D objectTexture;
    private AssetBundle bundle;
    private string wallName = "floor";

    public void GetAssetBundle4Material(AssetBundle objectBundle)
    {
        bundle = objectBundle;
    }

    /// <summary>
    /// Enables the drag script on the given item only, among the children of GridFloorDesigns, so
    /// one design drags at a time; EnableDragScript turns them all back on.
    /// </summary>
    public void DisableDragScript(GameObject obj)
    {
        Transform gridFloorDesigns = GameObject.Find("GridFloorDesigns").transform;
        foreach (Transform child in gridFloorDesigns)
        {
            child.gameObject.GetComponent<FloorDesignDrag>().enabled = false;
        }
        obj.GetComponent<FloorDesignDrag>().enabled = true;
    }

    public void EnableDragScript()
    {
        Transform gridFloorDesigns = GameObject.Find("GridFloorDesigns").transform;
        foreach (Transform child in gridFloorDesigns)
        {
            child.gameObject.GetComponent<FloorDesignDrag>().enabled = true;
        }
    }

    public void BeginDrag(string textureName)
    {
        // The preview is read as a jpg from persistentDataPath/FloorDesigns; if reading returns
        // null, the image keeps the empty sprite created below.
        string path = Application.persistentDataPath + "/FloorDesigns/" + textureName + ".jpg";
        float pixelsPerUnit = 100;
        Sprite objectSprite = new Sprite();
        objectTexture = FindObjectOfType<LoadTexture>().ReadTexture(path);
        if (objectTexture != null)
        {
            objectSprite = Sprite.Create(objectTexture, new Rect(0.0f, 0.0f, objectTexture.width, objectTexture.height), Vector2.zero, pixelsPerUnit);
        }
        texture.GetComponent<Image>().sprite = objectSprite;
        texture.transform.position = Input.GetTouch(0).position;
        FindObjectOfType<CameraController>().isCameraRotation = false;
    }

    public void Drag()
    {
        texture.transform.position = Input.GetTouch(0).position;
        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.name == wallName)
            {
                GameObject.Find(wallName).GetComponent<Outline>().enabled = true;
            }
            else
            {
                GameObject.Find(wallName).GetComponent<Outline>().enabled = false;
            }
        }
    }

    public void EndDrag(string textureName)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.name == wallName)
            {
                floor = GameObject.Find(wallName);
                Material mat = bundle.LoadAsset<Material>(textureName);
                mat.mainTextureScale = TilesScale(textureName);
                floor.GetComponent<MeshRenderer>().material = mat;
                FindObjectOfType<SaveDesign>().GetWallMaterial(wallName, "FloorMat", textureName);
            }
        }

        // Runs whether or not the drop hit the floor: it clears the highlight and puts the preview
        // back at x = 50, and camera rotation returns only in perspective view.
        GameObject.Find(wallName).GetComponent<Outline>().enabled = false;
        texture.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(50, 0, 0);
        if (!Camera.main.orthographic)
        {
            FindObjectOfType<CameraController>().isCameraRotation = true;
        }
    }

    /// <summary>
    /// Same material setup as a successful drop, but nothing is reported to SaveDesign.
    /// </summary>
    public void LoadFloorDesign(string textureName)
    {
        floor = GameObject.Find(wallName);
        Material mat = bundle.LoadAsset<Material>(textureName);
        mat.mainTextureScale = TilesScale(textureName);
        floor.GetComponent<MeshRenderer>().material = mat;
    }

    /// <summary>
    /// The tiling depends on the text before the first '_'. For a floor scaled 60 by 40, "Tiles_a"
    /// gives (3, 2) and "wood_a" gives (3, 1), and any other prefix keeps (3, 3).
    /// </summary>
    public Vector2 TilesScale(string textureName)
    {
        Vector2 scale = new Vector2(3f, 3f);
        string textureType = textureName.Split('_')[0];
        Vector3 floorBlockSize = GameObject.Find("floor").transform.localScale;
        if (textureType == "Tiles")
        {
            scale = new Vector2(floorBlockSize.x / 20f, floorBlockSize.y / 20f);
        }
        else if (textureType == "wood")
        {
            scale = new Vector2(floorBlockSize.x / 20f, floorBlockSize.y / 40f);
        }

        return scale;
    }
}
