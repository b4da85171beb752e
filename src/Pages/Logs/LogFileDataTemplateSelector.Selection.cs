/*
 * Picks the template of a log file row by the type of its item.
 */
using OCTech.Utilities.Logging.Csv;

namespace OBDFusion.Pages.Logs;

public sealed partial class LogFileDataTemplateSelector
{
    /// <summary>
    /// Any other item, null included, gets the SQLite template.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
        item is CSVLogDisplayItem ? csvDataLogTemplate : sqliteDataLogTemplate;
}
