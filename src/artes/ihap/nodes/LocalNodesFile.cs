namespace com.daltenor.artes.ihap.nodes
{

	using File = System.IO.File;
	using StreamReader = System.IO.StreamReader;
	using StreamWriter = System.IO.StreamWriter;

	/// <summary>
	/// The local nodes file at the given path.
	/// </summary>
	internal class LocalNodesFile : ILocalNodesFile
	{
	  private string path;

	  public LocalNodesFile(string path)
	  {
		this.path = path;
	  }

	  public virtual StreamWriter getNodeWriter()
	  {
		return new StreamWriter(path, false);
	  }

	  public virtual StreamReader getNodesReader()
	  {
		return new StreamReader(path);
	  }

	  public virtual string getPath()
	  {
		return path;
	  }

	  public virtual bool exists()
	  {
		return File.Exists(path);
	  }
	}

}
