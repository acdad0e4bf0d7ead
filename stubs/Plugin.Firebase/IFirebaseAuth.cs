// Stand-in for Plugin.Firebase (not served here): the Firebase Auth service type. The app registers
// it as a service and never calls it.
namespace Plugin.Firebase.Auth;

public interface IFirebaseAuth
{
}
