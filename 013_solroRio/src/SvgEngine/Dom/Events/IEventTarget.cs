/*
 * AddEventListener and RemoveEventListener take a type, an EventListenerDelegate and a capture
 * flag. The NS forms add a leading namespace, and only AddEventListenerNS also takes an eventGroup
 * object. DispatchEvent returns a bool, while WillTriggerNS and HasEventListenerNS query by
 * namespace and type.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;

    public interface IEventTarget
    {
        void AddEventListener(string type, SvgEngine.Dom.Events.EventListenerDelegate listener, bool useCapture);
        void RemoveEventListener(string type, SvgEngine.Dom.Events.EventListenerDelegate listener, bool useCapture);
        bool DispatchEvent(SvgEngine.Dom.Events.IEvent evt);
        void AddEventListenerNS(string namespaceUri, string type, SvgEngine.Dom.Events.EventListenerDelegate listener, bool useCapture, object eventGroup);
        void RemoveEventListenerNS(string namespaceUri, string type, SvgEngine.Dom.Events.EventListenerDelegate listener, bool useCapture);
        bool WillTriggerNS(string namespaceUri, string type);
        bool HasEventListenerNS(string namespaceUri, string type);
    }
}
