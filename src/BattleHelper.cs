using UnityEngine;

// The battle scene's parts that others reach through SceneBattle: its camera.
public class BattleHelper : MonoBehaviour
{
	public Camera battleCamera;
}
