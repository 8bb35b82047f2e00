using UnityEngine;

namespace ElraNix.Pack
{
    /// <summary>
    /// Marks a preset scene object with the product id used to load its product data; a null id is
    /// skipped.
    /// </summary>
    public class PresetProductBehaviour : MonoBehaviour
    {

        public string id;
        public string modelname;
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
