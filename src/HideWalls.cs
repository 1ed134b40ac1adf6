/*
 * Each frame, hides whichever walls the camera has moved past, so the room stays visible from
 * outside. Each threshold is half the x scale of the tragetEastWall or tragetNorthWall object,
 * rounded up, minus 4. A wall beyond its threshold gets the hatch shader and loses its collider;
 * otherwise it gets the specular shader and its collider back. Every object is looked up by name
 * on each frame, so all these names must exist in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideWalls : MonoBehaviour
{

    Material mat;
    Vector3 camPosition;

    string shaderType = "Legacy Shaders/Specular";
    string shaderHideType = "Custom/hatch";


    void Update()
    {


        // localPosition is compared, so the thresholds apply in the space of the camera's parent.
        camPosition = Camera.main.transform.localPosition;

        // An x scale of 31 gives ceil(15.5) - 4 = 12, so the north wall hides once camera z
        // reaches 12 and the south wall once z reaches -12. The east-based value drives the z
        // tests and the north-based value drives the x tests.
        int ew = Mathf.CeilToInt(GameObject.Find("tragetEastWall").transform.localScale.x / 2) - 4;
        int nw = Mathf.CeilToInt(GameObject.Find("tragetNorthWall").transform.localScale.x / 2) - 4;


        if (camPosition.z >= ew)
        {
            // Disabling the collider lets physics raycasts, such as the wall picking in EditWall,
            // pass through the hidden wall.
            GameObject.Find("northWall").GetComponent<MeshCollider>().enabled = false;

            mat = GameObject.Find("northWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderHideType);
        }
        else
        {
            GameObject.Find("northWall").GetComponent<MeshCollider>().enabled = true;

            mat = GameObject.Find("northWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderType);
        }


        if (camPosition.z <= -ew)
        {
            GameObject.Find("southWall").GetComponent<MeshCollider>().enabled = false;

            mat = GameObject.Find("southWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderHideType);
        }
        else
        {
            GameObject.Find("southWall").GetComponent<MeshCollider>().enabled = true;

            mat = GameObject.Find("southWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderType);
        }


        if (camPosition.x >= nw)
        {
            GameObject.Find("eastWall").GetComponent<MeshCollider>().enabled = false;

            mat = GameObject.Find("eastWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderHideType);
        }
        else
        {
            GameObject.Find("eastWall").GetComponent<MeshCollider>().enabled = true;

            mat = GameObject.Find("eastWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderType);
        }


        if (camPosition.x <= -nw)
        {
            GameObject.Find("westWall").GetComponent<MeshCollider>().enabled = false;

            mat = GameObject.Find("westWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderHideType);
        }
        else
        {
            GameObject.Find("westWall").GetComponent<MeshCollider>().enabled = true;

            mat = GameObject.Find("westWall").GetComponent<MeshRenderer>().material;
            mat.shader = Shader.Find(shaderType);
        }



    }
}
