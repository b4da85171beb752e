/*
 * Ties the popup to an optional ICloseableAsync: closing the popup awaits its Close, and its
 * CloseRequested event closes the popup.
 */
using CommunityToolkit.Maui.Views;
using OCTech.AppCore.Interfaces;

namespace OBDFusion.Views;

/// <inheritdoc />
public class PopupView : Popup
{
    /// <inheritdoc />
    public PopupView()
        : this(null!)
    {
    }

    /// <inheritdoc />
    public PopupView(ICloseableAsync closeable)
    {
        Closed += async (sender, args) =>
        {
            // The parameterless constructor passes null.
            if (closeable == null)
            {
                return;
            }

            await closeable.Close();
        };

        if (closeable != null)
        {
            closeable.CloseRequested += (_, _) => CloseAsync();
        }
    }
}
