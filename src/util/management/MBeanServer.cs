using System;
using System.Collections.Generic;

namespace com.daltenor.util.management
{

    class MBeanServer
    {
        /**
	     * Our map containing our objectname (Key) and the object instance.
	     */
        private IDictionary<String, ObjectInstance> _registeredMBeans;

        /**
        * Constructor
        */
        internal MBeanServer()
        {
            _registeredMBeans = new Dictionary<String, ObjectInstance>();
        }

        /**
         * Registers the given object
         * @param objectName the object name in the format domain + ":" + type =(name|value)
         * @param theObject the object which should be registered
	     * @return the object instance
         */
        public ObjectInstance registerMBean(String objectName, Object theObject)
        {
            ObjectInstance objInst = new ObjectInstance(objectName, theObject);
            // Registering a name already present throws ArgumentException; names are compared with
            // ordinal case-sensitive equality.
            _registeredMBeans.Add(objectName, objInst);
            return objInst;
        }

        /**
         * Unregisters the given object
         * @param objectName the object name given during registration
         */
        public void unregisterMBean(String objectName)
        {
            if (_registeredMBeans.ContainsKey(objectName))
            {
                _registeredMBeans.Remove(objectName);
            }
        }

        /// <summary>
        /// Return list of registered objects
        /// </summary>
        /// <returns>List containing the registered objects</returns>
        public ICollection<ObjectInstance> queryMBeans()
        {
            // Live view of the dictionary, so it changes with later registrations and must not be
            // enumerated during them.
            return this._registeredMBeans.Values;
        }

        /// <summary>
        /// Return the objects with the given objectname
        /// </summary>
        /// <param name="objectName">The Objectname the object is registered with</param>
        /// <returns>The object</returns>
        public ObjectInstance getMBean(String objectName)
        {
            // Returns null for unknown names rather than throwing.
            ObjectInstance _mb = null;

            if (_registeredMBeans.ContainsKey(objectName))
            {
                _mb = _registeredMBeans[objectName];
            }

            //this can happen, if some methods are called in an improper order, so should be revised later
            return _mb;
        }
    }
}
