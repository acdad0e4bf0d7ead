/*
 * Builds up to two initials from a display name. Bracketed text is removed, the rest is split on
 * spaces, commas and dots, and the first letters of the first and last parts are joined.
 */
using System.Text.RegularExpressions;

namespace GarreRex.Extentions;

public static class InitialsExtention
{
	public static String GetInitials(this string displayName) 
	{
		if (string.IsNullOrEmpty(displayName)) return String.Empty;
		// Remove characters inside parentheses (e.g., "(C)")

		Regex rx = new Regex("\\(.*\\)");
		displayName = rx.Replace(displayName, "");

		// Split the string by comma, space, or dot
		var names = displayName.Split(new[] { " ", ",", "." }, StringSplitOptions.RemoveEmptyEntries)
								   .Where(r => !string.IsNullOrEmpty(r))
								   .Select(r => r.Trim())
								   .ToList();

		string firstName = string.Empty;
		string lastName = string.Empty;

		if (names.Any())
		{
			firstName = names.FirstOrDefault();
			if (names.Count > 1)
			{
				lastName = names.LastOrDefault();
			}
		}

		// "Smith, John" gives "SJ"; a name with a single part gives one letter.
		return $"{(string.IsNullOrEmpty(firstName) ? "" : firstName[0])}{(string.IsNullOrEmpty(lastName) ? "" : lastName[0])}";
	}
}
