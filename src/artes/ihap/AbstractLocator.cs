namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// Base of the IhapLocator implementations; LocatorFactory calls init once after creation.
	/// </summary>
	public abstract class AbstractLocator : IhapLocator
	{
		public abstract void init();
	}
}
