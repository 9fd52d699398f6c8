/// <summary>
/// Callback signature for overlay fades; it receives the fade's tag.
/// </summary>
public delegate void OverlayFadeCallback(string fadeTag);
