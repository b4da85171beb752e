using System.Collections;
using OBDFusion.Extensions;

namespace OBDFusion.Pages.Settings;

public sealed class PreferencePage : IEnumerable<PreferenceCategory>
{
    private readonly string title;
    private readonly List<PreferenceCategory> categories = [];

    public PreferencePage(string title)
    {
        this.title = title;
    }

    public List<PreferenceCategory> Categories => categories;

    public void Add(PreferenceCategory category)
    {
        ArgumentNullException.ThrowIfNull(category);

        categories.Add(category);
    }

    IEnumerator<PreferenceCategory> IEnumerable<PreferenceCategory>.GetEnumerator() => categories.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => categories.GetEnumerator();
}
