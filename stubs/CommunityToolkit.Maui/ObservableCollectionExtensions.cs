// Stand-in for CommunityToolkit.Maui (not served here): ToObservableCollection, a new collection on every call.
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui.Core.Extensions;

public static class ObservableCollectionExtensions
{
	public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
}
