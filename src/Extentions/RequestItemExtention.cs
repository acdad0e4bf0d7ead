/*
 * Turns request, place and remote-work data into display text. It gives a day classification for a
 * loaded request, two text rows describing a place, and labels for remote-work locations, found by
 * matching a code against ValueExpr in a list of options.
 */
using GarreRex.API.DataModels.Places.App.Interfaces;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.Resources;

namespace GarreRex.Extentions;

public static class RequestItemExtention
{
	public static RealDayType ToRealDayType(this RequestLoadPropertiesDto request)
	{
		RealDayType returnItem = RealDayType.None;
		// Precedence is holiday, then vacation, then weekend, so a holiday on a Saturday reports
		// StateHolidays. A weekday with neither holiday nor vacation yields None.
		if (request.Holiday != null)
		{
			returnItem = RealDayType.StateHolidays;
		}
		else if (request.Vacation != null)
		{
			returnItem = RealDayType.Vacation;
		}
		else if (request.Date.DayOfWeek == DayOfWeek.Saturday || request.Date.DayOfWeek == DayOfWeek.Sunday)
		{
			returnItem = RealDayType.Weekend;
		}
		return returnItem;
	}
	/// <summary>
	/// Joins place, zone and floor with ", ", adding the localized floor word before the floor
	/// name. For place "A1", no zone and floor "2" it gives "A1, &lt;floor&gt; 2". If all three are
	/// empty it returns "N/A".
	/// </summary>
	public static String ToInfoRow1(this IPlace place)
	{
		string returnItem = string.Empty;
		if (!string.IsNullOrEmpty(place.PlaceName))
		{
			returnItem = place.PlaceName;
		}
		if (!string.IsNullOrEmpty(place.ZoneName))
		{
			if (returnItem.Length > 0)
			{
				returnItem = returnItem + ", " + place.ZoneName;
			}
			else
			{
				returnItem =  place.ZoneName;
			}
		}
		if (!string.IsNullOrEmpty(place.FloorName))
		{
			if (returnItem.Length > 0)
			{
				returnItem = $"{returnItem}, {localization.floor} {place.FloorName}";
			}
			else
			{
				returnItem = localization.floor + " " + place.FloorName;
			}
		}
		if (string.IsNullOrEmpty(returnItem))
		{
			returnItem = "N/A";
		}
		return returnItem;
	}

	/// <summary>
	/// Location comes before country. The result is empty, not "N/A", when both are missing.
	/// </summary>
	public static String ToInfoRow2(this IPlace place)
	{
		string returnItem = string.Empty;
		var countryEmpty = String.IsNullOrEmpty(place.CountryName);
		var locationEmpty = String.IsNullOrEmpty(place.LocationName);
		if(!countryEmpty && !locationEmpty)
		{
			returnItem = place.LocationName + ", " + place.CountryName;
		}
		else if (!countryEmpty && locationEmpty)
		{
			returnItem = place.CountryName;
		}
		else if (countryEmpty && !locationEmpty)
		{
			returnItem = place.LocationName;
		}
		else
		{
			returnItem = string.Empty;
		}
		return returnItem;
	}

	/// <summary>
	/// Returns "N/A" when the location is empty, the options are null, or no option has a matching
	/// ValueExpr. Otherwise it prefers DisplayExpr and falls back to the code.
	/// </summary>
	public static String ToRemoteRow1(this RemotesDto remote, RemoteTypeCollectionDto RemoteLocations)
	{
		if (String.IsNullOrEmpty(remote?.Location))
		{
			return "N/A";
		}
		var activeRemoteLocation = RemoteLocations?.Result?.Find(x => x.ValueExpr == remote.Location);
		if (activeRemoteLocation == null)
		{
			return "N/A";
		}
		else
		{
			if (String.IsNullOrEmpty(activeRemoteLocation.DisplayExpr))
			{
				return activeRemoteLocation.ValueExpr;
			}
			else
			{
				return activeRemoteLocation.DisplayExpr;
			}
		}
	}

	/// <summary>
	/// Unlike ToRemoteRow1, this falls back to the raw location code when the list is empty or has
	/// no match, using lowercase "n/a" only when the code itself is empty.
	/// </summary>
	public static String ToRemoteRow1_normal(this RemotesDto remote, List<RemoteTypeDto> remoteLocations)
	{
		if (String.IsNullOrEmpty(remote?.Location))
		{
			return "n/a";
		}
		if (remoteLocations == null || remoteLocations.Count == 0)
		{
			return !String.IsNullOrEmpty(remote?.Location) ? remote.Location : "n/a";
		}
		var activeRemoteLocation = remoteLocations.FirstOrDefault(x => x.ValueExpr == remote.Location);

		return !String.IsNullOrEmpty(activeRemoteLocation?.DisplayExpr)
			? activeRemoteLocation.DisplayExpr
			: remote.Location;
	}

	/// <summary>
	/// Same lookup as ToRemoteRow1_normal, but for a bare code rather than a RemotesDto.
	/// </summary>
	public static String ToRemotePlaceText(this string remoteCode, List<RemoteTypeDto> remoteLocations)
	{
		if (String.IsNullOrEmpty(remoteCode))
		{
			return "n/a";
		}
		if (remoteLocations == null || remoteLocations.Count == 0)
		{
			return !String.IsNullOrEmpty(remoteCode) ? remoteCode : "n/a";
		}
		var activeRemoteLocation = remoteLocations.FirstOrDefault(x => x.ValueExpr == remoteCode);
		return !String.IsNullOrEmpty(activeRemoteLocation?.DisplayExpr)
	? activeRemoteLocation.DisplayExpr: remoteCode;
	}

	/// <summary>
	/// Returns the description, or an empty string when the remote is null or has no description.
	/// </summary>
	public static String ToRemoteRow2(this RemotesDto remote)
	{
		if (!string.IsNullOrEmpty(remote?.Description))
		{
			return remote?.Description;
		}
		return string.Empty;
	}
}
