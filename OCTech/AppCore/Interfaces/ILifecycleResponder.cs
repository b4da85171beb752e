namespace OCTech.AppCore.Interfaces;

/// <summary>A view model that follows its page: set up when it is shown, torn down when it is left, and told when it gains or loses focus.</summary>
public interface ILifecycleResponder
{
    void OnSetup();

    void OnTearDown();

    void OnFocused();

    void OnLostFocus();
}
