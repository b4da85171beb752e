/*
 * Draws a trip tag as a short coloured label. Whenever Tag changes, the tag is mapped to an
 * abbreviation and a background colour, and the label width is sized to the text.
 */
using Microsoft.Maui.Controls.Xaml;
using OCTech.Utilities.TripManagement;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripTagView : ContentView
{
	public static readonly BindableProperty TagProperty =
		BindableProperty.Create( nameof( Tag ), typeof( TripTag ), typeof( TripTagView ), propertyChanged: OnTagChanged );

	#region Constructor

	/// <summary>
	/// Constructor
	/// </summary>
	public TripTagView()
	{
		InitializeComponent();
	}

	#endregion

	#region Methods

	public TripTag Tag
	{
		set => SetValue( TagProperty, value );
	}

	/// <summary>
	/// Abbreviations come from the enum name. For example, Work gives "Wor", Errands "Err",
	/// Vacation "Vac", Rideshare "Ri" and Personal "P". Work and Errands share blue. Any other
	/// defined value gets an empty grey label.
	/// </summary>
	private static void OnTagChanged( BindableObject bindable, object oldValue, object newValue )
	{
		if ( bindable is TripTagView tripTagView )
		{
			if ( newValue is TripTag tripTag )
			{
				switch ( tripTag )
				{
					case TripTag.Work:
					case TripTag.Errands:
						tripTagView.SetTag( tripTag.ToString().Substring( 0, 3 ), Color.FromRgb( 4, 140, 241 ) ); break; // Blue

					case TripTag.Vacation:
						tripTagView.SetTag( tripTag.ToString().Substring( 0, 3 ), Color.FromRgb( 211, 83, 81 ) ); break; // Red

					case TripTag.Rideshare:
						tripTagView.SetTag( tripTag.ToString().Substring( 0, 2 ), Color.FromRgb( 19, 130, 80 ) ); break; // Green

					case TripTag.Personal:
						tripTagView.SetTag( tripTag.ToString().Substring( 0, 1 ), Color.FromRgb( 124, 139, 242 ) ); break; // Light Purple

					case TripTag.Unknown:
						tripTagView.SetTag( "NA", Color.FromRgb( 199, 199, 199 ) ); break; // Grey

					default:
						tripTagView.SetTag( String.Empty, Color.FromRgb( 199, 199, 199 ) ); break; // Grey
				}
			}
			else
			{
				// A null or non-TripTag value is shown like Unknown: "NA" on grey.
				tripTagView.SetTag( "NA", Color.FromRgb( 199, 199, 199 ) );	// Grey
			}
		}
	}

	private void SetTag( string abbreviation, Color labelBackgroundColor )
	{
		TagAbbreviation.Text = abbreviation;
		TagFrame.BackgroundColor = labelBackgroundColor;

		// Width grows with character count; for example, font size 15 with "Wor" gives 15 / 2.5 ×
		// 3 = 18, and an empty abbreviation gives 0.
		LabelContainer.WidthRequest = (TagAbbreviation.FontSize / 2.5) * abbreviation.Length;
	}

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripTagView ) );
	}

	#endregion
}
