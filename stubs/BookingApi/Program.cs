// Stand-in for the servers the app calls (the replacement server): the booking REST API under /api, the notification
// API under /notify, the Microsoft Graph calls under /graph/v1.0 and the web map page under /map/ (a page naming the
// place, day and colleague, no floor plan), in memory, seeded from seed.json, on http://127.0.0.1:5080 unless --urls
// (or ASPNETCORE_URLS) says otherwise. The caller is the user named by the bearer token (an unsigned JWT; for the map
// page the apiToken cookie); paths match without regard to case.
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;

namespace BookingApi;

public static class BookingServer
{
	/// <summary>The store of the server built last; tests read and change the server's state through it.</summary>
	public static Store Store { get; private set; } = null!;

	public static void Main(string[] args) => Build(args).Run();

	/// <summary>Builds the server with a fresh store from the seed (not started: call Start/StartAsync/Run).</summary>
	public static WebApplication Build(string[] args)
	{
		var builder = WebApplication.CreateBuilder(args);
		if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		builder.Services.ConfigureHttpJsonOptions(o =>
		{
			o.SerializerOptions.IncludeFields = true;
			o.SerializerOptions.Converters.Add(new WallClock());
		});
		var s = Store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
		builder.Services.AddSingleton(s);
		var app = builder.Build();

		app.Use(async (c, next) =>
		{
			var path = c.Request.Path;
			bool graph = path.StartsWithSegments("/graph"), map = path.StartsWithSegments("/map");
			if (!graph && !map && !path.StartsWithSegments("/api") && !path.StartsWithSegments("/notify")) { await next(); return; }
			await s.Gate.WaitAsync();
			try
			{
				s.DropExpiredHolds();
				if (s.Caller(map ? "Bearer " + c.Request.Cookies["apiToken"] : c.Request.Headers.Authorization) is not User me)
				{
					c.Response.StatusCode = 401;
					await c.Response.WriteAsJsonAsync(graph ? GraphError("InvalidAuthenticationToken", "No known user in the access token.") : new { message = "No known user in the access token" });
					return;
				}
				c.Items["me"] = me;
				await next();
			}
			catch (ApiError e) when (!c.Response.HasStarted)
			{
				c.Response.StatusCode = 400;
				await c.Response.WriteAsJsonAsync(new { message = e.Message });
			}
			finally { s.Gate.Release(); }
		});

		var api = app.MapGroup("/api");
		api.MapPost("/scheduler_T/loadExistingRequests", (HttpContext c, PeriodIn b) => s.Days(Me(c), b.DateFrom, b.DateTo));
		api.MapGet("/Scheduler_T/loadDefaultRequests", (HttpContext c) => s.DefaultsOf(Me(c)));
		api.MapPost("/Home/findTColleague", (ColleagueIn b) => s.Colleague(b));
		api.MapPost("/Mobile/checkin", (HttpContext c, TempIn b) => s.CheckIn(Me(c), b));
		api.MapGet("/Place/getOfficeLocationByPlaceId", (string? placeId) =>
			s.FindPlace(placeId) is Place p ? Results.Json(s.View(p)) : Results.Content("null", "application/json"));
		api.MapGet("/odata/PlaceAddressView", (HttpContext c) => s.PlaceAddresses(Filter(c)));
		api.MapPost("/Mobile/getAvailableAddresses", (HttpContext c, FloorPeriodIn b) => s.Available(Me(c), b));
		api.MapGet("/Mobile/getLocation", () => s.CountryLocations());
		api.MapGet("/Share/getCountryByIdAPI", (string? countryId) => s.FindCountry(countryId));
		api.MapPost("/Share/getRemoteWorkLocationsExpr", () => new { result = s.RemoteLocations.OrderBy(l => l.DisplayExpr).ToList() });
		api.MapPost("/Scheduler_T/saveRequests", (HttpContext c, List<SaveIn> b) => s.Save(Me(c), b));
		api.MapPost("/Share/tempBooking", (HttpContext c, TempIn b) => s.TempBooking(Me(c), b));
		api.MapPost("/Share/releaseTempBookings", (HttpContext c, [FromBody] string[] ids) => s.Release(Me(c), ids));
		api.MapGet("/odata/RemotesApproval", (HttpContext c) => s.Approvals(Me(c), Filter(c)));
		api.MapPost("/ApprovalT/resolveApproval", (HttpContext c, ResolveIn b) => s.Resolve(Me(c), b));
		api.MapPost("/ApprovalT/approvedInPast", (HttpContext c, string? approvalCategoryId) => s.ApproveInPast(Me(c), approvalCategoryId));
		api.MapGet("/Users/getUserInfo", (HttpContext c) => s.UserInfo(Me(c)));
		api.MapGet("/Settings/getGlobalUserSettings", () => s.Settings);

		app.MapPost("/notify/UserDevice/saveUserDevice", (HttpContext c, DeviceIn b) => s.SaveDevice(Me(c), b));

		app.MapGet("/map/", (string? placeId, string? date, string? colEmail) => s.FindPlace(placeId) is Place p
			? Results.Content(Html(s.MapTitle(p, WallClock.TryParse(date), s.FindUser(colEmail))), "text/html; charset=utf-8")
			: Results.Content(Html($"Place {placeId} not found"), "text/html; charset=utf-8", statusCode: 404));

		var graphApi = app.MapGroup("/graph/v1.0");
		graphApi.MapGet("/me/people", (HttpContext c) => new { value = s.People(Me(c)).Select(GraphUser).ToList() });
		graphApi.MapGet("/users", (HttpContext c) =>
		{
			// startswith(field, 'text') terms joined by "or", as the app's search sends them
			var terms = Regex.Matches(c.Request.Query["$filter"].ToString(), @"startswith\((\w+),\s*'((?:[^']|'')*)'\)", RegexOptions.IgnoreCase)
				.Select(m => (Field: m.Groups[1].Value.ToLowerInvariant(), Text: m.Groups[2].Value.Replace("''", "'"))).ToList();
			var top = int.TryParse(c.Request.Query["$top"], out var n) ? n : 100;
			return new
			{
				value = s.Users.Where(u => terms.Count == 0 || terms.Any(t => (t.Field switch
				{
					"displayname" => u.DisplayName, "givenname" => u.GivenName, "surname" => u.Surname, "mail" or "userprincipalname" => u.Mail, _ => ""
				}).StartsWith(t.Text, StringComparison.OrdinalIgnoreCase))).Take(top).Select(GraphUser).ToList()
			};
		});
		graphApi.MapGet("/users/{id}/photos/{size}/$value", (string id) =>
			s.FindUser(id) is not User u ? Results.Json(GraphError("Request_ResourceNotFound", $"User '{id}' does not exist."), statusCode: 404)
			: u.Photo is null ? Results.Json(GraphError("ImageNotFound", "The photo wasn't found."), statusCode: 404)
			: Results.File(Png.Photo(u.Photo), "image/png"));
		return app;
	}

	static User Me(HttpContext c) => (User)c.Items["me"]!;

	static string? Filter(HttpContext c) =>
		(c.Request.Query.TryGetValue("$filter", out var f) ? f.ToString() : c.Request.Query["filter"].ToString()).Trim();

	static string Html(string text) =>
		$"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(text)}</title></head><body><p>{WebUtility.HtmlEncode(text)}</p></body></html>";

	static object GraphError(string code, string message) => new { error = new { code, message } };

	static object GraphUser(User u) => new
	{
		id = u.Id, displayName = u.DisplayName, givenName = u.GivenName, surname = u.Surname, mail = u.Mail, userPrincipalName = u.Mail,
		jobTitle = u.JobTitle, department = u.Department, officeLocation = u.OfficeLocation
	};
}
