namespace TriggerSystem
{
    public enum SetValueId
    {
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
