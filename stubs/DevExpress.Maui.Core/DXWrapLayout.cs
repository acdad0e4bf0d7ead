// Stand-in for DevExpress.Maui.Core (not served here): DXWrapLayout, a wrapping row (or column) of
// children, built on FlexLayout. ItemSpacing and LineSpacing become margins of the children.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace DevExpress.Maui.Core;

public class DXWrapLayout : FlexLayout
{
	public FlexJustify ItemAlignment
	{
		get => JustifyContent;
		set => JustifyContent = value;
	}

	public FlexAlignContent LineAlignment
	{
		get => AlignContent;
		set => AlignContent = value;
	}

	public StackOrientation Orientation
	{
		get => Direction == FlexDirection.Column ? StackOrientation.Vertical : StackOrientation.Horizontal;
		set => Direction = value == StackOrientation.Vertical ? FlexDirection.Column : FlexDirection.Row;
	}

	public double ItemSpacing { get; set; }

	public double LineSpacing { get; set; }

	protected override void OnChildAdded(Element child)
	{
		base.OnChildAdded(child);
		if (child is View view && view.Margin == default)
		{
			var horizontal = Direction == FlexDirection.Row;
			view.Margin = new Thickness((horizontal ? ItemSpacing : LineSpacing) / 2, (horizontal ? LineSpacing : ItemSpacing) / 2);
		}
	}
}
