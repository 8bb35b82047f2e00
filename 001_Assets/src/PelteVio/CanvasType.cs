namespace PelteVio
{
    /// <summary>
    /// LoadUI 时 UI 挂在哪个画布下
    /// </summary>
    public enum CanvasType
    {
        none,
        normalUICanvas,
        tipsUICanvas,
    }
}
