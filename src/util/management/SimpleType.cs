namespace com.daltenor.util.management
{
    /// <summary>
    /// The open types of single values.
    /// </summary>
    public class SimpleType : OpenType
    {
        public static readonly SimpleType STRING = new SimpleType();
        public static readonly SimpleType LONG = new SimpleType();

        private SimpleType()
        {
        }
    }
}
