// Stand-in for Android.Net.Uri (Mono.Android): an URI as the OS hands it to an activity.
namespace Android.Net;

public sealed class Uri
{
	readonly string text;

	Uri(string text) => this.text = text;

	public static Uri Parse(string uriString) => new(uriString ?? throw new ArgumentNullException(nameof(uriString)));

	public override string ToString() => text;
}
