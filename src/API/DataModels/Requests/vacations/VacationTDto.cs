namespace GarreRex.API.DataModels.Requests.vacations
{
	/// <summary>
	/// A loaded vacation; only its presence is read.
	/// </summary>
	public class VacationTDto
	{
	}
}
