namespace OBDFusion.Views;

/// <summary>
/// A check box named by its caption, in the user's language.
/// </summary>
public sealed class LocalizedCheckBox : CheckBox;
