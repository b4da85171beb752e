using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Settings;

public abstract class PreferenceContentPage : LifecycleContentPage
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void OnRefreshingPreferences()
    {
    }
}
