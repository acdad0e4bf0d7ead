namespace GarreRex.API.DataModels.Places
{
    /// <summary>
    /// One floor of a location as a flat list entry; Id is the floor id.
    /// </summary>
    public class StraitLocation
    {
        public string Id { get; set; }
        public string LocationId { get; set; }
        public string CountryId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public int Floor { get; set; }
    }
}
