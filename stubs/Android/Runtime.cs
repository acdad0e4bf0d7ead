// Stand-in for Android.Runtime (Mono.Android): JNI handle ownership and the generated-enum marker.
namespace Android.Runtime;

public enum JniHandleOwnership
{
	DoNotTransfer = 0,
	TransferLocalRef = 1,
	TransferGlobalRef = 2,
}

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
public sealed class GeneratedEnumAttribute : Attribute
{
}
