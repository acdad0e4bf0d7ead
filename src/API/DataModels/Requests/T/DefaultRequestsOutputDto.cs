namespace GarreRex.API.DataModels.Requests.T
{
	/// <summary>
	/// The user's most recent office planning, remote work and employee parking, used as defaults.
	/// </summary>
	public class DefaultRequestsOutputDto
	{
		public PlaceAddressDto OfficePlanning { get; set; }
		public RemoteWorkDto RemoteWork { get; set; }
		public ParkingPlaceAddressDto EmployeeParking { get; set; }
	}
}
