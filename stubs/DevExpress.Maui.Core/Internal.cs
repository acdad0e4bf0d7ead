// Stand-in for DevExpress.Maui.Core.Internal (not served here): IndexOf(predicate), which the booking
// broker calls on its lists, and the member lookup the list and combo stand-ins share.
using System.Reflection;

namespace DevExpress.Maui.Core.Internal;

public static class ListExtensions
{
	/// <summary>The index of the first element that matches, or -1.</summary>
	public static int IndexOf<T>(this IList<T> source, Func<T, bool> predicate)
	{
		for (var i = 0; i < source.Count; i++)
		{
			if (predicate(source[i]))
				return i;
		}
		return -1;
	}
}

public static class DataMember
{
	/// <summary>
	/// The value of the named property (a dotted path walks nested properties) of an item; an item
	/// without that property gives itself, so a list of strings can be shown and compared as is.
	/// </summary>
	public static object? Value(object? item, string? path)
	{
		if (item == null || string.IsNullOrEmpty(path))
			return item;
		var value = item;
		foreach (var name in path.Split('.'))
		{
			if (value == null)
				return null;
			var type = value.GetType();
			var property = type.GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0)
				?? type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
			if (property == null)
				return item;
			value = property.GetValue(value);
		}
		return value;
	}
}
