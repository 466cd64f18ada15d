using System;

namespace com.daltenor.artes.ihap
{
	public class LocatorFactory
	{
        /// <summary>
        /// Created lazily once under the type lock; later setLocator calls have no effect on an
        /// existing instance.
        /// </summary>
        protected internal static IhapLocator locator = null;
		private static System.String locatorClassName = ArtesConstants.DEFAULT_IHAP_LOCATOR_CLASS;
		
		/// <summary> Creation method of an IhapLocator.
		/// </summary>
		/// <returns> An IhapLocator instance.
		/// </returns>
		/// <throws>  ArtesException If an error occurs. </throws>
		public static IhapLocator getLocator()
		{
			
			lock (typeof(LocatorFactory))
			{
				if (locator == null)
				{
					locator = createLocator();
				}
				return locator;
			}
		}

        /// <summary>
        /// Sets the class name of the IhapLocator implementation.
        /// </summary>
        /// <param name="value">The full qualified class name of the
        /// implementation.</param>
        public static void setLocator(String value)
        {
            LocatorFactory.locatorClassName = value;
        }

		
		/// <returns> AbstractLocator instance. </returns>
		internal static IhapLocator createLocator()
		{
            AbstractLocator locator = null;
			try
			{
                // The name must be resolvable by Type.GetType, normally assembly-qualified; any
                // failure, including init, is wrapped in ArtesRuntimeException.
                Type tp = Type.GetType(locatorClassName);
                locator = (AbstractLocator) System.Activator.CreateInstance(tp);
                locator.init();
            }
            catch (Exception e)
			{
				throw new ArtesRuntimeException("Unable to create IhapLocator", e);
			}
			return locator;
		}
	}
}
