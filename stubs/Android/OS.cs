// Stand-in for Android.OS (Mono.Android): the key/value bundle of an intent and the build version.
namespace Android.OS;

public sealed class Bundle
{
	readonly Dictionary<string, string?> values = new();

	public void PutString(string key, string? value) => values[key] = value;

	public string? GetString(string key) => values.GetValueOrDefault(key);

	public bool ContainsKey(string key) => values.ContainsKey(key);

	public ICollection<string> KeySet() => values.Keys;
}

public enum BuildVersionCodes
{
	Tiramisu = 33,
	UpsideDownCake = 34,
}

public static class Build
{
	public static class VERSION
	{
		public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
	}
}
