using System;

namespace com.daltenor.util.management
{
    /// <summary>
    /// A registered object together with the name it is registered under.
    /// </summary>
    public class ObjectInstance
    {
        private String _objectName;
        private Object _object;

        public ObjectInstance(String objectName, Object theObject)
        {
            _objectName = objectName;
            _object = theObject;
        }

        public String getObjectName()
        {
            return _objectName;
        }

        public Object getObject()
        {
            return _object;
        }
    }
}
