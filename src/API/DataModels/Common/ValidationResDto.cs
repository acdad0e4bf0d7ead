/*
 * Carries a validity flag and messages; Messages starts as an empty list, so callers can append
 * without null checks.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Common;

public class ValidationResDto
{
    [JsonPropertyName("isValid")]
    public bool IsValid { get; set; }

    [JsonPropertyName("messages")]
    public List<string> Messages { get; set; } = new List<string>();
}
