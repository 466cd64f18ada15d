/*
 * Hands every caller the same MBeanServer, created once when the type initializes.
 */
namespace com.daltenor.util.management
{
    class ManagementFactory
    {
        private static MBeanServer serverInstance = new MBeanServer();

        public static MBeanServer getPlatformMBeanServer(){
          return serverInstance;
        }
    }
}
