// Stand-in for Microsoft.Maui.ApplicationModel app information: the app's name, version and theme.
namespace Microsoft.Maui.ApplicationModel;

public enum AppTheme { Unspecified, Light, Dark }
