/*
 * Redeclares collection-change notification in this namespace: an interface with one event, five
 * action kinds numbered 0 to 4, and its handler delegate.
 */
using System.Collections.Specialized;
namespace PlatformSupport.Collections.Specialized
{
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public enum NotifyCollectionChangedAction
	{
		Add = 0,
		Remove = 1,
		Replace = 2,
		Move = 3,
		Reset = 4,
	}

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
