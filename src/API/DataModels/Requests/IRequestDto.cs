/*
 * Request contract with an id and an optional date range.
 */
namespace GarreRex.API.DataModels.Requests;

public interface IRequestDto
{
    string Id { get; set; }
    DateTime? DateFrom { get; set; }
    DateTime? DateTo { get; set; }
}
