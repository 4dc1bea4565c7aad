/*
 * Builds an IEvent from a type string; CanDispatch tests a namespace and a type.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;

    public interface IEventFactory
    {
        IEvent CreateEvent(string eventType);
        bool CanDispatch(string namespaceUri, string type);
    }
}
