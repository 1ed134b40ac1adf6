/*
 * Builds the furniture picker list. It reads categories, item names and three placement lists from
 * a binary file, hands the placement lists to DownloadAssetObject, and creates tiles for the first
 * category with images from RoomObjectPackage. Unlike the floor design list, tiles exist only for
 * the current category: changing the dropdown destroys the old tiles and their textures and
 * creates new ones.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class ListController : MonoBehaviour
{
    public GameObject ContentPanel;
    public GameObject ObjectPrefab;
    public Dropdown objectDropdown;
    public Scrollbar objectScroll;
    public bool isScroll = true;

    Dictionary<string, List<string>> Dict = new Dictionary<string, List<string>>();
    List<string> objectCategory = new List<string>();
    List<string> objectList = new List<string>();

    void Start()
    {
        // 리스트 데이터 로드
        string path = Application.persistentDataPath + "/ListsData/RoomObjectsListDatas.txt";
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(path, FileMode.Open);
            ObjectsListData data = (ObjectsListData)bf.Deserialize(file);

            file.Close();

            Dict = data.ObjectsList;
            objectCategory = data.objectsCategory;
            // These three assignments happen only when the data file exists.
            FindObjectOfType<DownloadAssetObject>().canChangeElevationList = data.canChangeElevationList;
            FindObjectOfType<DownloadAssetObject>().autoFitWithWall = data.autoFitWithWall;
            FindObjectOfType<DownloadAssetObject>().topToBottom = data.topToBottom;
        }

        // 리스트에 오브젝트 넣기
        string filePath = Application.persistentDataPath + "/RoomObjectPackage/";
        // With no categories, objectList stays empty and no tiles are made.
        if (objectCategory.Count > 0) Dict.TryGetValue(objectCategory[0], out objectList);
        foreach (string name in objectList)
        {
            GameObject design = Instantiate(ObjectPrefab);
            design.GetComponent<Image>().sprite = FindObjectOfType<LoadTexture>().LoadNewSprite(filePath + name + ".jpg");
            design.transform.SetParent(ContentPanel.transform);
            design.transform.localScale = Vector3.one;
            design.name = name;
        }

        // Child 0 of the content panel stays and is hidden; the destroy loop below starts at index
        // 1 to keep it.
        ContentPanel.transform.GetChild(0).gameObject.SetActive(false);


        // 드롭다운 리스트
        objectDropdown.ClearOptions();
        objectDropdown.AddOptions(objectCategory);
        // A value of 1 puts the vertical scrollbar at the top.
        objectScroll.GetComponent<Scrollbar>().value = 1;
      

        // 드롭다운 카테고리 변경 리스너
        objectDropdown.onValueChanged.AddListener(delegate
        {
            string category = objectDropdown.options[objectDropdown.value].text;
            Dict.TryGetValue(category, out objectList);

            foreach (Transform child in ContentPanel.transform)
            {
                child.gameObject.SetActive(false);
            }
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable during this loop. Until then, the new tiles added below sit behind the old
            // ones. The texture behind each tile's sprite is destroyed along with the tile.
            for (int i = 1; i < ContentPanel.transform.childCount; i++)
            {
                if (ContentPanel.transform.GetChild(i).GetComponent<Image>().sprite != null)
                    Destroy(ContentPanel.transform.GetChild(i).GetComponent<Image>().sprite.texture);
                Destroy(ContentPanel.transform.GetChild(i).gameObject);
            }

            foreach (string name in objectList)
            {
                // Child 0 is shown while the new tiles are added and hidden again after the loop.
                ContentPanel.transform.GetChild(0).gameObject.SetActive(true);

                GameObject design = Instantiate(ObjectPrefab);
                design.GetComponent<Image>().sprite = FindObjectOfType<LoadTexture>().LoadNewSprite(filePath + name + ".jpg");
                design.transform.SetParent(ContentPanel.transform);
                design.transform.localScale = Vector3.one;
                design.name = name;
            }

            ContentPanel.transform.GetChild(0).gameObject.SetActive(false);
            objectScroll.GetComponent<Scrollbar>().value = 1;
        });




    }
}
