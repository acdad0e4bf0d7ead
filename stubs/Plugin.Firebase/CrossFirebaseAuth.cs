// Stand-in for Plugin.Firebase (not served here): the app's entry to Firebase Auth.
namespace Plugin.Firebase.Auth;

public static class CrossFirebaseAuth
{
	public static IFirebaseAuth Current { get; } = new FirebaseAuthImplementation();

	sealed class FirebaseAuthImplementation : IFirebaseAuth
	{
	}
}
