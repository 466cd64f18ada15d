namespace com.daltenor.artes.ihap.nodes
{

	using StreamReader = System.IO.StreamReader;
	using StreamWriter = System.IO.StreamWriter;

	/// <summary>
	/// The local backup file of the cluster node list.
	/// </summary>
	internal interface ILocalNodesFile
	{
	  StreamWriter getNodeWriter();

	  StreamReader getNodesReader();

	  string getPath();

	  bool exists();
	}

}
