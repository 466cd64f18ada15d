using System;
using System.Reflection;

namespace com.daltenor.artes.ihap.util
{
	internal class TypeFinder
	{
		/// <summary>
		/// Returns the type of the given full name among the loaded assemblies, or null.
		/// </summary>
		public static Type getType(String typeName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(typeName);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}
	}
}
