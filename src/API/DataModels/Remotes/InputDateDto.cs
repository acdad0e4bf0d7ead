/*
 * Carries one optional date, read from or written to the JSON key "date".
 */
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Remotes
{
    public class InputDateDto
    {
        [JsonPropertyName("date")]
        public DateTime? Date { get; set; }
    }
}
