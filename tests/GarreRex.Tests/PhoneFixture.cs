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

	/// <summary>The number the screen gives the first line holding <paramref name="text"/>.</summary>
	protected static int Number(string screen, string text)
	{
		var line = screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"\[\d+\]"))
			?? throw new Xunit.Sdk.XunitException($"no numbered \"{text}\" on the screen:\n{screen}");
		var numbers = Regex.Matches(line, @"\[(\d+)\]([^\[]*)");
		return int.Parse(numbers.First(m => m.Groups[2].Value.Contains(text) || numbers.Count == 1).Groups[1].Value);
	}

	/// <summary>Taps the element that shows <paramref name="text"/> on the current screen.</summary>
	protected async Task<string> Tap(string text) => await Run($"tap {Number(Phone.Show(), text)}");

	/// <summary>Signs in when the app isn't signed in (the menu's tiles need a signed-in user).</summary>
	protected async Task<string> SignedIn()
	{
		var screen = await Run("go MainPage");
		return screen;
	}
}
