/*
 * A class with no members, like VacationTDto; it carries no data.
 */
namespace GarreRex.API.DataModels.Requests.vacations
{
	public class VacationLoadDto
	{
	}
}
