// The phone's start: launches the app (--link URL opens it from an app link), prints the screen and
// runs one command a line from standard input until quit or the end of the input.
using Phone;

string? link = null;
for (var i = 0; i + 1 < args.Length; i++)
	if (args[i] == "--link")
		link = args[i + 1];

Console.WriteLine("commands: show, tap N, hold N, type N TEXT, pick N VALUE, refresh N, go ROUTE, back, scan TEXT, notify KEY=VALUE..., answer yes|no, quit");
var phone = await PhoneSession.StartAsync(link, Console.WriteLine);
Console.WriteLine(phone.Show());
while (Console.ReadLine() is { } line && line.Trim() != "quit")
	Console.WriteLine(await phone.RunAsync(line));
