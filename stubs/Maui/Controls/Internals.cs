// Stand-in for Microsoft.Maui.Controls.Internals: the names the element tree uses.

namespace Microsoft.Maui.Controls.Internals;

public enum InvalidationTrigger { Undefined, MeasureChanged, HorizontalOptionsChanged, VerticalOptionsChanged, SizeRequestChanged, RendererReady, MarginChanged }

public interface INameScope : Controls.INameScope
{
}
