/*
 * Dialog that adds nothing of its own to PanelDialog.
 */
using Saga;
using Saga.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelLeaveMenu : PanelDialog
{}
