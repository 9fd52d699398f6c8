/*
 * Declares only a private screenshot counter field.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
	int screenshotCount;
}
