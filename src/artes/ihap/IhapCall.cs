using System;

namespace com.daltenor.artes.ihap
{
	/// <summary> 
	/// The container for a ihap call
	/// </summary>
	public class IhapCall
	{
		/// <summary>
		/// Stores the method name and the argument array as given. getArgs returns that same array,
		/// so the caller and this object share it.
		/// </summary>
		private System.String overloadMethodName;
		private System.Object[] args;

			/// <summary> constructor</summary>
		internal IhapCall(System.String overloadMethodName, System.Object[] args)
			{
				this.overloadMethodName = overloadMethodName;
				this.args = args;
			}
		
		/// <returns> 	
		/// the argument
		/// 
		/// </returns>
		virtual public Object[] getArgs()
		{
			return args;
		}
	
		/// <returns> 	
		/// the overloadMethodName
		/// 
		/// </returns>
		virtual public String getOverloadMethodName()
		{
			return overloadMethodName;
		}
	}
}
