// The game's scenes, as a node picks one; SceneIDs holds each one's scene name under the same name.
public enum ESceneIDs
{
	Intro,
	Login,
	Map,
	PVE,
	Cutscene,
}
