using System.Collections.Generic;

public partial class RealTimeNetworkAgent
{
	//! The data of an emit with nothing to send but the uri (and the ids every emit carries).
	public Dictionary<string, object> CreateEmitData(string uri)
	{
		return CreateEmitData(uri, null);
	}
}
