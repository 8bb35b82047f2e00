/*
 * Loads a furniture texture by name from Resources/Image/FurnitureInfo, logging and returning null
 * when no texture exists at that path.
 */
using UnityEngine;

public class SystemDown
{
    void Start()
    {

    }

    void Update()
    {

    }

    public static Texture GetTextue(string path)
    {
        Texture texture = Resources.Load("Image/FurnitureInfo/" + path, typeof(Texture)) as Texture;
        if (!texture)
        {
            Debuger.Log("error: no texture " + path);
        }
        return texture;
    }
}
