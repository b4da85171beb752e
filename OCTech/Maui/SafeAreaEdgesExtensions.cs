namespace OCTech.Maui;

/// <summary>The edges of the device's safe area that a page keeps its content out of.</summary>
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
