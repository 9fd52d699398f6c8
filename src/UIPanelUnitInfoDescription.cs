/*
 * Treats a pointer press as a tap unless OnMoved runs between down and up; only a tap calls
 * showUnitStats on panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIPanelUnitInfoDescription : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler {
  

    public bool moved;
    public UIPanelMonsterInfo panel;

    public void OnMoved(Vector2 ofs)
    {
        this.moved = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.moved = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!this.moved)
        {
            this.panel.showUnitStats();
        }
    }
}
