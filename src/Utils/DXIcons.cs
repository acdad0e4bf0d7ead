/*
 * Exposes named icon glyphs as single characters from the Unicode Private Use Area, so how each
 * one looks depends entirely on the icon font the text is drawn in. UTF8Icons, for example, wraps
 * LeftArrow in a FontImageSource with the dxIconsMaterial font. Every getter returns a fixed
 * literal, and no two properties share a code point.
 */
using Microsoft.Maui.Controls.Xaml;

namespace GarreRex.Utils;


/// <summary>
/// Ikony DevExpress - unikátní pasáže
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public static class DXIcons {
	public static char Plane {
		get {
			return '\uF000';
		}
	}
	public static char Car {
		get {
			return '\uF01B';
		}
	}
	public static char Clock {
		get {
			return '\uF01D';
		}
	}
	public static char Cal {
		get {
			return '\uF026';
		}
	}
	public static char Search {
		get {
			return '\uF027';
		}
	}
	public static char Eat
	{
		get
		{
			return '\uF029';
		}
	}
	public static char Coffe
	{
		get
		{
			return '\uF02A';
		}
	}
	public static char Globe {
		get {
			return '\uF02C';
		}
	}
	public static char User {
		get {
			return '\uF02D' ;
		}
	}
	public static char Team {
		get {
			return '\uF02E';
		}
	}
	/// <summary>
	/// Code points are not in property order: Tips sits between Team and Hint at a much lower
	/// value. Scan the whole class for clashes before adding a property.
	/// </summary>
	public static char Tips
	{
		get
		{
			return '\uF004';
		}
	}
	public static char Hint {
		get {
			return '\uF02F';
		}
	}
	public static char Home {
		get {
			return '\uF030';
		}
	}
	public static char Heart {
		get {
			return '\uF034';
		}
	}
	public static char Map {
		get {
			return '\uF035';
		}
	}
	public static char Foto {
		get {
			return '\uF03A';
		}
	}
	public static char Set {
		get {
			return '\uF03B';
		}
	}
	public static char Box
	{
		get
		{
			return '\uF03C';
		}
	}
	public static char Refresh
	{
		get
		{
			return '\uF03D';
		}
	}
	public static char Bin
	{
		get
		{
			return '\uF03E';
		}
	}
	public static char Run
	{
		get
		{
			return '\uF040';
		}
	}
	public static char Save
	{
		get
		{
			return '\uF041';
		}
	}
	public static char Warn
	{
		get
		{
			return '\uF06B';
		}
	}
	public static char Font {
		get {
			return '\uF11B' ;
		}
	}
	
	public static char Select {
		get {
			return '\uF059' ;
		}
	}
	public static char LeftArrow {
		get {
			return '\uF011' ;
		}
	}
	
}
