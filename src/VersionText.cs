/*
 * On Start, sets the attached Text to "Version " followed by the build version.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {
    private void Start()
    {
        base.GetComponent<Text>().text = string.Format("Version {0}", PlayerInfo.sharedInstance.BuildVersion);
    }
}
