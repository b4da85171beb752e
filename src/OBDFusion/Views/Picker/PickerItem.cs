/*
 * Picker option holding a description string, passed unchanged to the single-option base item.
 */
namespace OBDFusion.Views.Picker;

public sealed class PickerItem : SingleOptionItem
{
    public PickerItem(string description)
        : base(description)
    {
    }
}
