namespace com.daltenor.util.management
{
    /// <summary>
    /// Describes the type of the values of composite and tabular data.
    /// </summary>
    public abstract class OpenType
    {
    }
}
