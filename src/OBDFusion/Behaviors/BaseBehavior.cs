/*
 * Holds the element a behavior is attached to in View, setting it on attach and clearing it on
 * detach. On attach it also gives the behavior the view's binding context when the behavior has
 * none of its own. Subclasses that override the attach and detach hooks must call the base
 * versions so View stays set while attached. The binding context is copied once at attach, and
 * later changes on the view are not followed here.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace OBDFusion.Behaviors;

public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView View { private set;[MethodImpl(MethodImplOptions.NoInlining)]
        get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        AssignViewAndBindingContext(bindable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDetachingFrom(TView bindable)
    {
        base.OnDetachingFrom(bindable);
        UnassignViewAndBindingContext(bindable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void TrySetBindingContextToAttachedViewBindingContext()
    {
        // Nothing happens when there is no view or the view has no binding context yet.
        if (View is { BindingContext: { } })
        {
            // We only set the binding context if this behaviour doesn't have one set
            if (BindingContext == null)
            {
                BindingContext = View.BindingContext;
            }
            else if (BindingContext != View.BindingContext)
            {
                Debug.WriteLine("BindingContext of behaviour does not match binding context of view. This may be intended but is worth checking!");
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void TryRemoveBindingContext()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void AssignViewAndBindingContext(TView view)
    {
        View = view;
        TrySetBindingContextToAttachedViewBindingContext();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UnassignViewAndBindingContext(TView view)
    {
        TryRemoveBindingContext();
        View = null;
    }
}
