/*
 * Lists team values; a default Team is None, its zero value.
 */
namespace TriggerSystem
{
    public enum Team
    {
        None,
        Cyan,
        Red,
        Any
    }
}
