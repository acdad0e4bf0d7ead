/*
 * Adds an errors dictionary, serialized as "errors", to the shared result-and-messages response
 * shape.
 */
using System.Text.Json.Serialization;
using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Common;

public class ResultInfoDoWithErrorsDto : ResultInfoDto
{    
    [JsonPropertyName("errors")]
    public Dictionary<string,string> Errors { get; set; }

}
