/*
 * ushort codes; Modification and Modified both have the value 1, so they compare equal.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    public enum EventPhase : ushort
    {
        Modification = 1,
        Modified = 1,
        Addition = 2,
        Removal = 3
    }
}
