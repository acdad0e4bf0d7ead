/*
 * A class with no members; instances carry no data.
 */
namespace GarreRex.API.DataModels.Requests.StandByWork
{
	public class RealWorksDto
	{
	}
}
