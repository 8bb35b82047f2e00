namespace ElraNix
{
    /// <summary>
    /// How the user pays.
    /// </summary>
    public enum PayType
    {
        NotSet,
        Alipay,
        Wechatpay,
    }

    /// <summary>
    /// The membership period paid for.
    /// </summary>
    public enum PayPriceType
    {
        NotSet,
        Month,
        Season,
        Year,
    }

    /// <summary>
    /// What the 3D room is opened for.
    /// </summary>
    public enum InterfaceMode
    {
        DesignMode,
        HomePlayerMode,
        ViewMode,
    }

    /// <summary>
    /// How DesignSave stores the design.
    /// </summary>
    public enum SaveType
    {
        SaveWorkDesign,
        SavaAsNewHouseDesign,
        OverwriteSaveHouseDesign,
    }

    /// <summary>
    /// The kind of image a SelectedSaveImageType button stands for.
    /// </summary>
    public enum SaveImageType
    {
    }

    /// <summary>
    /// What a QR code is made for; its name is sent as the type.
    /// </summary>
    public enum QRCodeType
    {
        house,
    }

    /// <summary>
    /// Whether a setting was found and applied.
    /// </summary>
    public enum SettingState
    {
        NotSet,
        Setted,
        NotFound,
    }
}
