/*
 * Debug probe that prints which of left Control and V started. Once order records that key,
 * further Control holds or V presses print both key states every frame.
 */
using UnityEngine;

public class TestInput : MonoBehaviour {

    /// <summary>
    /// -1 before any key, 0 after Control, 1 after V.
    /// </summary>
    int order=-1;

	void Start () {
	
	}
	
	void Update () {
        if (Input.GetKey(KeyCode.LeftControl) && order!=0)
        {
            print("hold control");
            order = 0;
        }
        else
        if (Input.GetKeyDown(KeyCode.V) && order!=1)
        {
            print("press V");
            order = 1;
        }
        else if(Input.GetKey(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.V))
        {
            print("Control : " + Input.GetKey(KeyCode.LeftControl) + " , V: " + Input.GetKey(KeyCode.V));
        }
	}
}
