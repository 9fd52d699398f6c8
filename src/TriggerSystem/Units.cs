/*
 * Lists unit types; None is zero and so the default value.
 */
namespace TriggerSystem
{
    public enum Units
    {
        None,
        Node,
        Terminal,
        Supply,
        Any
    }
}
