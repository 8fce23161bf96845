// Stand-in for BestHTTP's PlatformSupport.Collections.ObjectModel.ObservableDictionary: a dictionary (the change notifications nobody here listens to are left out).
using System.Collections.Generic;

namespace PlatformSupport.Collections.ObjectModel
{
	public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
