using Parabox.CSG;
using UnityEngine;

/// <summary>
/// Cuts the openings of wall-fitted items. Each such item has a "Brush_" cube shaped to it, which
/// ObjectsAutoFit parents to the target wall it sits on; CutCube rebuilds every wall as its target
/// wall less the brushes under it.
/// </summary>
public class CuttingMesh : MonoBehaviour
{
    public GameObject tragetWalls;

    private GameObject[] tragetWallsList;
    // Thicker than the 4 unit walls, so the cut goes right through.
    private float brushDepth = 8f;

    public void GetTragetWalls()
    {
        tragetWallsList = GameObject.FindGameObjectsWithTag("TragetWall");
    }

    public void CreateBrush(GameObject roomObject)
    {
        GameObject brush = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(brush.GetComponent<BoxCollider>());
        brush.name = "Brush_" + roomObject.name;
        brush.transform.parent = tragetWalls.transform;
        ResizeBrush(roomObject);
    }

    /// <summary>
    /// A wall item's local y runs along the wall and its local z up, x being its depth, so the brush
    /// takes its width and height on the target wall's x and y.
    /// </summary>
    public void ResizeBrush(GameObject roomObject)
    {
        Transform brush = GameObject.Find("Brush_" + roomObject.name).transform;
        Vector3 size = roomObject.GetComponent<BoxCollider>().size;
        Vector3 scale = roomObject.transform.localScale;
        Vector3 parentScale = brush.parent.lossyScale;
        brush.localScale = new Vector3(scale.y * size.y / parentScale.x, scale.z * size.z / parentScale.y, brushDepth / parentScale.z);
    }

    public void CutCube()
    {
        foreach (GameObject tragetWall in tragetWallsList)
        {
            // tragetNorthWall gives northWall, and so on.
            string wallName = char.ToLower(tragetWall.name[6]) + tragetWall.name.Substring(7);
            // The zero-size brush of CreateRoom leaves the wall whole; each brush under the target
            // wall then takes its opening out of what is left.
            Mesh wallMesh = CSG.Subtract(tragetWall, GameObject.Find("Brush"));
            GameObject cut = new GameObject("Cut");
            cut.AddComponent<MeshFilter>();
            foreach (Transform brush in tragetWall.transform)
            {
                cut.GetComponent<MeshFilter>().mesh = wallMesh;
                wallMesh = CSG.Subtract(cut, brush.gameObject);
            }
            Destroy(cut);
            wallMesh.name = wallName;
            GameObject wall = GameObject.Find(wallName);
            wall.GetComponent<MeshFilter>().mesh = wallMesh;
            wall.GetComponent<MeshCollider>().sharedMesh = wallMesh;
        }
    }
}
