/*
 * Loads furniture records from every text asset under Resources/File/FurnitureInfo into a static
 * list when the component starts, and looks them up by ID. Each asset is split into lines on
 * carriage returns, and each line is split into comma-separated fields. Only lines with exactly
 * twelve fields become FurnitureData entries. GetFurnitureDataWithID reads the shared list, so it
 * returns a blank record until a load has run.
 */
using System.Collections.Generic;
using UnityEngine;

public struct FurnitureData
{
    public string ID;
    public string icon;
    public string name;
    public string modelNumber;
    public string address;
    public string material;
    public string size;
    public string introduction;
    public string seller;
    public string call;
    public string phone;

    /// <summary>
    /// A record is valid only when both ID and name are non-empty; every other field may be blank.
    /// </summary>
    public bool IsValid()
    {
        if (string.IsNullOrEmpty(ID) || string.IsNullOrEmpty(name))           
        {
            return false;
        }
        return true;
    }
}


public class DTabFurniture : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(ReadTabFurniture());
    }

    /// <summary>
    /// Shared by all instances; each load appends to it without clearing it first.
    /// </summary>
    public static List<FurnitureData> s_szFurniture = new List<FurnitureData>();
    public static FurnitureData GetFurnitureDataWithID(string id)
    {
        FurnitureData furniture = new FurnitureData();
        if (s_szFurniture.Count <= 0)
        {
            Debuger.LogError("没有数据");
            return furniture;
        }
        // List.Find returns default(FurnitureData) when nothing matches, and its null ID is
        // reported below; when IDs repeat, the first one loaded wins.
        furniture = s_szFurniture.Find(p => { return p.ID == id; });
        if(string.IsNullOrEmpty(furniture.ID))
        {
            Debuger.LogError("Error: no find furnitur " + id);
        }
        return furniture;
    }

    /// <summary>
    /// The coroutine never waits on anything, so the whole read finishes inside the StartCoroutine
    /// call in Start.
    /// </summary>
    System.Collections.IEnumerator ReadTabFurniture()
    {
        TextAsset[] szTxt = Resources.LoadAll<TextAsset>("File/FurnitureInfo");
        foreach (var binAsset in szTxt)
        {
            // A missing asset ends the whole load, including any assets not yet read.
            if (!binAsset)
            {
                Debuger.LogError("没有家具数据");
                yield break;
            }
            // Splitting on '\r' alone leaves the '\n' of a CRLF ending at the start of the next
            // line, e.g. "a,...\r\nb,..." yields "\nb,...", and only the ID field has it stripped
            // below.
            string[] lineArray = binAsset.text.Split("\r"[0]);
            foreach (string strline in lineArray)
            {
                string[] str = strline.Split(',');
                if (str.Length != 12)
                {
                    Debuger.LogWarning("error data: " + strline);
                    continue;
                }
                FurnitureData furnitureDate = new FurnitureData();
                furnitureDate.ID = str[0].Replace("\n",string.Empty);
                furnitureDate.icon = str[1];
                furnitureDate.name = str[2];
                furnitureDate.modelNumber = str[3];
                furnitureDate.address = str[4];
                furnitureDate.material = str[5];
                furnitureDate.size = str[6];
                furnitureDate.introduction = str[7];
                furnitureDate.seller = str[8];
                furnitureDate.call = str[9];
                furnitureDate.phone = str[10];
                s_szFurniture.Add(furnitureDate);
            }
        }
        yield break;
    }
}
