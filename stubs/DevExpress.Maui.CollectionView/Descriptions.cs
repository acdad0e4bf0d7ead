// Stand-in for DevExpress.Maui.CollectionView (not served here): how DXCollectionView groups and sorts
// its items (by a property of the item, named by FieldName).
namespace DevExpress.Maui.CollectionView;

public enum DataSortOrder
{
	Ascending,
	Descending
}

public enum GroupInterval
{
	/// <summary>Items with equal values share a group.</summary>
	Value,

	/// <summary>A DateTime value groups by its date; any other value as with Value.</summary>
	Day
}

public class SortDescription
{
	public string? FieldName { get; set; }

	public DataSortOrder SortOrder { get; set; }
}

public class GroupDescription
{
	public string? FieldName { get; set; }

	public GroupInterval GroupInterval { get; set; }

	public DataSortOrder SortOrder { get; set; }
}

/// <summary>The binding context of a group header.</summary>
public class GroupInfo
{
	internal GroupInfo(object? groupValue, int itemHandle)
	{
		GroupValue = groupValue;
		ItemHandle = itemHandle;
	}

	/// <summary>The value the group's items share.</summary>
	public object? GroupValue { get; }

	public string GroupValueText => GroupValue?.ToString() ?? string.Empty;

	/// <summary>Groups have negative handles in display order: -1 for the first, -2 for the next...</summary>
	public int ItemHandle { get; }
}
