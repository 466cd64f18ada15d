/*
 * Describes one named service on one cluster node, with vetoable and parallelizable flags that the
 * two-argument constructor sets to true. Identity is the text "name nodeId": equality, hash code
 * and ordering all use it, so the flags play no part in equality. Ordinal comparison sorts by name
 * first but compares node ids as text, so "svc 10" sorts before "svc 9".
 */
namespace com.daltenor.artes.ihas
{

	using System;
	using StringBuilder = System.Text.StringBuilder;
	using ClusterServiceInfo = com.daltenor.artes.management.ClusterServiceInfo;
	using ClusterServiceNode = com.daltenor.artes.management.ClusterServiceNode;

	internal class ClusterService : ClusterServiceInfo, ClusterServiceNode, IComparable<ClusterService>
	{

		private int _nodeId;
		private string _serviceName;
		private bool _isVetoable;
		private bool _isParallizable;

		public ClusterService(string serviceName, int nodeId) : this(serviceName, nodeId, true, true)
		{
		}

		public ClusterService(string serviceName, int nodeId, bool isVetoable, bool isParallizable)
		{
			this._serviceName = serviceName;
			this._isVetoable = isVetoable;
			this._isParallizable = isParallizable;
			this._nodeId = nodeId;
		}

		public virtual string getServiceName()
		{
			return _serviceName;
		}

		public virtual int getNodeId()
		{
			return _nodeId;
		}

		public virtual bool isVetoable()
		{
			return _isVetoable;
		}

		public virtual bool isParallizable()
		{
			return _isParallizable;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// The runtime types must match exactly, so an instance of a subclass is never equal to
			// a base instance.
			if (!this.GetType().Equals(obj.GetType()))
			{
				return false;
			}
			return this.ToString().Equals(obj.ToString());
		}

		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(_serviceName);
			stringBuilder.Append(" ");
			stringBuilder.Append(_nodeId);
			return stringBuilder.ToString();
		}

		public virtual int CompareTo(ClusterService o)
		{
			return string.CompareOrdinal(this.ToString(), o.ToString());
		}
	}

}
