namespace OCTech.Mvvm.Core.Resources;

/// <summary>The texts the page builders show.</summary>
public sealed partial class DefaultBindings
{
    public static DefaultBindings Current { get; } = new();

    public LanguageTexts Language { get; } = new();

    /// <summary>The texts by localization key.</summary>
    public sealed class LanguageTexts
    {
        public string this[string key] => key;
    }
}
