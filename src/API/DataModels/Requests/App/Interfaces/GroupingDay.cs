/*
 * Value type that keys grouped request lists by calendar day. Equality, hashing and ordering use
 * only Date.Date, so instances with different DateText, DayType or time of day count as the same
 * group. ToString shows DateText.
 */
using System.Diagnostics.CodeAnalysis;

namespace GarreRex.API.DataModels.Requests.App.Interfaces
{
	public struct GroupingDay : IGroupingDay, IComparable
	{
		public RealDayType DayType { get; set; }
		public string DateText { get; set; }
		public DateTime Date { get; set; }




		#region " Override "
		public override int GetHashCode()
		{
			return this.Date.Date.GetHashCode();
		}

		public override bool Equals([NotNullWhen(true)] object? obj)
		{
			if(obj is GroupingDay == false)
			{
				return false;
			}

			return Date.Date.Equals(((GroupingDay)obj).Date.Date);
		}

		public override string ToString()
		{
			return this.DateText;
		}
		#endregion



		public int CompareTo(object? obj)
		{
			// Any argument that is not a GroupingDay, null included, sorts this instance first.
			if (obj is GroupingDay == false)
			{
				return -1;
			}

			var other = (GroupingDay)obj;
			var otherDate = other.Date.Date;

			if (this.Date.Date < otherDate)
			{
				return -1;
			}
			else if (this.Date.Date == otherDate)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
	}
}
