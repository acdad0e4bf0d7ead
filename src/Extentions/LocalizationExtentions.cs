/*
 * Maps each DayType to its localized label. RW uses the dayType_HO resource, and any unlisted
 * value returns the literal "error".
 */
using GarreRex.API.DataModels.Requests;

namespace GarreRex.Extentions;

public static class LocalizationExtentions
{
	public static string DayTypeLocalization(this DayType dayType)
	{
		switch (dayType)
		{
			case DayType.RW: return Resources.localization.dayType_HO;
			case DayType.OP: return Resources.localization.dayType_OP;
			case DayType.HOL: return  Resources.localization.dayType_HOL;
			case DayType.VA: return Resources.localization.dayType_VA;
			case DayType.EMPTY: return Resources.localization.dayType_empty;
		default: return "error";
		}
	}
}
