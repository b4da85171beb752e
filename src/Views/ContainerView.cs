namespace OBDFusion.Views;

/// <summary>
/// A Container view not visible.
/// </summary>
/// <seealso cref="ContentView" />
public sealed class ContainerView : ContentView
{
}
