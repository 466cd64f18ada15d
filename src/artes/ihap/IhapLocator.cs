namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// The locator of the cluster nodes, created by LocatorFactory.
	/// </summary>
	public interface IhapLocator
	{
	}
}
