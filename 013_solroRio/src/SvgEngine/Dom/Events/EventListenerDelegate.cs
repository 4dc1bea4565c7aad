/*
 * Listener type that IEventTarget adds and removes; it receives one IEvent.
 */
namespace SvgEngine.Dom.Events
{
    public delegate void EventListenerDelegate(SvgEngine.Dom.Events.IEvent evt);
}
