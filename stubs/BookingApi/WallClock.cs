// Part of the replacement server for the app's booking API: the app's dates are wall-clock values, so a "Z" or an
// offset is dropped on reading (never converted), fractions of a second are cut, and dates go out with "Z".
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BookingApi;

public class WallClock : JsonConverter<DateTime>
{
	public const string Format = "yyyy-MM-dd'T'HH:mm:ss'Z'";

	public static DateTime? TryParse(string? s)
	{
		if (!DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var o)) return null;
		var d = o.DateTime;
		return d.AddTicks(-(d.Ticks % TimeSpan.TicksPerSecond));
	}

	public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
		TryParse(reader.GetString()) ?? throw new JsonException("Not a date: " + reader.GetString());

	public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
		writer.WriteStringValue(value.ToString(Format, CultureInfo.InvariantCulture));
}
