// The phone's view of the network: how many HTTP requests of this process are under way, from the
// runtime's HttpClient diagnostics, so a command can wait until the app's calls are answered.
using System.Diagnostics;

namespace Phone;

static class HttpActivity
{
	static int inFlight;
	static int started;

	public static int InFlight => Volatile.Read(ref inFlight);

	public static void Start()
	{
		if (Interlocked.Exchange(ref started, 1) == 1)
			return;
		DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
		{
			if (listener.Name == "HttpHandlerDiagnosticListener")
				listener.Subscribe(new Observer<KeyValuePair<string, object?>>(OnEvent));
		}));
	}

	static void OnEvent(KeyValuePair<string, object?> e)
	{
		if (e.Key == "System.Net.Http.HttpRequestOut.Start")
			Interlocked.Increment(ref inFlight);
		else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
			Interlocked.Decrement(ref inFlight);
	}

	sealed class Observer<T>(Action<T> next) : IObserver<T>
	{
		public void OnNext(T value) => next(value);

		public void OnError(Exception error) { }

		public void OnCompleted() { }
	}
}
