namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// A job that a locator runs repeatedly.
	/// </summary>
	public interface IManagementJob
	{
		void execute(IhapLocator locator);
	}
}
