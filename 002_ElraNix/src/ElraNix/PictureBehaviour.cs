namespace ElraNix
{
    /// <summary>
    /// 图片的核心处理类，挂在Game物体上
    /// </summary>
    public class PictureBehaviour : GalbevelBehaviour
    {
    }
}
