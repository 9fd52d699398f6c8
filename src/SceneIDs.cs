// The scene names, one field for each ESceneIDs member (nodes look them up by that name).
public static class SceneIDs
{
	public static string Intro = "Intro";
	public static string Login = "Login";
	public static string Map = "Map";
	public static string PVE = "PVE";
	public static string Cutscene = "Cutscene";
}
