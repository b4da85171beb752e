/*
 * Partial template selector that stores a CSV log template and, through DataLogTemplate, a
 * template in the field for SQLite logs; both properties are write-only.
 */
using OCTech.Resources;

namespace OBDFusion.Pages.Logs;

public sealed partial class LogFileDataTemplateSelector : DataTemplateSelector
{
    private DataTemplate sqliteDataLogTemplate;
    private DataTemplate csvDataLogTemplate;

    public DataTemplate CsvLogTemplate { set => csvDataLogTemplate = value; }
    public DataTemplate DataLogTemplate { set => sqliteDataLogTemplate = value; }
}
