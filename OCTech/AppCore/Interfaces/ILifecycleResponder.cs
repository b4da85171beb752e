/*
 * Four callbacks for setup, teardown, gaining focus and losing focus.
 */
namespace OCTech.AppCore.Interfaces;

public interface ILifecycleResponder
{
    void OnSetup();

    void OnTearDown();

    void OnFocused();

    void OnLostFocus();
}
