namespace melleria.MM640_Config
{
    /// <summary>
    /// Marks a file that reaches an Os32 unit over the device plug-in (Os32FileWrapper).
    /// </summary>
    public interface IOs32File
    {
    }
}
