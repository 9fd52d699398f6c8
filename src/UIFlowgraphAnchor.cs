using UnityEngine;
using UnityEngine.UI;

public class UIFlowgraphAnchor : MonoBehaviour {

	/// <summary>
	/// Set by UIFlowgraphNode when this anchor is spawned.
	/// </summary>
	public Text textTitle;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
