using System;

namespace com.daltenor.artes.ihas
{
	/// <summary>
	/// Describes the path of a service: its context and its service path.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class ServiceDescriptionAttribute : Attribute
	{
		private String context;
		private String servicePath;

		public ServiceDescriptionAttribute(String context, String servicePath)
		{
			this.context = context;
			this.servicePath = servicePath;
		}

		virtual public String getContext()
		{
			return context;
		}

		virtual public String getServicePath()
		{
			return servicePath;
		}
	}
}
