/*
 * Maps each request type to its day-type code. None and any value outside the listed cases both
 * give DayType.EMPTY.
 */
namespace GarreRex.API.DataModels.Requests.Enums
{
	public static class RequestTypeExt
	{
		public static DayType ToRequestTypeCode(this RequestType me)
		{
			switch (me)
			{
				case RequestType.None:
					return DayType.EMPTY;
				case RequestType.Office:
					return DayType.OP;
				case RequestType.Remote:
					return DayType.RW;
				case RequestType.Parking:
					return DayType.EP;
				case RequestType.ParkingVisitor:
					return DayType.VP;
				default:
					return DayType.EMPTY;
			}
		}
	}
}
