/*
 * Helpers for lists: null-or-empty checks, an upsert by Id that keeps request items sorted by
 * start date, and a check for requests that overlap in time.
 */
using GarreRex.API.DataModels.Requests.App.Interfaces;

namespace GarreRex.Extentions;

public static class ListExtentions
{
	public static bool NullOrEmpty(this List<object> list)
	{
		if (list == null) return true;
		if (list.Count ==0) return true;
		return false;
	}

	public static bool NullOrEmpty(this List<string> list)
	{
		if(list==null) return true;
		if (list.Count == 0) return true;
		return false;
	}

	public static void UpdateElemet(this List<IRequestItem> list, IRequestItem newItem)
	{
		int index = list.FindIndex(x => x.Id == newItem.Id);

		if (index != -1)
		{
			list[index] = newItem;
		}
		else list.Add(newItem);

		// The sorted copy is written back into the same list instance, so callers holding that
		// reference see the new order.
		var sorted = list.OrderBy(r => r.DateFrom).ToList();
		list.Clear();
		list.AddRange(sorted);
	}

	public static Boolean AreAtSameTime(this IEnumerable<IRequestItem> orig, IRequestItem newItem)
	{
        // Visitor parking never conflicts. Parking is checked only against other parking, and
        // every other type only against non-parking, non-None requests.
        if (newItem.RequestType == API.DataModels.Requests.Enums.RequestType.ParkingVisitor) return false;

		List<IRequestItem> list = new();
        if (newItem.RequestType == API.DataModels.Requests.Enums.RequestType.Parking)
		{
			list = orig.Where(x => (x.RequestType == newItem.RequestType) && (x != newItem)).ToList();
		}
		else
		{
			list = orig.Where(x => (x.RequestType != API.DataModels.Requests.Enums.RequestType.None) && (x.RequestType != API.DataModels.Requests.Enums.RequestType.Parking) && (x.RequestType != API.DataModels.Requests.Enums.RequestType.ParkingVisitor) && (x != newItem)).ToList();
		}
		// Intervals are half-open: a request ending at 10:00 does not overlap one starting at
		// 10:00. The != above compares references, so another item with the same Id is still
		// checked.
		return list.Any(a => a.DateFrom < newItem.DateTo && a.DateTo > newItem.DateFrom);
	}
}
