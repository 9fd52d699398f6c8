// The layers sound effects play on, one source each.
public enum SoundLayers
{
	SFX,
	Interface
}
