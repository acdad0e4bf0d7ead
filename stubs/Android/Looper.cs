// Stand-in for Android.OS.Looper (Mono.Android): the app's main (UI) thread, a single thread that
// runs posted work one item at a time and is the SynchronizationContext of the code it runs.
using System.Collections.Concurrent;

namespace Android.OS;

public sealed class Looper
{
	readonly BlockingCollection<Action> queue = new();
	readonly Thread thread;
	int pending;

	Looper()
	{
		thread = new Thread(Loop) { IsBackground = true, Name = "main" };
		thread.Start();
	}

	public static Looper MainLooper { get; } = new();

	public bool IsCurrentThread => Thread.CurrentThread == thread;

	/// <summary>No posted work is waiting or running (delayed posts count as waiting).</summary>
	public bool IsIdle => Volatile.Read(ref pending) == 0;

	/// <summary>An exception escaped posted work (on a phone the app would crash).</summary>
	public event Action<Exception>? UnhandledException;

	public void Post(Action action)
	{
		Interlocked.Increment(ref pending);
		queue.Add(action);
	}

	public void PostDelayed(TimeSpan delay, Action action)
	{
		Interlocked.Increment(ref pending);
		Task.Delay(delay).ContinueWith(_ =>
		{
			queue.Add(action);
		});
	}

	/// <summary>Runs <paramref name="func"/> on the main thread and gives its result.</summary>
	public Task<T> RunAsync<T>(Func<T> func)
	{
		var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
		Post(() =>
		{
			try { done.SetResult(func()); }
			catch (Exception e) { done.SetException(e); }
		});
		return done.Task;
	}

	void Loop()
	{
		SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
		foreach (var action in queue.GetConsumingEnumerable())
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (UnhandledException is { } report)
					report(e);
				else
					Console.Error.WriteLine(e);
			}
			finally
			{
				Interlocked.Decrement(ref pending);
			}
		}
	}

	sealed class LooperSynchronizationContext(Looper looper) : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object? state) => looper.Post(() => d(state));

		public override void Send(SendOrPostCallback d, object? state)
		{
			if (looper.IsCurrentThread)
				d(state);
			else
				looper.RunAsync(() => { d(state); return 0; }).GetAwaiter().GetResult();
		}

		public override SynchronizationContext CreateCopy() => this;
	}
}
