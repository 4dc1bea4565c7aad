/*
 * Two-state flag: None is zero and the default, Set is one.
 */
namespace SvgEngine.Dom.Events
{
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    public enum EventFlag
    {
        None = 0,
        Set = 1
    }
}
