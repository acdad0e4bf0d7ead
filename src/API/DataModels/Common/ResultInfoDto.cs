using System.Text.Json.Serialization;
using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Common;

/// <summary>  
/// Represents the result information for an operation, including the result status and messages.  
/// </summary>  
public class ResultInfoDto
{
    /// <summary>  
    /// Gets or sets the result status of the operation.  
    /// </summary>  
    [JsonPropertyName("result")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public ResultInfoEnum Result { get; set; }

    /// <summary>  
    /// Gets or sets the list of messages associated with the operation.  
    /// </summary>  
    [JsonPropertyName("messages")]
    public List<string> Messages { get; set; }

}
