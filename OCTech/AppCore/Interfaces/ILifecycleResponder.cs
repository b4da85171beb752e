namespace OCTech.AppCore.Interfaces;

/// <summary>
/// A view model that follows its page: set up when it is shown, torn down when it is left, and told when it gains or loses focus.
/// </summary>
public interface ILifecycleResponder
{
    /// <summary>Called when the page is shown.</summary>
    void OnSetup();

    /// <summary>Called when the page is left.</summary>
    void OnTearDown();

    /// <summary>Called when the page gains focus.</summary>
    void OnFocused();

    /// <summary>Called when the page loses focus.</summary>
    void OnLostFocus();
}
