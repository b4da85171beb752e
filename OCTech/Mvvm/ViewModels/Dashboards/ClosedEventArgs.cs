namespace OCTech.Mvvm.ViewModels.Dashboards;

/// <summary>Tells that a dashboard designer or chooser closed, and whether the user applied it.</summary>
public class ClosedEventArgs(bool dialogResult) : ViewModels.ClosedEventArgs(dialogResult);
