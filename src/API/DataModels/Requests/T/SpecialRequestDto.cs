/*
 * Groups moves under one day type. Each move pairs a FromBooking value with a ToTempBooking value,
 * and all of them default to empty.
 */
namespace GarreRex.API.DataModels.Requests.T
{
	public class SpecialRequestDto
	{
		public DayType DayType { get; set; }
		public SimpleSpecialRequestDto[] Moves { get; set; } = new SimpleSpecialRequestDto[0];
	}


	public class SimpleSpecialRequestDto
	{
		public string FromBooking { get; set; } = string.Empty;
		public string ToTempBooking { get; set; } = string.Empty;
	}
}
