/*
 * Wraps a non-negative interval parsed from text, where "*" stands for zero, and gives value-based
 * equality, hashing and a text form that turns zero back into "*".
 */
using System;

namespace com.daltenor.artes.imon.statistic.group
{
	/// <includeDoc href="../../guide.xml" path="welcome.html/doc/member[@name='IntervalGrouping.java']/class/*"/>
	public class IntervalGrouping
	{
		
		private long interval;
		
		/// <includeDoc href="../../guide.xml" path="welcome.html/doc/member[@name='IntervalGrouping.java']/constructor/IntervalGrouping/*"/>
        private IntervalGrouping(long interval)
		{
			// Negative values are refused here, so parse("-5") fails with this exception rather
			// than with the message from parse.
			if (interval < 0)
			{
				throw new System.ArgumentException("Invalid interval");
			}
				
			this.interval = interval;
		}
		
		
		/// <includeDoc href="../../guide.xml" path="welcome.html/doc/member[@name='IntervalGrouping.java']/method[@name='parse']/*"/>
		public static IntervalGrouping parse(System.String value)
		{
			IntervalGrouping intervalGrouping = null;
			
			if (value == null || value.Length == 0)
			{
				throw new System.ArgumentException("Invalid interval value");
			}
			
			try
			{
				int interval = 0;
				
				// The wildcard "*" maps to zero, the same value ToString prints as "*"; any other
				// text must be a decimal integer.
				if (!value.Equals("*"))
				{
					interval = System.Int32.Parse(value);
				}
				
				intervalGrouping = new IntervalGrouping(interval);
			}
			catch (System.FormatException)
			{
				throw new System.ArgumentException("Invalid interval value");
			}
			
			return intervalGrouping;
		}
		

		/// <returns>Returns the interval.
		/// </returns>
        public virtual long getInterval()
		{
			return interval;
		}
		
		
		public override int GetHashCode()
		{
			// Folds the high 32 bits onto the low ones before truncating, so equal intervals hash
			// alike; an interval of 60 hashes to 60.
			return ((int) (interval ^ (interval >> 32)));
		}
		
		public override bool Equals(System.Object obj)
		{
			bool equal = false;
			
			if (obj != null && obj is IntervalGrouping)
			{
				IntervalGrouping intervalGrouping = (IntervalGrouping) obj;
				equal = (getInterval() == intervalGrouping.getInterval());
			}
			
			return equal;
		}

		public override System.String ToString()
		{
			System.String toString = "*";
			
			if (interval > 0)
			{
				toString = System.Convert.ToString(interval);
			}
			
			return toString;
		}
	}
}
