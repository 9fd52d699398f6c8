using UnityEngine;

public enum DeviceResult
{
    Busy, // equipped item is being used
    Use, // do not toggle item like a potion
    Toggle, // do not produce effects when just equipping, only toggle the state on and off
    Incomplete,
    Inactive
}

public enum DeviceState
{
    Disabled,
    Enabled
}

/// <summary>
/// Use and Toggle share names with DeviceResult members but are a separate enum with their own
/// values.
/// </summary>
public enum DeviceType
{
    Use, Toggle
}
