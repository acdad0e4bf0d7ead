/*
 * Pairs a value with display text, keyed valueExpr and displayExpr in JSON.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Remotes
{
    public class RemoteTypeDto
    {
        [JsonPropertyName("valueExpr")]
        public string ValueExpr { get; set; }

        [JsonPropertyName("displayExpr")]
        public string DisplayExpr { get; set; }

        public override string ToString()
        {
            // Falls back to the value when no display text is set.
            return DisplayExpr ?? ValueExpr;
        }
    }
}
