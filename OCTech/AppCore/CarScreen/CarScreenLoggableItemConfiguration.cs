namespace OCTech.AppCore.CarScreen;

/// <summary>
/// One screen of the car screen: its name and the PIDs it shows.
/// </summary>
public class CarScreenLoggableItemConfiguration
{
    /// <summary>Gets or sets the screen's name.</summary>
    public string Name { get; set; } = string.Empty;
}
