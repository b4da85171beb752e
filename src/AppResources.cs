/*
 * Page titles are kept here as compile-time constants in English. Because they are const,
 * assemblies that use them copy the value in when they compile, so changing a title means
 * rebuilding those callers too.
 */
namespace OBDFusion;

/// <summary>
/// The titles of the pages the navigation opens.
/// </summary>
public static partial class AppResources
{
    public const string GaugeConfiguration = "Gauge Configuration";
    public const string DisplaysTitle = "Displays";
    public const string CopyLink = "Copy / Link";
    public const string GaugeDesigner = "Gauge Designer";
    public const string LoadTemplate = "Load Template";
    public const string DisplaySettings = "Display Settings";
    /// <summary>
    /// The constant's name and its shown text differ: the title reads Garage.
    /// </summary>
    public const string VehicleEditor = "Garage";
    public const string TroubleCodes = "Trouble Codes";
    public const string TroubleCode = "Trouble Code";
    public const string ConfigureTitle = "Configure";
    public const string ConfigureGraphTitle = "Configure Graph";
    public const string EditGraphTitle = "Edit Graph";
    public const string CarScreenDisplayTitle = "Car Screen Display";
    public const string SetupAssistantTitle = "Setup Assistant";
    public const string OCTech = "OCTech";
    public const string HelpTopics = "Help Topics";
}
