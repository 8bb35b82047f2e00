namespace DI.SimpleNote
{
    /// <summary>
    /// The kind of a HelpBox note.
    /// </summary>
    public enum MessageType
    {
        None,
        Info,
        Error,
    }
}
