/*
 * Observable wrapper around one car screen's loggable item configuration, giving a bound list its
 * name, image and PID count. Image and count are computed from the configuration on each read, so
 * code that changes them must call the matching Notify method. Name writes straight into the
 * configuration but does not persist it.
 */
using System.ComponentModel;
using OCTech.AppCore.CarScreen;
using OCTech.Mvvm.Core.ViewModels;
using Foundation;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenConfigurationScreen : ObservableViewModel
{
    private readonly CarScreenLoggableItemConfiguration configuration;

    internal CarScreenConfigurationScreen(CarScreenLoggableItemConfiguration configuration)
    {
        this.configuration = configuration;
    }

    internal CarScreenLoggableItemConfiguration Configuration => configuration;

    public int ScreenId => configuration.Id;

    public CarScreenConfigurationScreenRowEditMode CurrentRowInEditMode { get; set; }

    public string Name
    {
        get => configuration.Name;
        set
        {
            if (configuration.Name != value)
            {
                configuration.Name = value;
                NotifyPropertyChanged();
            }
        }
    }

    public ImageSource? ImageSource
    {
        get
        {
            // The image is re-encoded to PNG on every read of this property.
            NSData png = configuration.ConfigurationObject.Image.AsPNG();
            // Each call of the factory opens a new stream over the same PNG data.
            return ImageSource.FromStream(() => png.AsStream());
        }
    }

    /// <summary>
    /// Example: a configuration holding 3 items reads "3 " followed by the localized PIDs word.
    /// </summary>
    public string PIDs => $"{configuration.LoggableItems.Count} {AppStrings.Pids}";

    internal void NotifyPIDsChanged()
    {
        Notify(new PropertyChangedEventArgs("PIDs"));
    }

    internal void NotifyImageChanged()
    {
        Notify(new PropertyChangedEventArgs("ImageSource"));
    }
}
