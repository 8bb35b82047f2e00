// Stand-in for SteamVR's SteamVR_Render: the object that would draw to the headset; one is made when first asked for, nothing is drawn.
using UnityEngine;

public class SteamVR_Render : MonoBehaviour
{
    static SteamVR_Render current;

    /// <summary>The live renderer, made on a new "[SteamVR]" object when there is none.</summary>
    public static SteamVR_Render instance
    {
        get
        {
            if (current == null) current = FindObjectOfType<SteamVR_Render>();
            if (current == null) current = new GameObject("[SteamVR]").AddComponent<SteamVR_Render>();
            return current;
        }
    }

    void Awake() { if (current == null) current = this; }
    void OnDestroy() { if (current == this) current = null; }
}
