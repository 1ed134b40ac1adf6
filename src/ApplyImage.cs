/*
 * Puts a captured photo onto a named wall or the floor, and shows that photo in a UI preview box.
 * A static id chooses the design folder under persistent data, so GetID must run before
 * ChangeImage or LoadCameraImage builds a path from it. ChangeImage reads cameraImage.jpg through
 * LoadTexture. When that succeeds, it records the wall in SaveDesign, marks the design unsaved and
 * writes a copy named after the wall. OpenCamera asks the Android activity to capture the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplyImage : MonoBehaviour
{
	public GameObject imageBox;

	private GameObject Wall;

	private Material mat;

	/// <summary>
	/// Static, so every ApplyImage instance shares one folder id.
	/// </summary>
	private static string id;

	public void GetID(string Id)
	{
		id = Id;
	}

	public void ChangeImage(string WallName)
	{
		Wall = GameObject.Find(WallName);
		mat = Wall.GetComponent<MeshRenderer>().material;
		mat.shader = Shader.Find("Legacy Shaders/Specular");
		if (WallName == "floor")
		{
			Vector3 localScale = GameObject.Find("floor").transform.localScale;
			// Tiles the floor once per 20 units of its scale; a floor scaled 40 by 60 gets a
			// tiling of 2 by 3.
			mat.mainTextureScale = new Vector2(localScale.x / 20f, localScale.y / 20f);
		}
		string designPath = Application.persistentDataPath + "/" + id + "/";
		Texture2D texture = FindObjectOfType<LoadTexture>().ReadTexture(designPath + "cameraImage.jpg");
		if (texture != null)
		{
			// White keeps the material colour from tinting the photo.
			mat.color = Color.white;
			mat.mainTexture = texture;
			FindObjectOfType<SaveDesign>().GetWallMaterial(WallName, "Texture", WallName);
			FindObjectOfType<SaveDesign>().isSaved = false;
			FindObjectOfType<LoadTexture>().WriteTexture(texture, designPath + WallName + ".jpg");
		}
	}

	public void LoadCameraImage()
	{
		string path = Application.persistentDataPath + "/" + id + "/cameraImage.jpg";
		Sprite sprite = FindObjectOfType<LoadTexture>().LoadNewSprite(path);
		if (sprite != null)
		{
			// A light grey tint marks a loaded preview, and a darker grey marks an empty box.
			imageBox.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
			imageBox.GetComponent<Image>().sprite = sprite;
			imageBox.GetComponent<Image>().sprite.name = "cameraImage";
		}
		else
		{
			imageBox.GetComponent<Image>().sprite = null;
			imageBox.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}

	public void OpenCamera()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("imageCapture");
	}
}
