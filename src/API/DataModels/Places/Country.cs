/*
 * Country id and name; CountryLocations.ToString prefers the name over the id.
 */
namespace GarreRex.API.DataModels.Places
{
    public class Country
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
