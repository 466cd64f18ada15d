namespace com.daltenor.util.platform
{
	/// <includeDoc href="../../guide.xml" path="welcome.html/doc/member[@name='LoadMeasure.java']/class/*"/>
	public class LoadMeasure
	{
		private BalancingType type;
		/// <summary>
		/// The value is meaningful only together with its balancing type; setValue always replaces
		/// both together.
		/// </summary>
		private double value = 0.0;
		
		public LoadMeasure(double value, BalancingType type)
		{
			this.value = value;
			this.type = type;
		}
		
		
		/// <param name="value">CPU-Load-Value
		/// </param>
		/// <param name="type">type of balancing the CPU-Load depends on (CPU_USER, CPU_SYSTEM, or CPU_USER_SYSTEM)
		/// </param>
        public virtual void setValue(double value, BalancingType type)
		{
			this.value = value;
			this.type = type;
		}
		
		
		/// <returns>Returns the type.
		/// </returns>
        public virtual BalancingType getType()
		{
			return type;
		}
		
		
		/// <returns>Returns the value.
		/// </returns>
        public virtual double getValue()
		{
			return value;
		}
	}
}
