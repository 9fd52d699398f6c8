/*
 * Enumerates the kinds of value a trigger can set.
 */
namespace TriggerSystem
{
    public enum SetValueId
    {
        /// <summary>
        /// Being -1 makes AllianceStatus zero.
        /// </summary>
        None = -1,
        AllianceStatus,
        CountdownTimer,
        Deaths,
        DoodadState,
        Invincibility,
        MissionObjective,
        NextScenario,
        Resources,
        Points,
        Switch
    }
}
