/*
 * Recolors a named wall by switching its material to the legacy specular shader with no texture
 * and the given color. The color goes to SaveDesign as text, and the design is marked unsaved.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ApplyColor : MonoBehaviour
{
    private GameObject Wall;
    private Material mat;
    private string wallColor;
    public void ChangeColor(string wallName, Color color)
    {
        // A null name changes nothing and records nothing.
        if (wallName != null)
        {
            Wall = GameObject.Find(wallName);
            mat = Wall.GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find("Legacy Shaders/Specular");
            mat.mainTexture = null;
            mat.color = Color.white;
            mat.color = color;

            // Components are floats from 0 to 1, so opaque red is stored as "1,0,0,1", written with a
            // '.' in every locale.
            wallColor = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", color[0], color[1], color[2], color[3]);
            FindObjectOfType<SaveDesign>().GetWallMaterial(wallName, "Color", wallColor);
            FindObjectOfType<SaveDesign>().isSaved = false;
        }
    }
}
