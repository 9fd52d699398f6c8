/*
 * Lists trigger states; an unset TriggerState reads as None, which is zero.
 */
namespace TriggerSystem
{
    public enum TriggerState
    {
        None,
        Started,
        Running,
        Finished
    }
}
