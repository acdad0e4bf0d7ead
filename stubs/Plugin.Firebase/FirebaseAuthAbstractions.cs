// Stand-in for Plugin.Firebase (not served here). The app imports Plugin.Firebase.Auth.Abstractions
// but uses nothing from it; a using directive needs the namespace to hold a type.
namespace Plugin.Firebase.Auth.Abstractions;

public static class FirebaseAuthAbstractions
{
}
