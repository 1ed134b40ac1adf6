/*
 * Builds a room from primitive cubes: four walls, a floor, a ceiling, and one "traget" cube per
 * wall under tragetWalls, plus a zero-sized Brush cube. Each wall's mesh is the CSG subtraction of
 * the brush from that wall's traget cube, so a wall gets its size from the traget cube while its
 * own scale stays one. ResizeRoom reuses the fields that CreateRoom fills, so CreateRoom must run
 * first. ResizeRoom moves the walls and rescales the traget cubes, floor and ceiling. It then has
 * CuttingMesh recut, resets objects and the camera, and retiles the floor texture.
 */
using Parabox.CSG;
using UnityEngine;
using cakeslice;

public class CreateDesign : MonoBehaviour
{
    public GameObject room;

    public GameObject tragetWalls;

    public GameObject DirectionalLight;

    private Material wallMat;
    private Material tragetWallMat;

    private GameObject northWall;
    private GameObject eastWall;
    private GameObject southWall;
    private GameObject westWall;
    private GameObject Floor;
    private GameObject Ceiling;

    private GameObject tragetNorthWall;
    private GameObject tragetEastWall;
    private GameObject tragetSouthWall;
    private GameObject tragetWestWall;
    private Mesh northWallMesh;
    private Mesh eastWallMesh;
    private Mesh southWallMesh;
    private Mesh westWallMesh;

    private GameObject brush;
    private string wallShaderType = "Legacy Shaders/Specular";
    private string tragetWallShaderType = "Custom/hatch";

    public void CreateRoom(Vector3 userRoomDimension, Vector3 roomDimension)
    {
        DirectionalLight.SetActive(true);
        // With roomDimension (10, 12, 6), this gives wallOffset 7, groundOffset 8 and
        // ceilingOffset 5. Subtracting half of the 4-unit depth leaves each inner face at half the
        // room size, here 5, 6 and 3.
        float wallOffset = (roomDimension.x + 4) / 2;
        float groundOffset = (roomDimension.y + 4) / 2;
        float ceilingOffset = (roomDimension.z + 4) / 2;
        // The +8 lets each wall run 4 units past both sides and cover the corners. With the
        // example, the lengths are 18 and 20 and the height is 6.
        float wallLength = roomDimension.x + 8;
        float groundceilingLength = roomDimension.y + 8;
        float wallDepth = roomDimension.z;
        float tragetPlaneDepth = 4f;
        // Passes both the user's dimensions and the working dimensions before any geometry exists.
        FindObjectOfType<UICanvasController>().GetLimits(userRoomDimension, roomDimension);
        northWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        eastWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        southWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        westWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Ceiling = GameObject.CreatePrimitive(PrimitiveType.Cube);
        // Walls lose their box colliders, because each gets a MeshCollider after its cut mesh is
        // assigned. Floor and ceiling keep their box colliders.
        Destroy(northWall.GetComponent<BoxCollider>());
        Destroy(eastWall.GetComponent<BoxCollider>());
        Destroy(southWall.GetComponent<BoxCollider>());
        Destroy(westWall.GetComponent<BoxCollider>());
        tragetNorthWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        tragetEastWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        tragetSouthWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        tragetWestWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(tragetNorthWall.GetComponent<BoxCollider>());
        Destroy(tragetEastWall.GetComponent<BoxCollider>());
        Destroy(tragetSouthWall.GetComponent<BoxCollider>());
        Destroy(tragetWestWall.GetComponent<BoxCollider>());

        brush = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(brush.GetComponent<BoxCollider>());
        brush.transform.position = Vector3.zero;
        // The brush sits at the origin with zero size, so it has no extent.
        brush.transform.localScale = Vector3.zero;
        brush.name = "Brush";
        brush.transform.parent = tragetWalls.transform;
        // Each renderer's material is a separate instance, so the hatch shader is set again for
        // every traget cube. This field is reused each time.
        tragetWallMat = brush.GetComponent<MeshRenderer>().material;
        tragetWallMat.shader = Shader.Find(tragetWallShaderType);


        ///////////////////////NorthWall////////////////////////////
        ///Wall
        northWall.transform.parent = room.transform;
        // North and south sit on z at plus and minus wallOffset and are rotated to face inward.
        // East and west sit on x at plus and minus groundOffset.
        northWall.transform.position = new Vector3(0f, 0f, wallOffset);
        northWall.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        northWall.transform.localScale = Vector3.one;
        northWall.name = "northWall";
        northWall.tag = "Wall";
        //TragetWall
        tragetNorthWall.transform.parent = tragetWalls.transform;
        // Traget cubes stay at the origin without rotation, and the visible wall object carries
        // the placement instead.
        tragetNorthWall.transform.position = Vector3.zero;
        tragetNorthWall.transform.localScale = new Vector3(groundceilingLength, wallDepth, tragetPlaneDepth);
        tragetNorthWall.name = "tragetNorthWall";
        tragetNorthWall.tag = "TragetWall";
        tragetWallMat = tragetNorthWall.GetComponent<MeshRenderer>().material;
        tragetWallMat.shader = Shader.Find(tragetWallShaderType);
        //NorthWallMesh
        northWallMesh = CSG.Subtract(tragetNorthWall, brush);
        northWall.GetComponent<MeshFilter>().mesh = northWallMesh;
        northWallMesh.name = "northWall";
        // Added after the mesh is assigned, so the collider is built from the cut mesh and not
        // from the cube.
        northWall.AddComponent<MeshCollider>();
        //Material
        wallMat = northWall.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        wallMat.color = Color.white;
        northWall.AddComponent<Outline>();
        northWall.GetComponent<Outline>().enabled = false;
        // The outline starts disabled with colour index 1.
        northWall.GetComponent<Outline>().color = 1;


        ///////////////////////EastWall////////////////////////////
        //Wall
        eastWall.transform.parent = room.transform;
        eastWall.transform.position = new Vector3(groundOffset, 0f, 0f);
        eastWall.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        eastWall.transform.localScale = Vector3.one;
        eastWall.name = "eastWall";
        eastWall.tag = "Wall";
        //TragetWall
        tragetEastWall.transform.parent = tragetWalls.transform;
        tragetEastWall.transform.position = Vector3.zero;
        tragetEastWall.transform.localScale = new Vector3(wallLength, wallDepth, tragetPlaneDepth);
        tragetEastWall.name = "tragetEastWall";
        tragetEastWall.tag = "TragetWall";
        tragetWallMat = tragetEastWall.GetComponent<MeshRenderer>().material;
        tragetWallMat.shader = Shader.Find(tragetWallShaderType);
        //EastWallMesh
        eastWallMesh = CSG.Subtract(tragetEastWall, brush);
        eastWall.GetComponent<MeshFilter>().mesh = eastWallMesh;
        eastWallMesh.name = "eastWall";
        eastWall.AddComponent<MeshCollider>();
        //Material
        wallMat = eastWall.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        wallMat.color = Color.white;
        eastWall.AddComponent<Outline>();
        eastWall.GetComponent<Outline>().enabled = false;
        eastWall.GetComponent<Outline>().color = 1;


        ///////////////////////SouthWall////////////////////////////
        //Wall
        southWall.transform.parent = room.transform;
        southWall.transform.position = new Vector3(0f, 0f, -wallOffset);
        southWall.transform.localScale = Vector3.one;
        southWall.name = "southWall";
        southWall.tag = "Wall";
        //TragetWall
        tragetSouthWall.transform.parent = tragetWalls.transform;
        tragetSouthWall.transform.position = Vector3.zero;
        tragetSouthWall.transform.localScale = new Vector3(groundceilingLength, wallDepth, tragetPlaneDepth);
        tragetSouthWall.name = "tragetSouthWall";
        tragetSouthWall.tag = "TragetWall";
        tragetWallMat = tragetSouthWall.GetComponent<MeshRenderer>().material;
        tragetWallMat.shader = Shader.Find(tragetWallShaderType);
        //SouthWallMesh
        southWallMesh = CSG.Subtract(tragetSouthWall, brush);
        southWall.GetComponent<MeshFilter>().mesh = southWallMesh;
        southWallMesh.name = "southWall";
        southWall.AddComponent<MeshCollider>();
        //Material
        wallMat = southWall.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        wallMat.color = Color.white;
        southWall.AddComponent<Outline>();
        southWall.GetComponent<Outline>().enabled = false;
        southWall.GetComponent<Outline>().color = 1;


        ///////////////////////WestWall////////////////////////////
        //Wall
        westWall.transform.parent = room.transform;
        westWall.transform.position = new Vector3(-groundOffset, 0f, 0f);
        westWall.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        westWall.transform.localScale = Vector3.one;
        westWall.name = "westWall";
        westWall.tag = "Wall";
        //TragetWall
        tragetWestWall.transform.parent = tragetWalls.transform;
        tragetWestWall.transform.position = Vector3.zero;
        tragetWestWall.transform.localScale = new Vector3(wallLength, wallDepth, tragetPlaneDepth);
        tragetWestWall.name = "tragetWestWall";
        tragetWestWall.tag = "TragetWall";
        tragetWallMat = tragetWestWall.GetComponent<MeshRenderer>().material;
        tragetWallMat.shader = Shader.Find(tragetWallShaderType);
        //WestWallMesh
        westWallMesh = CSG.Subtract(tragetWestWall, brush);
        westWall.GetComponent<MeshFilter>().mesh = westWallMesh;
        westWallMesh.name = "westWall";
        westWall.AddComponent<MeshCollider>();
        //Material
        wallMat = westWall.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        wallMat.color = Color.white;
        westWall.AddComponent<Outline>();
        westWall.GetComponent<Outline>().enabled = false;
        westWall.GetComponent<Outline>().color = 1;

        ///////////////////////Floor////////////////////////////
        Floor.transform.parent = room.transform;
        Floor.transform.position = new Vector3(0f, -ceilingOffset, 0f);
        Floor.transform.rotation = Quaternion.Euler(90f, 180f, 0f);
        // Floor and ceiling are plain scaled cubes with no CSG cut. Rotating by 90 degrees about x
        // turns the 4-unit depth vertical, so with the example the floor spans y from -7 to -3.
        Floor.transform.localScale = new Vector3(groundceilingLength, wallLength, tragetPlaneDepth);
        Floor.name = "floor";
        //Material
        wallMat = Floor.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        // The floor starts mid-grey, unlike the white walls and ceiling.
        wallMat.color = new Color(0.5f, 0.5f, 0.5f, 1);
        Floor.AddComponent<Outline>();
        Floor.GetComponent<Outline>().enabled = false;
        Floor.GetComponent<Outline>().color = 1;

        ///////////////////////Ceiling////////////////////////////
        Ceiling.transform.parent = room.transform;
        Ceiling.transform.position = new Vector3(0f, ceilingOffset, 0f);
        Ceiling.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
        Ceiling.transform.localScale = new Vector3(groundceilingLength, wallLength, tragetPlaneDepth);
        Ceiling.name = "ceiling";
        //Material
        wallMat = Ceiling.GetComponent<MeshRenderer>().material;
        wallMat.shader = Shader.Find(wallShaderType);
        wallMat.color = Color.white;
        Ceiling.AddComponent<Outline>();
        Ceiling.GetComponent<Outline>().enabled = false;
        Ceiling.GetComponent<Outline>().color = 1;

        //GroundPosition
        GameObject.Find("Ground").transform.position = new Vector3(GameObject.Find("Ground").transform.position.x, -ceilingOffset - 2, GameObject.Find("Ground").transform.position.z);
    }

    /// <summary>
    /// Recomputes the same offsets and sizes as CreateRoom. Walls are only moved, since their size
    /// lives in the traget cubes and the meshes. Rotations and materials are left as they are.
    /// </summary>
    public void ResizeRoom(Vector3 RoomDimension)
    {
        float wallOffset = (RoomDimension.x + 4) / 2;
        float groundOffset = (RoomDimension.y + 4) / 2;
        float ceilingOffset = (RoomDimension.z + 4) / 2;
        float wallLength = RoomDimension.x + 8;
        float groundceilingLength = RoomDimension.y + 8;
        float wallDepth = RoomDimension.z;
        float tragetPlaneDepth = 4f;
        // Called before any traget cube is rescaled.
        FindObjectOfType<CuttingMesh>().GetTragetWalls();

        ///////////////////////northWall////////////////////////////
        //Wall
        northWall.transform.position = new Vector3(0f, 0f, wallOffset);
        //TragetWall
        tragetNorthWall.transform.localScale = new Vector3(groundceilingLength, wallDepth, tragetPlaneDepth);

        ///////////////////////eastWall////////////////////////////
        //Wall
        eastWall.transform.position = new Vector3(groundOffset, 0f, 0f);
        //TragetWall
        tragetEastWall.transform.localScale = new Vector3(wallLength, wallDepth, tragetPlaneDepth);

        ///////////////////////southWall////////////////////////////
        //Wall
        southWall.transform.position = new Vector3(0f, 0f, -wallOffset);
        //TragetWall
        tragetSouthWall.transform.localScale = new Vector3(groundceilingLength, wallDepth, tragetPlaneDepth);

        ///////////////////////westWall////////////////////////////
        //Wall
        westWall.transform.position = new Vector3(-groundOffset, 0f, 0f);
        //TragetWall
        tragetWestWall.transform.localScale = new Vector3(wallLength, wallDepth, tragetPlaneDepth);

        ///////////////////////floor////////////////////////////
        Floor.transform.position = new Vector3(0f, -ceilingOffset, 0f);
        // Floor and ceiling get their new scale directly, because they have no traget cube.
        Floor.transform.localScale = new Vector3(groundceilingLength, wallLength, tragetPlaneDepth);

        ///////////////////////ceiling////////////////////////////
        Ceiling.transform.position = new Vector3(0f, ceilingOffset, 0f);
        Ceiling.transform.localScale = new Vector3(groundceilingLength, wallLength, tragetPlaneDepth);

        FindObjectOfType<DownloadAssetObject>().ResetPosition();

        // Runs after the objects are reset, so the new cuts use their reset positions.
        FindObjectOfType<CuttingMesh>().CutCube();

        // Puts Ground 2 below the floor's centre, which is the floor's underside. CreateRoom does
        // the same, giving -7 for the example room.
        GameObject.Find("Ground").transform.position = new Vector3(GameObject.Find("Ground").transform.position.x, -ceilingOffset - 2, GameObject.Find("Ground").transform.position.z);

        FindObjectOfType<UICanvasController>().CameraReset();

        // Found by the name "floor", so the name set in CreateRoom must not change.
        Material Floormat = GameObject.Find("floor").GetComponent<MeshRenderer>().material;
        if (Floormat.mainTexture != null)
        {
            // Recomputes tiling from the texture's name for the new floor size. An untextured
            // floor keeps its scale.
            Floormat.mainTextureScale = FindObjectOfType<AddFloorDesign>().TilesScale(Floormat.mainTexture.name);
        }
    }
}
