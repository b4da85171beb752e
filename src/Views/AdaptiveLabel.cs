using System.Timers;
using OCTech.Utilities.Helpers;

namespace OBDFusion.Views;

/// <summary>
/// A Label that can resize text based on the Driving State
/// </summary>
public sealed partial class AdaptiveLabel : Label
{
	/// <summary>
	/// The display large text property
	/// </summary>
	public static readonly BindableProperty DisplayLargeTextProperty = BindableProperty.Create(nameof(DisplayLargeText), typeof(bool), typeof(AdaptiveLabel), false, propertyChanged: OnDisplayLargeTextPropertyChanged);

	/// <summary>
	/// Setter only. Setting the same value again does not raise the changed callback, so the text
	/// size is left alone.
	/// </summary>
	public bool DisplayLargeText
	{
		set => SetValue(DisplayLargeTextProperty, value);
	}

	private static void OnDisplayLargeTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var thisLabel = (AdaptiveLabel)bindable;
		// A value that is not a bool leaves the current text size unchanged.
		if(newValue is not bool displayLargeText)
		{
			return;
		}

		thisLabel.ChangeTextSize(displayLargeText);
	}
}
