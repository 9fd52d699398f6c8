/*
 * Four comparison kinds for the Ai namespace, separate from TriggerSystem.Operation.
 */
namespace Ai
{
    public enum Operation
    {
        Is,
        IsNot,
        IsGreater,
        IfLess
    }
}
