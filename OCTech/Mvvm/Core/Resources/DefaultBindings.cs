/*
 * Shared binding source whose language indexer returns each key unchanged as its text.
 */
namespace OCTech.Mvvm.Core.Resources;

public sealed partial class DefaultBindings
{
    public static DefaultBindings Current { get; } = new();

    public LanguageTexts Language { get; } = new();

    public sealed class LanguageTexts
    {
        public string this[string key] => key;
    }
}
