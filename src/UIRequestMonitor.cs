/*
 * Shows the popup dialog whenever SagaRequestHandler reports that a request started and hides it
 * when one finishes. It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class UIRequestMonitor : MonoBehaviour {
    public PanelPopUpHelper panel;

    private void UIRequestMonitor_OnRequestFinished(SagaRequest request)
    {
        this.panel.hideDialog();
    }

    private void UIRequestMonitor_OnRequestStarted(SagaRequest request)
    {
        this.panel.showDialog();
    }

    private void OnDestroy()
    {
        // Unhooking keeps the handler's events from calling this component after it is destroyed.
        SagaRequestHandler.Instance.OnRequestStarted -= new RequestStartedDelegate(this.UIRequestMonitor_OnRequestStarted);
        SagaRequestHandler.Instance.OnRequestFinished -= new RequestFinishedDelegate(this.UIRequestMonitor_OnRequestFinished);
    }

    private void Start()
    {
        SagaRequestHandler.Instance.OnRequestStarted += new RequestStartedDelegate(this.UIRequestMonitor_OnRequestStarted);
        SagaRequestHandler.Instance.OnRequestFinished += new RequestFinishedDelegate(this.UIRequestMonitor_OnRequestFinished);
    }
}
