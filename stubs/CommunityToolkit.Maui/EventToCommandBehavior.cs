// Stand-in for CommunityToolkit.Maui (not served here): EventToCommandBehavior. It subscribes to the
// attached element's event named EventName and runs Command with the event args; its BindingContext
// follows the element's.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
	/// <summary>
	/// Changing EventName after the behavior is attached has no effect in this stub, unlike the
	/// toolkit's behavior, which moves its handler to the newly named event.
	/// </summary>
	public static readonly BindableProperty EventNameProperty =
		BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

	public static readonly BindableProperty CommandProperty =
		BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

	public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
	public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

	VisualElement? _element;
	EventInfo? _event;
	Delegate? _handler;

	protected override void OnAttachedTo(VisualElement bindable)
	{
		base.OnAttachedTo(bindable);
		_element = bindable;
		BindingContext = bindable.BindingContext;
		bindable.BindingContextChanged += OnElementBindingContextChanged;
		_event = bindable.GetType().GetEvent(EventName ?? string.Empty)
			?? throw new ArgumentException($"{bindable.GetType().Name} has no event '{EventName}'.");
		_handler = Delegate.CreateDelegate(_event.EventHandlerType!, this,
			typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!);
		_event.AddEventHandler(bindable, _handler);
	}

	protected override void OnDetachingFrom(VisualElement bindable)
	{
		_event?.RemoveEventHandler(bindable, _handler);
		bindable.BindingContextChanged -= OnElementBindingContextChanged;
		_element = null;
		base.OnDetachingFrom(bindable);
	}

	void OnElementBindingContextChanged(object? sender, EventArgs e) => BindingContext = _element?.BindingContext;

	/// <summary>
	/// The command always gets the raw event args here; the toolkit's behavior also has
	/// CommandParameter and EventArgsConverter, and passes their value ahead of the args.
	/// </summary>
	void OnEvent(object? sender, EventArgs e)
	{
		if (Command?.CanExecute(e) == true)
			Command.Execute(e);
	}
}
