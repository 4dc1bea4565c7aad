/*
 * Phase codes 1 to 3, returned by IEvent.Phase; zero has no name.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    public enum EventCategory
    {
        CapturingPhase = 1,
        AtTarget = 2,
        BubblingPhase = 3
    }
}
