/*
 * Responses for saving images: each has a code, a message and a data record with house id, image
 * URL, id and type, one for panorama images and one for effect images.
 */
namespace ElraNix.DataNotConfuser
{
    public class SavePanoramImageData
    {
        public string code;
        public string message;
        public PanoramImageData data;
    }

    public class SaveImageData
    {
        public string code;
        public string message;
        public EffectImageData data;
    }

    public class EffectImageData
    {
        public string house_id;
        public string effect_img_big;
        public string id;
        public string type;
    }

    public class PanoramImageData
    {
        public string house_id;
        public string panorama_img;
        public string id;
        public string type;
    }
}
