namespace GarreRex.API.DataModels.Places
{
    /// <summary>
    /// A location (building) of a country with its office and parking floors.
    /// </summary>
    public class LocationFloorsDto
    {
        public string Id { get; set; }
        public string Address { get; set; }
        public List<FloorDto> Floors { get; set; }
    }
}
