// Stand-in for DevExpress.Maui.CollectionView (not served here): what DXCollectionView's Tap, LongPress
// and SelectionChanged report.
namespace DevExpress.Maui.CollectionView;

public class CollectionViewGestureEventArgs : EventArgs
{
	public CollectionViewGestureEventArgs(object item)
	{
		Item = item;
	}

	public object Item { get; }
}

public class CollectionViewSelectionChangedEventArgs : EventArgs
{
	public CollectionViewSelectionChangedEventArgs(IReadOnlyList<object> addedItems, IReadOnlyList<object> removedItems)
	{
		AddedItems = addedItems;
		RemovedItems = removedItems;
	}

	public IReadOnlyList<object> AddedItems { get; }

	public IReadOnlyList<object> RemovedItems { get; }
}
