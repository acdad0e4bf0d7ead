// Stand-in for the data of the booking API, notification API and Graph servers the app calls (part of the
// replacement server): the stored entities and the request bodies the app sends (bound case-insensitively).
using System.Text.Json.Nodes;

namespace BookingApi;

public class User
{
	public string Id = "", Mail = "", DisplayName = "", GivenName = "", Surname = "", JobTitle = "", Department = "", OfficeLocation = "";
	public string? ManagerId;
	public string[] Roles = [];
	/// <summary>Colour of the generated 48x48 photo ("#RRGGBB"); null: the user has no photo.</summary>
	public string? Photo;
}

public class Country { public string Id = "", Name = ""; public int? AllowedHourSplit; }
public class Location { public string Id = "", CountryId = "", Name = "", Address = ""; }
public class Floor { public string Id = "", LocationId = "", Name = "", FloorTypeId = ""; public int Order; }

public class Zone
{
	public string Id = "", FloorId = "", Name = "", ZoneTypeId = "";
	/// <summary>Seed only: the range of place names, e.g. "D001-D010".</summary>
	public string? Places;
}

public class Place { public string Id = "", ZoneId = "", Name = "", StatusTypeId = Store.Usable; }
public class RemoteLocation { public string ValueExpr = "", DisplayExpr = ""; }

/// <summary>Holiday on a fixed date ("MM-dd"), on a day relative to Easter Sunday, or on a day relative to the seed day.</summary>
public class Holiday { public string Name = ""; public string? Date; public int? Easter, Day; }

/// <summary>Office ("OP") or employee parking ("EP") booking.</summary>
public class Booking
{
	public string Id = "", UserId = "", Type = "OP", PlaceId = "";
	public DateTime From, To;
	public bool BusinessTrip;
	public string? LicensePlate;
	public DateTime? CheckInDate;
	public Booking Copy() => (Booking)MemberwiseClone();
}

public class Remote
{
	public string Id = "", UserId = "", Status = Store.Waiting, Location = "", Description = "", Comment = "";
	public DateTime From, To, RequestDate;
	public bool BusinessTrip;
	public string[] InformUsers = [];
	public DateTime? ProcessedDate;
	public string? ProcessedBy;
	public Remote Copy() => (Remote)MemberwiseClone();
}

/// <summary>Temporary hold on a place; LinkedId is the booking whose proposed new slot it holds.</summary>
public class Hold { public string Id = "", UserId = "", Type = "", PlaceId = ""; public string? LinkedId; public DateTime From, To, Expires; }
public class Vacation { public string Id = "", UserId = "", Duration = "FULL"; public DateTime Date; }
public class Device { public string UserId = "", DeviceToken = "", AppType = ""; public DateTime Saved; }

/// <summary>A user's last used places; floors, location and country follow from the places.</summary>
public record Defaults { public string? PlaceId, ParkingPlaceId, LicensePlate, RemoteLocation, RemoteDescription; }

/// <summary>Bookings, remote works and vacations of the seed, "Day" days after the seed day; no times: the whole day.</summary>
public class SeedItem
{
	public string User = "";
	public int Day;
	public string? Type, Place, From, To, Plate, Status, Location, Description, Comment, Duration;
	public bool BusinessTrip, CheckedIn;
}

public class Seed
{
	public JsonObject Settings = new();
	public List<Country> Countries = [];
	public List<Location> Locations = [];
	public List<Floor> Floors = [];
	public List<Zone> Zones = [];
	public string[] UnusablePlaces = [];
	public List<User> Users = [];
	public List<RemoteLocation> RemoteLocations = [];
	public List<Holiday> Holidays = [];
	public List<SeedItem> Bookings = [], Remotes = [], Vacations = [];
	public Dictionary<string, Defaults> Defaults = [];
}

public class PeriodIn { public DateTime DateFrom, DateTo; }
public class ColleagueIn { public DateTime Date; public string? UserId; }
public class FloorPeriodIn { public string? FloorId; public DateTime DateFrom, DateTo; public string[]? ZoneTypeIds; }
/// <summary>Temp booking and check-in body.</summary>
public class TempIn { public string? Id, TempTypeId, PlaceId; public DateTime DateFrom, DateTo; }
public class SaveItem
{
	public string? Id, PlaceId, LicensePlate, Location, Description;
	public DateTime DateFrom, DateTo;
	public bool BusinessTrip;
	public string[]? InformUsers;
}
public class RecordIn { public string? Id, Type, Comment; }
public class SaveIn { public List<SaveItem>? RemotesWorks, OfficePlannings, EmployeeParkings; public List<RecordIn>? RecordsToDelete; }
public class ResolveIn { public string? ApprovalStatusId, ApprovalCategoryId; public List<RecordIn>? Data; }
public class DeviceIn { public string? DeviceToken, AppType; }
