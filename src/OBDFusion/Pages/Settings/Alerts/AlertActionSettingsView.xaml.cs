/*
 * Hosts check boxes that copy their checked state into an AlertActionSettings binding context, one
 * handler per flag. It also defines a label that flips a linked check box when tapped. Changes
 * flow one way here: a box change writes the setting, and nothing in this code pushes a setting
 * back into its box. The IsInactiveSettings bindable property and its setter both route to
 * updateInactiveView.
 */
using System.ComponentModel;
using OCTech.AppCore.Alerts;

namespace OBDFusion.Pages.Settings.Alerts;

public partial class AlertActionSettingsView : ContentView
{
	/// <summary>
	/// Defaults to false. The change callback runs when a bound value changes, while the plain
	/// setter calls updateInactiveView directly without SetValue, so a binding and an assignment in
	/// code both reach the same update.
	/// </summary>
	public static readonly BindableProperty IsInactiveSettingsProperty = BindableProperty.Create(
		nameof(IsInactiveSettings), typeof(bool), typeof(AlertActionSettingsView), false,
		propertyChanged: OnIsInactiveSettingsPropertyChanged);

	public bool IsInactiveSettings
	{
		set => updateInactiveView(value);
	}

	private static void OnIsInactiveSettingsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		// Ignores values that are not bool, including null, and any bindable that is not this view
		// type.
		if (bindable is AlertActionSettingsView view && newValue is bool boolValue)
		{
			view.updateInactiveView(boolValue);
		}
	}

	public AlertActionSettingsView()
    {
        InitializeComponent();
        
        // Each handler writes only when BindingContext is an AlertActionSettings; with no context
        // or any other type, the tick is dropped and the setting keeps its old value.
        dismissAlarmCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.DismissAlarm = e.Value;
	        }
        };
        
        disableAlarmCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.DisableAlarm = e.Value;
	        }
        };
        
        disablePopupCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.DisablePopup = e.Value;
	        }
        };
        
        disableSMISCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.DisableSMIS = e.Value;
	        }
        };
        
        disableVocalisationCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.DisableVocalisation = e.Value;
	        }
        };
        
        showInAlertsCheckBox.CheckedChanged += (s, e) =>
        {
	        if (BindingContext is AlertActionSettings settings)
	        {
		        settings.ShowInAlerts = e.Value;
	        }
        };
    }
}

public class LabelWithCheckBox : Label
{
	private CheckBox? checkBox;

	public LabelWithCheckBox()
	{
		var tapGestureRecognizer = new TapGestureRecognizer();
		tapGestureRecognizer.Tapped += GestureOnTapped;

		GestureRecognizers.Add(tapGestureRecognizer);
	}
	
	/// <summary>
	/// ReferenceTypeConverter lets XAML assign this from an x:Reference to a named CheckBox
	/// elsewhere on the page.
	/// </summary>
	[TypeConverter(typeof(ReferenceTypeConverter))]
	public CheckBox? CheckBox
	{
		set
		{
			checkBox = value;
		}
	}

	private void GestureOnTapped(object? sender, TappedEventArgs e)
	{
		// With no CheckBox assigned, taps on the label do nothing.
		if (checkBox == null)
			return;

		checkBox.IsChecked = !checkBox.IsChecked;
	}
}
