// Stand-in for DevExpress.Maui.Controls (not served here): ShimmerView shows LoadingView while IsLoading
// is true, otherwise Content. Both stay in the tree (each in its own host), only one host is visible.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

[ContentProperty(nameof(Content))]
public class ShimmerView : Grid
{
	public static readonly BindableProperty IsLoadingProperty =
		BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(ShimmerView), false, propertyChanged: (b, _, _) => ((ShimmerView)b).Show());

	public static readonly BindableProperty ContentProperty =
		BindableProperty.Create(nameof(Content), typeof(View), typeof(ShimmerView), null, propertyChanged: (b, _, n) => ((ShimmerView)b)._content.Content = (View?)n);

	public static readonly BindableProperty LoadingViewProperty =
		BindableProperty.Create(nameof(LoadingView), typeof(View), typeof(ShimmerView), null, propertyChanged: (b, _, n) => ((ShimmerView)b)._loading.Content = (View?)n);

	readonly ContentView _content = new();
	readonly ContentView _loading = new();

	public ShimmerView()
	{
		Children.Add(_content);
		Children.Add(_loading);
		Show();
	}

	public bool IsLoading
	{
		get => (bool)GetValue(IsLoadingProperty);
		set => SetValue(IsLoadingProperty, value);
	}

	public View? Content
	{
		get => (View?)GetValue(ContentProperty);
		set => SetValue(ContentProperty, value);
	}

	public View? LoadingView
	{
		get => (View?)GetValue(LoadingViewProperty);
		set => SetValue(LoadingViewProperty, value);
	}

	void Show()
	{
		_loading.IsVisible = IsLoading;
		_content.IsVisible = !IsLoading;
	}
}
