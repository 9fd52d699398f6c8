// The sets of art ResourcesLoader loads from, one folder each.
public enum ResourcesLoaderType
{
	CommonsMilestoneAssets,
	CommonsMilestoneAssets_battle
}
