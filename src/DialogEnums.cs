/// <summary>
/// Enums used by dialogs for conditions, repeat counts, triggers and display modes.
/// </summary>
public enum DialogConditionOperator { Equal, Less, LessOrEqual, GreaterOrEqual, Greater, Not };
public enum DialogRepeatCount { Never, Once, Always };

/// <summary>
/// Always = 0 gives Always the same value as None, so Crit continues at 1.
/// </summary>
public enum DialogTrigger { None, Always = 0, Crit, Blocked, Evaded, Damage, Use, Death, Revive, Skip, Swap, Start, Select, Cast, Turn, Charge, Finished, PopUp, CantCastOnSelected, Deselect };
public enum DialogShowOptions { Default, Exclusive, Overlay };
