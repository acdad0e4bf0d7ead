using System.Net.Sockets;
using System.Text.RegularExpressions;
using Phone;
using Xunit;

namespace GarreRex.Tests;

/// <summary>
/// The replacement server (started in-process on its port unless it already answers) and the app,
/// started the way the phone starts it; signed in as the seeded approver.
/// </summary>
public sealed class PhoneFixture : IAsyncLifetime
{
	public const string Approver = "jan.novak@garrerex.example";

	Microsoft.AspNetCore.Builder.WebApplication? server;

	public PhoneSession Phone { get; private set; } = null!;

	public async Task InitializeAsync()
	{
		if (!Answers())
		{
			server = BookingApi.BookingServer.Build([]);
			await server.StartAsync();
		}
		Environment.SetEnvironmentVariable("GARREREX_ACCOUNT", Approver);
		Phone = await PhoneSession.StartAsync();
	}

	public async Task DisposeAsync()
	{
		if (server != null)
			await server.StopAsync();
	}

	static bool Answers()
	{
		try
		{
			using var client = new TcpClient();
			client.Connect("127.0.0.1", 5080);
			return true;
		}
		catch (SocketException)
		{
			return false;
		}
	}
}

[CollectionDefinition("phone")]
public class PhoneCollection : ICollectionFixture<PhoneFixture>
{
}

/// <summary>A job test: drives the shared app through the phone's commands and reads its screen.</summary>
[Collection("phone")]
public abstract class JobTest
{
	protected JobTest(PhoneFixture fixture) => Phone = fixture.Phone;

	protected PhoneSession Phone { get; }

	protected Task<string> Run(string command) => Phone.RunAsync(command);

	/// <summary>The number of the element that shows <paramref name="text"/> (the numbered part of the first line holding it).</summary>
	protected static int Number(string screen, string text)
	{
		var line = Line(screen, text);
		var parts = Regex.Matches(line, @"\[(\d+)\]([^\[]*)");
		return int.Parse((parts.FirstOrDefault(m => m.Groups[2].Value.Contains(text)) ?? parts.Last(m => m.Index < line.IndexOf(text))).Groups[1].Value);
	}

	/// <summary>The first number on the first line holding <paramref name="text"/>: the row of a list.</summary>
	protected static int Row(string screen, string text) => int.Parse(Regex.Match(Line(screen, text), @"\[(\d+)\]").Groups[1].Value);

	static string Line(string screen, string text) =>
		screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"\[\d+\]"))
			?? throw new Xunit.Sdk.XunitException($"no numbered \"{text}\" on the screen:\n{screen}");

	/// <summary>Runs <paramref name="command"/> with the number of the element showing <paramref name="text"/> on the current screen.</summary>
	protected Task<string> On(string command, string text, string value = "") =>
		Run($"{command} {Number(Phone.Show(), text)} {value}".TrimEnd());

	/// <summary>The shell's title line of a screen.</summary>
	protected static string Title(string screen) => screen.Split('\n').First(l => l.StartsWith("title:"));

	/// <summary>Answers every open alert; the screen after.</summary>
	protected async Task<string> Answered()
	{
		var screen = Phone.Show();
		for (var i = 0; i < 10 && screen.Contains("!! ALERT"); i++)
			screen = await Run("answer no");
		return screen;
	}

	/// <summary>Signs out and in again on the settings page as <paramref name="account"/>; the settings page after, no alert open.</summary>
	protected async Task<string> SignInAs(string account)
	{
		await Run("go Settings");
		await On("tap", "Sign out");
		await Answered();
		Environment.SetEnvironmentVariable("GARREREX_ACCOUNT", account);
		await On("tap", "Sign in");
		return await Answered();
	}

	/// <summary>Leaves the app as the next test expects it: signed in as Jan on the main page, no alert open.</summary>
	protected async Task SignedInAsJan()
	{
		Environment.SetEnvironmentVariable("GARREREX_ACCOUNT", PhoneFixture.Approver);
		await Answered();
		if (!Title(await Run("go Settings")).Contains("Jan Novák"))
			await SignInAs(PhoneFixture.Approver);
		await Run("go MainPage");
		await Answered();
	}
}
