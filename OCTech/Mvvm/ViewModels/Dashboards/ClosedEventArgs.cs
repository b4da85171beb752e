/*
 * Dashboard-namespace alias of the shared closed event arguments, adding nothing.
 */
namespace OCTech.Mvvm.ViewModels.Dashboards;

public class ClosedEventArgs(bool dialogResult) : ViewModels.ClosedEventArgs(dialogResult);
