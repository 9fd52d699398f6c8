/// <summary>
/// Five achievement identifier strings kept as const fields, so every use is inlined as a literal
/// at compile time.
/// </summary>
public static class GPSSids
{
    public const string achievement_achievement_5 = "ACHIEVEMENT_ID_5";
    public const string achievement_achievement_1 = "ACHIEVEMENT_ID_1";
    public const string achievement_achievement_2 = "ACHIEVEMENT_ID_2";
    public const string achievement_achievement_3 = "ACHIEVEMENT_ID_3";
    public const string achievement_achievement_4 = "ACHIEVEMENT_ID_4";
    

};
