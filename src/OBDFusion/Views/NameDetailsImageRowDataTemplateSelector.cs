/*
 * Holds two data templates, a default one and a large image with text one, each set only through a
 * property that has no getter.
 */
namespace OBDFusion.Views;

public sealed class NameDetailsImageRowDataTemplateSelector : DataTemplateSelector
{
    DataTemplate largeImageWithTextTemplate;
    DataTemplate defaultTemplate;

    public DataTemplate DefaultTemplate
    {
        set => this.defaultTemplate = value;
    }

    public DataTemplate LargeImageWithTextTemplate
    {
        set => this.largeImageWithTextTemplate = value;
    }
}
