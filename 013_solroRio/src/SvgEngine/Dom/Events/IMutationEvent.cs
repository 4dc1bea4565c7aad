/*
 * Adds two flags and InitMutationEvent, which takes a related target and a ushort change code, to
 * IEvent.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;

    public interface IMutationEvent : IEvent
    {
        [SpecialName]
        bool HasRelatedTarget();
        [SpecialName]
        bool IsAttributeChange();
        void InitMutationEvent(IEventTarget relatedTarget, ushort change);
    }
}
