// Stand-in for the booking API, notification API and Graph servers the app calls (part of the replacement server):
// the in-memory store, seeded from seed.json with dates relative to the seed day, and the rules of every endpoint.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace BookingApi;

/// <summary>A business error: answered 400 {"message": ...}.</summary>
public class ApiError(string message) : Exception(message);

public class Store
{
	public const string Waiting = "APPROVAL_STATUS_TYPE_WAITING", Approved = "APPROVAL_STATUS_TYPE_APPROVED",
		Rejected = "APPROVAL_STATUS_TYPE_REJECTED", Usable = "PLACE_STATUS_TYPE_USEABLE", ParkingRole = "T_APPROVED_PARKING";
	static readonly string[] ApproverRoles = ["G_MANAGER", "S_MANAGER", "P_PARKING_MANAGER", "P_PARKING_APPROVAL"];
	static readonly StringComparison Ci = StringComparison.OrdinalIgnoreCase;

	/// <summary>One request at a time works on the store.</summary>
	public readonly SemaphoreSlim Gate = new(1, 1);
	/// <summary>The day the seed's relative days count from.</summary>
	public readonly DateTime SeedDay = DateTime.Today;
	public JsonObject Settings = new();
	public List<Country> Countries = [];
	public List<Location> Locations = [];
	public List<Floor> Floors = [];
	public List<Zone> Zones = [];
	public List<Place> Places = [];
	public List<User> Users = [];
	public List<RemoteLocation> RemoteLocations = [];
	public List<Holiday> Holidays = [];
	public List<Vacation> Vacations = [];
	public List<Booking> Bookings = [];
	public List<Remote> Remotes = [];
	public List<Hold> Holds = [];
	public List<Device> Devices = [];
	/// <summary>Last used places by user id.</summary>
	public Dictionary<string, Defaults> Defaults = [];
	int lastId;

	public static DateTime Now { get { var n = DateTime.Now; return n.AddTicks(-(n.Ticks % TimeSpan.TicksPerSecond)); } }

	public string NewId(string prefix) => $"{prefix}-{++lastId}";

	public static Store Load(string path)
	{
		var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
		var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), options)!;
		var s = new Store
		{
			Settings = seed.Settings, Countries = seed.Countries, Locations = seed.Locations, Floors = seed.Floors, Zones = seed.Zones,
			Users = seed.Users, RemoteLocations = seed.RemoteLocations, Holidays = seed.Holidays
		};
		foreach (var z in s.Zones)
		{
			var m = Regex.Match(z.Places ?? "", @"^(\D*)(\d+)-\D*(\d+)$");
			if (!m.Success) continue;
			for (int i = int.Parse(m.Groups[2].Value); i <= int.Parse(m.Groups[3].Value); i++)
			{
				var name = m.Groups[1].Value + i.ToString().PadLeft(m.Groups[2].Length, '0');
				s.Places.Add(new Place { Id = $"{z.FloorId}-{name}", ZoneId = z.Id, Name = name });
			}
		}
		foreach (var id in seed.UnusablePlaces) s.Places.First(p => p.Id == id).StatusTypeId = "PLACE_STATUS_TYPE_UNUSEABLE";
		string U(string key) => s.Users.First(u => u.Mail.StartsWith(key + "@", Ci)).Id;
		DateTime At(SeedItem i, string? time, string whole) => s.SeedDay.AddDays(i.Day) + TimeSpan.Parse(time ?? whole);
		foreach (var i in seed.Bookings)
			s.Bookings.Add(new Booking
			{
				Id = s.NewId("bk"), UserId = U(i.User), Type = i.Type ?? "OP", PlaceId = i.Place!, From = At(i, i.From, "00:00:01"),
				To = At(i, i.To, "23:59:59"), BusinessTrip = i.BusinessTrip, LicensePlate = i.Plate,
				CheckInDate = i.CheckedIn ? At(i, i.From, "00:00:01") : null
			});
		foreach (var i in seed.Remotes)
		{
			var user = s.Users.First(u => u.Id == U(i.User));
			var status = "APPROVAL_STATUS_TYPE_" + (i.Status ?? "WAITING");
			s.Remotes.Add(new Remote
			{
				Id = s.NewId("rw"), UserId = user.Id, Status = status, Location = i.Location ?? "",
				Description = i.Description ?? "", Comment = i.Comment ?? "", From = At(i, i.From, "00:00:01"), To = At(i, i.To, "23:59:59"),
				RequestDate = s.SeedDay.AddDays(Math.Min(i.Day, 0) - 2).AddHours(9), BusinessTrip = i.BusinessTrip,
				ProcessedDate = status == Waiting ? null : s.SeedDay.AddDays(Math.Min(i.Day, 0) - 1).AddHours(10),
				ProcessedBy = status == Waiting ? null : user.ManagerId
			});
		}
		foreach (var i in seed.Vacations)
			s.Vacations.Add(new Vacation { Id = s.NewId("vc"), UserId = U(i.User), Date = s.SeedDay.AddDays(i.Day), Duration = i.Duration ?? "FULL" });
		foreach (var (key, d) in seed.Defaults) s.Defaults[U(key)] = d;
		return s;
	}

	// ---- identity ----

	/// <summary>The user named by the bearer token's preferred_username (or upn, or oid); the token is not checked.</summary>
	public User? Caller(string? authorization)
	{
		if (authorization is null || !authorization.StartsWith("Bearer ", Ci)) return null;
		var parts = authorization[7..].Trim().Split('.');
		if (parts.Length < 2) return null;
		try
		{
			// The token's exp claim is never read here, so an expired token still names its user,
			// whereas Microsoft Graph answers 401 for an expired token.
			var p = parts[1].Replace('-', '+').Replace('_', '/');
			var claims = JsonNode.Parse(Convert.FromBase64String(p.PadRight(p.Length + (4 - p.Length % 4) % 4, '=')))!;
			var name = claims["preferred_username"]?.GetValue<string>() ?? claims["upn"]?.GetValue<string>();
			var oid = claims["oid"]?.GetValue<string>();
			return Users.FirstOrDefault(u => u.Mail.Equals(name, Ci)) ?? Users.FirstOrDefault(u => u.Id == oid);
		}
		catch (Exception) { return null; }
	}

	public User? FindUser(string? idOrMail) => Users.FirstOrDefault(u => u.Id.Equals(idOrMail, Ci) || u.Mail.Equals(idOrMail, Ci));

	/// <summary>Whose remote work the user approves: direct reports; for G_MANAGER everyone below.</summary>
	public List<User> Subordinates(User u)
	{
		if (!u.Roles.Intersect(ApproverRoles).Any()) return [];
		var list = Users.Where(x => x.ManagerId == u.Id).ToList();
		if (u.Roles.Contains("G_MANAGER"))
			for (int i = 0; i < list.Count; i++) list.AddRange(Users.Where(x => x.ManagerId == list[i].Id && !list.Contains(x)));
		return list;
	}

	/// <summary>Manager, reports and peers.</summary>
	public IEnumerable<User> People(User u) =>
		Users.Where(x => x != u && (x.Id == u.ManagerId || x.ManagerId == u.Id || (u.ManagerId != null && x.ManagerId == u.ManagerId)));

	// ---- places ----

	public Place? FindPlace(string? id) => Places.FirstOrDefault(p => p.Id.Equals(id, Ci));
	Zone ZoneOf(Place p) => Zones.First(z => z.Id == p.ZoneId);
	Floor FloorOf(Place p) => Floors.First(f => f.Id == ZoneOf(p).FloorId);
	Location LocationOf(Floor f) => Locations.First(l => l.Id == f.LocationId);
	bool IsParking(Place p) => ZoneOf(p).ZoneTypeId.EndsWith("_PARKING");

	public object View(Place p)
	{
		var z = ZoneOf(p);
		var f = FloorOf(p);
		var l = LocationOf(f);
		var c = Countries.First(x => x.Id == l.CountryId);
		return new
		{
			placeId = p.Id, placeName = p.Name, placeStatusTypeId = p.StatusTypeId, zoneId = z.Id, zoneName = z.Name, zoneTypeId = z.ZoneTypeId,
			floorId = f.Id, floorName = f.Name, locationId = l.Id, locationName = l.Name, locationAddress = l.Address, countryId = c.Id, countryName = c.Name
		};
	}

	/// <summary>What the map page shows: the place's name, floor and address, the day and the colleague who sits there.</summary>
	public string MapTitle(Place p, DateTime? day, User? colleague)
	{
		var f = FloorOf(p);
		var l = LocationOf(f);
		return $"Map of {p.Name}, floor {f.Name}, {l.Name}, {l.Address}" + (day is DateTime d ? $" on {d:yyyy-MM-dd}" : "")
			+ (colleague != null ? $", colleague {colleague.DisplayName}" : "");
	}

	public List<object> PlaceAddresses(string? filter)
	{
		var test = ODataFilter.Parse(filter);
		return Places.Where(p => test(f => f switch
		{
			"placeid" => p.Id, "floorid" => ZoneOf(p).FloorId, "placestatustypeid" => p.StatusTypeId,
			_ => throw new ApiError($"Unknown field '{f}'")
		})).Select(View).ToList();
	}

	public object CountryLocations() => Countries.Select(c => new
	{
		country = new { id = c.Id, name = c.Name },
		locations = Locations.Where(l => l.CountryId == c.Id).Select(l => new
		{
			l.Id, l.Name, l.Address, l.CountryId, floors = Floors.Where(f => f.LocationId == l.Id).OrderBy(f => f.Order).ToList()
		}).ToList()
	}).ToList();

	public Country FindCountry(string? id) => Countries.FirstOrDefault(c => c.Id.Equals(id, Ci)) ?? throw new ApiError($"Country {id} not found");

	static bool Overlap(DateTime af, DateTime at, DateTime bf, DateTime bt) => af < bt && at > bf;

	/// <summary>Why the place is not free for the user: another user's booking or hold overlaps; null when free.</summary>
	string? Taken(User u, Place p, DateTime from, DateTime to)
	{
		var b = Bookings.FirstOrDefault(b => b.UserId != u.Id && b.PlaceId == p.Id && Overlap(b.From, b.To, from, to));
		if (b != null) return $"Place {p.Name} is already booked by another user {b.From:HH:mm}-{b.To:HH:mm}";
		var h = Holds.FirstOrDefault(h => h.UserId != u.Id && h.PlaceId == p.Id && Overlap(h.From, h.To, from, to));
		return h is null ? null : $"Place {p.Name} is being booked by another user {h.From:HH:mm}-{h.To:HH:mm}";
	}

	/// <summary>Why the user can't book the place from..to as office (parking false) or parking; null when allowed.</summary>
	string? CantBook(User u, Place? p, string? placeId, bool parking, DateTime from, DateTime to) =>
		p is null ? $"Place {placeId} not found"
		: from >= to ? "The end must be after the start"
		: p.StatusTypeId != Usable ? $"Place {p.Name} can't be booked"
		: IsParking(p) != parking ? $"Place {p.Name} is not {(parking ? "a parking" : "an office")} place"
		: parking && !u.Roles.Contains(ParkingRole) ? "You are not allowed to book parking"
		: Taken(u, p, from, to);

	public List<object> Available(User u, FloorPeriodIn b)
	{
		var floor = Floors.FirstOrDefault(f => f.Id.Equals(b.FloorId, Ci)) ?? throw new ApiError($"Floor {b.FloorId} not found");
		return Places.Select(p => (p, z: ZoneOf(p)))
			.Where(x => x.z.FloorId == floor.Id && x.p.StatusTypeId == Usable && (b.ZoneTypeIds is not { Length: > 0 } || b.ZoneTypeIds.Contains(x.z.ZoneTypeId)))
			.Where(x => Taken(u, x.p, b.DateFrom, b.DateTo) is null)
			.OrderBy(x => x.z.Name).ThenBy(x => x.p.Name).Select(x => View(x.p)).ToList();
	}

	// ---- days ----

	public string? HolidayName(DateTime d)
	{
		int y = d.Year, a = y % 19, b = y / 100, c = y % 100, h = (19 * a + b - b / 4 - (b - (8 * b + 13) / 25) + 15) % 30;
		int l = (32 + 2 * (b % 4) + 2 * (c / 4) - h - c % 4) % 7, m = (a + 11 * h + 22 * l) / 451;
		var easter = new DateTime(y, (h + l - 7 * m + 114) / 31, (h + l - 7 * m + 114) % 31 + 1);
		return Holidays.FirstOrDefault(x => x.Date == d.ToString("MM-dd") || (x.Easter is int e && easter.AddDays(e) == d)
			|| (x.Day is int n && SeedDay.AddDays(n) == d))?.Name;
	}

	public object Day(User u, DateTime d)
	{
		d = d.Date;
		var v = Vacations.FirstOrDefault(v => v.UserId == u.Id && v.Date == d);
		var booked = Bookings.Where(b => b.UserId == u.Id && b.From.Date == d).OrderBy(b => b.From).ToList();
		return new
		{
			date = d,
			holiday = HolidayName(d) is string name ? new { name } : null,
			vacation = v is null ? null : new { id = v.Id, date = v.Date, duration = v.Duration, vacationTypeId = "VACATION_TYPE_VACATION", isImported = false },
			remotesWorks = Remotes.Where(r => r.UserId == u.Id && r.From.Date == d).OrderBy(r => r.From).Select(RemoteOut).ToList(),
			officePlannings = booked.Where(b => b.Type == "OP").Select(b => new { id = b.Id, dateFrom = b.From, dateTo = b.To, placeId = b.PlaceId, businessTrip = b.BusinessTrip, checkInDate = b.CheckInDate }).ToList(),
			employeeParkings = booked.Where(b => b.Type == "EP").Select(b => new { id = b.Id, dateFrom = b.From, dateTo = b.To, placeId = b.PlaceId, licensePlate = b.LicensePlate }).ToList(),
			extraTimes = Array.Empty<object>()
		};
	}

	public List<object> Days(User u, DateTime from, DateTime to)
	{
		if (to < from || (to - from).TotalDays > 366) throw new ApiError("Wrong period");
		var days = new List<object>();
		for (var d = from.Date; d <= to.Date; d = d.AddDays(1)) days.Add(Day(u, d));
		return days;
	}

	object? UserInfo(string? id) => FindUser(id) is User u ? new { userId = u.Id, displayName = u.DisplayName, mail = u.Mail } : null;

	public object RemoteOut(Remote r) => new
	{
		id = r.Id, approvalStatusId = r.Status, approvalStatus = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(r.Status[21..].ToLowerInvariant()),
		comment = r.Comment, businessTrip = r.BusinessTrip, dateFrom = r.From, dateTo = r.To, deleteDate = (string?)null, description = r.Description,
		informUsers = r.InformUsers, informUsersInfo = r.InformUsers.Select(UserInfo).Where(x => x != null).ToList(), location = r.Location,
		remoteLocation = RemoteLocations.FirstOrDefault(l => l.ValueExpr == r.Location), requestDate = r.RequestDate,
		processedDate = r.ProcessedDate?.ToString(WallClock.Format), processedByUserId = r.ProcessedBy, processedByUserInfo = UserInfo(r.ProcessedBy),
		requestedForUserId = r.UserId, requestedForUserInfo = UserInfo(r.UserId)
	};

	public List<object> Colleague(ColleagueIn b) => [Day(FindUser(b.UserId) ?? throw new ApiError("User not found"), b.Date)];

	public object DefaultsOf(User u)
	{
		var d = Defaults.GetValueOrDefault(u.Id) ?? new();
		Place? op = FindPlace(d.PlaceId), ep = FindPlace(d.ParkingPlaceId);
		var of = op is null ? Floors.First(f => f.FloorTypeId == "FLOOR_TYPE_OFFICE") : FloorOf(op);
		var pf = ep is null ? Floors.First(f => f.FloorTypeId == "FLOOR_TYPE_PARKING") : FloorOf(ep);
		var loc = LocationOf(of);
		return new
		{
			officePlanning = new { countryId = loc.CountryId, locationId = loc.Id, floorId = of.Id, placeId = op?.Id },
			remoteWork = new { location = d.RemoteLocation, description = d.RemoteDescription },
			employeeParking = new { floorId = pf.Id, placeId = ep?.Id, licensePlate = d.LicensePlate }
		};
	}

	public object UserInfo(User u)
	{
		object Employee(User x) => new
		{
			userId = x.Id, displayName = x.DisplayName, mail = x.Mail, jobTitle = x.JobTitle, department = x.Department,
			officeLocation = x.OfficeLocation, roles = x.Roles.Select(r => new { roleId = r }).ToList()
		};
		return new { user = Employee(u), manager = FindUser(u.ManagerId) is User m ? Employee(m) : null };
	}

	// ---- changes ----

	public void DropExpiredHolds() => Holds.RemoveAll(h => h.Expires < DateTime.Now);

	public object CheckIn(User u, TempIn b)
	{
		var now = Now;
		var p = FindPlace(b.PlaceId) ?? throw new ApiError("Place not found");
		var today = Bookings.Where(x => x.UserId == u.Id && x.Type == "OP" && x.From.Date == now.Date).ToList();
		if (today.Count == 0) throw new ApiError("You have no office booking today");
		var bk = b.Id != null ? today.FirstOrDefault(x => x.Id == b.Id) : today.FirstOrDefault(x => x.PlaceId == p.Id && x.From == b.DateFrom);
		if (bk is null || bk.PlaceId != p.Id) throw new ApiError("This is not your booked place");
		if (bk.CheckInDate != null) throw new ApiError("Already checked in");
		if (now < bk.From.AddMinutes(-30) || now >= bk.To) throw new ApiError($"Check-in is possible from {bk.From.AddMinutes(-30):HH:mm} to {bk.To:HH:mm}");
		bk.CheckInDate = now;
		return Day(u, bk.From);
	}

	/// <summary>Creates or moves a hold: new (no id), the hold itself (temp id) or the proposed slot of a booking (its id).</summary>
	public object TempBooking(User u, TempIn b)
	{
		var p = FindPlace(b.PlaceId);
		var error = CantBook(u, p, b.PlaceId, b.TempTypeId == "TEMP_TYPE_PARKING", b.DateFrom, b.DateTo);
		if (error != null) return new { id = b.Id, error };
		var booking = Bookings.FirstOrDefault(x => x.Id == b.Id && x.UserId == u.Id);
		var id = b.Id is null || Bookings.Any(x => x.Id == b.Id && x.UserId != u.Id) || Holds.Any(h => h.Id == b.Id && h.UserId != u.Id) ? NewId("tmp") : b.Id;
		var hold = Holds.FirstOrDefault(h => h.Id == id);
		if (hold is null) Holds.Add(hold = new Hold { Id = id, UserId = u.Id });
		hold.LinkedId = booking?.Id;
		hold.Type = b.TempTypeId ?? "";
		hold.PlaceId = p!.Id;
		hold.From = b.DateFrom;
		hold.To = b.DateTo;
		hold.Expires = DateTime.Now.AddMinutes(30);
		return new { id, error = (string?)null };
	}

	/// <summary>Drops the user's holds named by their id or their booking's id; bookings stay.</summary>
	public bool Release(User u, string[] ids)
	{
		Holds.RemoveAll(h => h.UserId == u.Id && (ids.Contains(h.Id) || (h.LinkedId != null && ids.Contains(h.LinkedId))));
		return true;
	}

	/// <summary>Applies deletions, office and parking bookings and remote works of the user at once, or nothing when one fails.</summary>
	public object Save(User u, List<SaveIn> input)
	{
		var errors = new Dictionary<string, string>();
		var bookings = Bookings.Where(b => b.UserId == u.Id).Select(b => b.Copy()).ToList();
		var remotes = Remotes.Where(r => r.UserId == u.Id).Select(r => r.Copy()).ToList();
		var holds = new List<string>();
		var sent = new List<(string Key, object Item)>();
		var d = (Defaults.GetValueOrDefault(u.Id) ?? new()) with { };
		foreach (var s in input)
		{
			foreach (var (x, i) in (s.RecordsToDelete ?? []).Select((x, i) => (x, i)))
				if ((x.Type == "RW" ? remotes.RemoveAll(r => r.Id == x.Id) : bookings.RemoveAll(b => b.Id == x.Id && b.Type == x.Type)) == 0)
					errors[$"recordsToDelete[{i}]"] = $"Record {x.Id} not found";
			foreach (var (list, type) in new[] { (s.OfficePlannings, "OP"), (s.EmployeeParkings, "EP") })
				foreach (var (x, i) in (list ?? []).Select((x, i) => (x, i)))
				{
					var key = (type == "OP" ? "officePlannings" : "employeeParkings") + $"[{i}]";
					var p = FindPlace(x.PlaceId);
					var b = bookings.FirstOrDefault(b => b.Id == x.Id && b.Type == type);
					if (b is null) bookings.Add(b = new Booking { Id = NewId("bk"), UserId = u.Id, Type = type });
					if (x.Id != null) holds.Add(x.Id);
					if (b.PlaceId != p?.Id || b.From != x.DateFrom) b.CheckInDate = null;
					(b.PlaceId, b.From, b.To, b.BusinessTrip, b.LicensePlate) = (p?.Id ?? "", x.DateFrom, x.DateTo, x.BusinessTrip, type == "EP" ? x.LicensePlate : null);
					sent.Add((key, b));
					var error = CantBook(u, p, x.PlaceId, type == "EP", x.DateFrom, x.DateTo)
						?? (type == "EP" && string.IsNullOrWhiteSpace(x.LicensePlate) ? "The licence plate is missing" : null);
					if (error != null) errors[key] = error;
					else if (type == "OP") d.PlaceId = p!.Id;
					else (d.ParkingPlaceId, d.LicensePlate) = (p!.Id, x.LicensePlate);
				}
			foreach (var (x, i) in (s.RemotesWorks ?? []).Select((x, i) => (x, i)))
			{
				var r = remotes.FirstOrDefault(r => r.Id == x.Id);
				if (r is null) remotes.Add(r = new Remote { Id = NewId("rw"), UserId = u.Id });
				(r.From, r.To, r.Location, r.Description, r.BusinessTrip, r.InformUsers) = (x.DateFrom, x.DateTo, x.Location ?? "", x.Description ?? "", x.BusinessTrip, x.InformUsers ?? []);
				(r.Status, r.Comment, r.RequestDate, r.ProcessedDate, r.ProcessedBy) = (Waiting, "", Now, null, null);
				sent.Add(($"remotesWorks[{i}]", r));
				var error = x.DateFrom >= x.DateTo ? "The end must be after the start"
					: !RemoteLocations.Any(l => l.ValueExpr == x.Location) ? $"Unknown remote work location {x.Location}"
					: string.IsNullOrWhiteSpace(x.Description) ? "The description is missing" : null;
				if (error != null) errors[$"remotesWorks[{i}]"] = error;
				else (d.RemoteLocation, d.RemoteDescription) = (r.Location, r.Description);
			}
		}
		// Office and remote work must not overlap each other, parking not parking (intervals are half-open).
		var mine = bookings.Select(b => (Parking: b.Type == "EP", Item: (object)b, b.From, b.To)).Concat(remotes.Select(r => (Parking: false, Item: (object)r, r.From, r.To))).ToList();
		foreach (var (key, item) in sent)
		{
			var me = mine.First(m => m.Item == item);
			var other = mine.FirstOrDefault(m => m.Item != item && m.Parking == me.Parking && Overlap(m.From, m.To, me.From, me.To));
			if (other.Item != null)
				errors.TryAdd(key, $"{me.From:d.M. HH:mm}-{me.To:HH:mm} overlaps your {(me.Parking ? "parking" : other.Item is Remote ? "remote work" : "office booking")} {other.From:HH:mm}-{other.To:HH:mm}");
		}
		if (errors.Count > 0) return new { result = "FAILED", messages = Array.Empty<string>(), errors };
		Bookings.RemoveAll(b => b.UserId == u.Id);
		Bookings.AddRange(bookings);
		Remotes.RemoveAll(r => r.UserId == u.Id);
		Remotes.AddRange(remotes);
		Holds.RemoveAll(h => h.UserId == u.Id && (holds.Contains(h.Id) || (h.LinkedId != null && holds.Contains(h.LinkedId))));
		Defaults[u.Id] = d;
		return new { result = "SUCCESS", messages = Array.Empty<string>(), errors };
	}

	public List<object> Approvals(User u, string? filter)
	{
		var ids = Subordinates(u).Select(x => x.Id).ToHashSet();
		var test = ODataFilter.Parse(filter);
		return Remotes.Where(r => ids.Contains(r.UserId) && test(f => f switch
		{
			"datefrom" => r.From, "dateto" => r.To, "approvalstatusid" => r.Status, "requestedforuserid" => r.UserId,
			_ => throw new ApiError($"Unknown field '{f}'")
		})).OrderBy(r => r.From).Select(RemoteOut).ToList();
	}

	public object Resolve(User u, ResolveIn b)
	{
		if (b.ApprovalCategoryId != "APPROVAL_CATEGORY_REMOTE_WORK") throw new ApiError($"Unknown approval category {b.ApprovalCategoryId}");
		if (b.ApprovalStatusId is not (Approved or Rejected)) throw new ApiError($"Unknown approval status {b.ApprovalStatusId}");
		var ids = Subordinates(u).Select(x => x.Id).ToHashSet();
		var messages = new List<string>();
		int done = 0;
		foreach (var x in b.Data ?? [])
		{
			var r = Remotes.FirstOrDefault(r => r.Id == x.Id && ids.Contains(r.UserId));
			if (r is null) messages.Add($"Request {x.Id} not found");
			else if (r.From <= DateTime.Today) messages.Add($"The request of {r.From:d.M.yyyy} can no longer be resolved");
			else
			{
				(r.Status, r.Comment, r.ProcessedDate, r.ProcessedBy) = (b.ApprovalStatusId, b.ApprovalStatusId == Rejected ? x.Comment ?? "" : "", Now, u.Id);
				done++;
			}
		}
		return new { result = messages.Count == 0 ? "SUCCESS" : done > 0 ? "PARTIALLY_SUCCESS" : "FAILED", messages };
	}

	/// <summary>Approves the user's subordinates' waiting remote works that start today at midnight or earlier.</summary>
	public bool ApproveInPast(User u, string? category)
	{
		if (category != "APPROVAL_CATEGORY_REMOTE_WORK") return false;
		var ids = Subordinates(u).Select(x => x.Id).ToHashSet();
		var past = Remotes.Where(r => ids.Contains(r.UserId) && r.Status == Waiting && r.From <= DateTime.Today).ToList();
		foreach (var r in past) (r.Status, r.ProcessedDate, r.ProcessedBy) = (Approved, Now, u.Id);
		return past.Count > 0;
	}

	public object SaveDevice(User u, DeviceIn b)
	{
		if (string.IsNullOrWhiteSpace(b.DeviceToken)) throw new ApiError("The device token is missing");
		Devices.RemoveAll(x => x.UserId == u.Id && x.DeviceToken == b.DeviceToken);
		Devices.Add(new Device { UserId = u.Id, DeviceToken = b.DeviceToken, AppType = b.AppType ?? "", Saved = Now });
		return new { result = "SUCCESS", messages = Array.Empty<string>() };
	}
}
