// Stand-in for DevExpress.Maui.Core (not served here): DXBorder, a box around one piece of content.
// Content is an object: a View is shown as it is, any other value as a Label with its text.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core;

[ContentProperty(nameof(Content))]
public class DXBorder : Grid
{
	public static readonly BindableProperty ContentProperty =
		BindableProperty.Create(nameof(Content), typeof(object), typeof(DXBorder), null, propertyChanged: (b, _, n) => ((DXBorder)b).Show(n));

	public object? Content
	{
		get => GetValue(ContentProperty);
		set => SetValue(ContentProperty, value);
	}

	public double CornerRadius { get; set; }

	/// <summary>The view that presents a Content value.</summary>
	protected virtual View? Present(object? content) => content == null ? null : content as View ?? new Label { Text = content.ToString() };

	void Show(object? content)
	{
		Children.Clear();
		if (Present(content) is View view)
			Children.Add(view);
	}
}
