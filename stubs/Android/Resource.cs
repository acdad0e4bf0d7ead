// Stand-in for the Resource ids the Android build generates for the app (Resource.designer.cs).
namespace GarreRex;

public static class Resource
{
	public static class Mipmap
	{
		public const int appicon = 0x7f0d0000;
	}
}
