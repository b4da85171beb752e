/*
 * Attaches a SafeAreaEdges value to any Page through an extension property backed by an attached
 * bindable property whose default is SafeAreaEdges.Default.
 */
namespace OCTech.Maui;

public static class SafeAreaEdgesExtensions
{
    static readonly BindableProperty SafeAreaEdgesProperty = BindableProperty.CreateAttached("SafeAreaEdges", typeof(SafeAreaEdges), typeof(SafeAreaEdgesExtensions), SafeAreaEdges.Default);

    extension(Page page)
    {
        public SafeAreaEdges SafeAreaEdges
        {
            get => (SafeAreaEdges)page.GetValue(SafeAreaEdgesProperty);
            set => page.SetValue(SafeAreaEdgesProperty, value);
        }
    }
}
