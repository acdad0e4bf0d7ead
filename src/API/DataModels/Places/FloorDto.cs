using System.Text.Json.Serialization;
using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Places
{
    /// <summary>
    /// A floor of a location; Order sorts the floors, FloorTypeId is sent as its name.
    /// </summary>
    public class FloorDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }

        [JsonConverter(typeof(JsonStringEnumConverter<FloorTypesEnum>))]
        public FloorTypesEnum FloorTypeId { get; set; }
    }
}
