/*
 * Trigger-system enums for action results, action and condition kinds, locations, comparison
 * operators and resource types. ActionType, ConditionType, Locations and Operation pin explicit
 * integer values, so inserting or reordering members does not shift the existing numbers.
 */
namespace TriggerSystem
{
    /// <summary>
    /// None is 0, so an unset ActionResult reads as None.
    /// </summary>
    public enum ActionResult
    {
        None,
        Failed,
        Finished,
        Running
    }

    /// <summary>
    /// Numbered 0 to 33 without gaps; CenterView is the default value.
    /// </summary>
    public enum ActionType
    {
        CenterView       = 0,
        Comment          = 1,
        CreateUnits      = 2,
        CreateUnitsWithProperties = 3,
        Defeat           = 4,
        DisplayTextMessage = 5,
        Draw             = 6,
        GiveUnitsToPlayer = 7,
        KillUnit         = 8,
        KillUnitsAtLocation = 9,
        LeaderBoard      = 10,
        LeaderBoardComputerPlayers = 11,
        MinimapPing      = 12,
        ModifyUnit       = 13,
        CenterLocation   = 14,
        MoveUnits        = 15,
        MuteUnitSpeech   = 16,
        Order            = 17,
        PauseGame        = 18,
        PauseTimer       = 19,
        PlayWav          = 20,
        PreserveTrigger  = 21,
        RemoveUnit       = 22,
        RemoveUnitsAtLocation = 23,
        RunAIScript      = 24,
        RunAIScriptAtLocation = 25,
        Set              = 26,
        TalkingPortrait  = 27,
        Transmission     = 28,
        UnmuteUnitSpeech = 29,
        UnpauseGame      = 30,
        UnpauseTimer     = 31,
        Victory          = 32,
        Wait             = 33
    }

    /// <summary>
    /// Never is 0, so a default ConditionType never holds.
    /// </summary>
    public enum ConditionType
    {
        Never         = 0,
        Accumulate    = 1,
        Always        = 2,
        Bring         = 3,
        Command       = 4,
        CommandTheLeast = 5,
        CommandTheLeastAt = 6,
        CommandTheMost  = 7,
        CommandTheMostAt = 8,
        CountdownTimer  = 9,
        Deaths          = 10,
        ElapsedTime     = 11,
        HighestScore    = 12,
        Kill            = 13,
        LeastKills      = 14,
        LowestResources = 15,
        MostKills       = 16,
        MostResources   = 17,
        Opponnents      = 18
    }

    /// <summary>
    /// Specific and Any are separate from the four colored entries; None is the default.
    /// </summary>
    public enum Locations
    {
        None = 0,
        Cyan = 1,
        Red  = 2,
        Blue = 3,
        Orange = 4,
        Specific = 5,
        Any = 6
    }

    /// <summary>
    /// A separate type from Ai.Operation and DialogConditionOperator despite the overlapping names;
    /// Equal is 0 here, and Different covers the not-equal case.
    /// </summary>
    public enum Operation
    {
        Equal          = 0,
        Greater        = 1,
        GreaterOrEqual = 2,
        Less           = 3,
        LessOrEqual    = 4,
        Different      = 5
    }

    /// <summary>
    /// None is the default; only two real resource kinds follow.
    /// </summary>
    public enum ResourceType
    {
        None,
        Connections,
        Intel
    }
}
