using GarreRex.API.DataModels.Places;

namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// A desk with its zone, floor, location and country, as the check-in page shows it; the same
/// fields as a place's address.
/// </summary>
public class OfficeLocation : PlaceAddressView
{
}
