/*
 * Builds the floor design list. It reads categories and design names from a binary file, creates
 * one hidden tile per design with its image from FloorDesigns, then shows only the first
 * category's tiles. A dropdown lists the categories; changing it hides every tile, shows those of
 * the chosen category and scrolls back to the top. Tiles are created once here and only shown or
 * hidden afterwards.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class FloorDesignListController : MonoBehaviour
{
    public GameObject ContentPanel;
    public GameObject FloorDesignPrefab;
    public Dropdown fabricsDropdown;
    public Scrollbar fabricsScroll;

    /// <summary>
    /// Maps each category to the names of its designs. floorDesignList holds the names for the
    /// category in use.
    /// </summary>
    Dictionary<string, List<string>> Dict = new Dictionary<string, List<string>>();

    List<string> floorDesignsCategory = new List<string>();
    List<string> floorDesignList = new List<string>();

    void Start()
    {
        // 리스트 데이터 로드
        string path = Application.persistentDataPath + "/ListsData/FloorDesignListDatas.txt";
        // Without the file, the category list stays empty, so no tiles are made and the dropdown
        // has no options.
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(path, FileMode.Open);
            FloorDesignListDatas data = (FloorDesignListDatas)bf.Deserialize(file);

            file.Close();

            Dict = data.FloorDesignList;
            floorDesignsCategory = data.FloorDesignCategory;
        }

        // 리스트에 패브릭 넣기
        string filePath = Application.persistentDataPath + "/FloorDesigns/";
        foreach (string category in floorDesignsCategory)
        {
            Dict.TryGetValue(category, out floorDesignList);

            foreach(string name in floorDesignList)
            {
                GameObject design = Instantiate(FloorDesignPrefab);
                design.GetComponent<Image>().sprite = FindObjectOfType<LoadTexture>().LoadNewSprite(filePath + name + ".jpg");
                design.transform.SetParent(ContentPanel.transform);
                design.transform.localScale = Vector3.one;
                design.name = name;

                design.gameObject.SetActive(false);
            }

        }

        // The content panel's first child is hidden here; the tiles added above sit after it.
        ContentPanel.transform.GetChild(0).gameObject.SetActive(false);


        // 드롭다운 리스트
        fabricsDropdown.ClearOptions();
        fabricsDropdown.AddOptions(floorDesignsCategory);

        if (floorDesignsCategory.Count > 0) Dict.TryGetValue(floorDesignsCategory[0], out floorDesignList);

        foreach (string name in floorDesignList)
        {
            // Transform.Find returns the first child with that name, so a name that appears in
            // several categories always resolves to the same tile.
            ContentPanel.transform.Find(name).gameObject.SetActive(true);
        }


        // 드롭다운 카테고리 변경 리스너
        fabricsDropdown.onValueChanged.AddListener(delegate
        {
            string category = fabricsDropdown.options[fabricsDropdown.value].text;
            Dict.TryGetValue(category, out floorDesignList);

            foreach (Transform child in ContentPanel.transform)
            {
                child.gameObject.SetActive(false);
            }


            foreach (string name in floorDesignList)
            {
                ContentPanel.transform.Find(name).gameObject.SetActive(true);
            }
      
            // A vertical scrollbar value of 1 is the top of the list.
            fabricsScroll.GetComponent<Scrollbar>().value = 1;
        });
    }
}
