using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Places.App
{
    /// <summary>
    /// A country with the floors of its locations, split into office and parking floors.
    /// </summary>
    public class CountryLocations
    {
        public Country Country { get; set; }
        public List<StraitLocation> StraitOffices { get; set; }
        public List<StraitLocation> StraitParkings { get; set; }

        public static explicit operator CountryLocations(CountryLocationsDto dto)
        {
            // One entry per floor; the location's address groups the floors in the list.
            var floors = dto.Locations
                .SelectMany(l => l.Floors.Select(f => (Type: f.FloorTypeId, Item: new StraitLocation
                {
                    Id = f.Id,
                    LocationId = l.Id,
                    CountryId = dto.Country?.Id,
                    Name = f.Name,
                    Address = l.Address,
                    Floor = f.Order
                }))).ToList();

            return new CountryLocations
            {
                Country = dto.Country,
                StraitOffices = floors.Where(f => f.Type == FloorTypesEnum.FLOOR_TYPE_OFFICE).Select(f => f.Item).ToList(),
                StraitParkings = floors.Where(f => f.Type == FloorTypesEnum.FLOOR_TYPE_PARKING).Select(f => f.Item).ToList()
            };
        }

        public override string ToString()
        {
            return Country?.Name ?? Country?.Id;
        }
    }
}
