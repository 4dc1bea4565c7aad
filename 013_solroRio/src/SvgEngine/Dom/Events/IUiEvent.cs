/*
 * Keyboard-style event built on IEvent and o: it reports a key identifier, a p location and five
 * modifier flags. InitKeyboardEvent takes type, bubbling, cancelable and an IViewA view, then
 * those same fields in the same order; InitKeyboardEventNS adds a leading namespace.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;

    public interface IUiEvent : o, IEvent
    {
        [SpecialName]
        string KeyIdentifier();
        [SpecialName]
        p KeyLocation();
        [SpecialName]
        bool CtrlKey();
        [SpecialName]
        bool ShiftKey();
        [SpecialName]
        bool AltKey();
        [SpecialName]
        bool MetaKey();
        [SpecialName]
        bool AltGraphKey();
        void InitKeyboardEvent(string type, bool canBubble, bool cancelable, SvgEngine.Dom.Views.IViewA view, string keyIdentifier, p keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey);
        void InitKeyboardEventNS(string namespaceUri, string type, bool canBubble, bool cancelable, SvgEngine.Dom.Views.IViewA view, string keyIdentifier, p keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey);
    }
}
