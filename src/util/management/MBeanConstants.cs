namespace com.daltenor.util.management
{
    /// <summary>
    /// Base of the constants classes of the management beans.
    /// </summary>
    internal class MBeanConstants
    {
    }
}
