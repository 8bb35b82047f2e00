namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// Base of every data object the UI shows and the JSON replies map into.
    /// </summary>
    public class UIData
    {
    }

    /// <summary>
    /// Download or load state of a list, an image or a model. None: never loaded.
    /// </summary>
    public enum LoadingState
    {
        None,
        NotStart,
        Loading,
        Loaded,
        NotLoadButCached,
        LoadWithError,
    }

    /// <summary>
    /// A group of data shown by a DoubleDataView.
    /// </summary>
    public class DoubleData : UIData
    {
        public System.Collections.Generic.List<UIData> data_list = new System.Collections.Generic.List<UIData>();
    }

    /// <summary>
    /// A group of data shown by a SomeDataView.
    /// </summary>
    public class SomeData : UIData
    {
        public System.Collections.Generic.List<UIData> data_list = new System.Collections.Generic.List<UIData>();
    }
}
