using UnityEngine;
using UnityEngine.UI;

using Saga;
using Saga.Database;

/// <summary>
/// A unit icon with its own spawner for that unit's action text lines.
/// </summary>
public class UILogUnitActionsItem : UILogUnitItem 
{
	public UISpawner spawnerActions;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

}
