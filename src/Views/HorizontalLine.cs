namespace OBDFusion.Views;

/// <summary>
/// A horizontal line.
/// </summary>
/// <seealso cref="BoxView" />
public sealed class HorizontalLine : BoxView
{
	/// <summary>
	/// Spans the full available width of its parent layout.
	/// </summary>
	public HorizontalLine()
	{
		//This is the line color.
		BackgroundColor = Colors.DimGray;

		//The line height.
		HeightRequest = 1;

		HorizontalOptions = LayoutOptions.FillAndExpand;


	}
}
