/*
 * Event contract: accessors report the type, namespace, target and current target, an
 * EventCategory phase, bubbling, cancelable and default-prevented flags, and a DateTime stamp.
 * InitEvent and InitEventNS take type, bubbling and cancelable values, the latter with a namespace
 * first. PreventDefault and the two stop calls take nothing.
 */
namespace SvgEngine.Dom.Events
{
    using System;
    using System.Runtime.CompilerServices;

    public interface IEvent
    {
        [SpecialName]
        string Type();
        [SpecialName]
        IEventTarget Target();
        [SpecialName]
        IEventTarget CurrentTarget();
        [SpecialName]
        EventCategory Phase();
        [SpecialName]
        bool Bubbles();
        [SpecialName]
        bool Cancelable();
        [SpecialName]
        DateTime Timestamp();
        [SpecialName]
        string NamespaceUri();
        [SpecialName]
        bool DefaultPrevented();
        [SpecialName]
        bool IsCustom();
        void StopPropagation();
        void StopImmediatePropagation();
        void InitEvent(string eventType, bool canBubble, bool cancelable);
        void InitEventNS(string namespaceUri, string eventType, bool canBubble, bool cancelable);
        void PreventDefault();
    }
}
