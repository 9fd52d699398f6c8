/*
 * Lists in-flight requests: each request start from SagaRequestHandler spawns an item keyed by
 * that request, and each finish removes the item and its key. Handlers are hooked in Start and
 * unhooked in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelRequests : MonoBehaviour {
    public Dictionary<SagaRequest, UIPanelRequestsItem> items;
    public UISpawner spawner;

    private void OnDestroy()
    {
        SagaRequestHandler.Instance.OnRequestStarted -= new RequestStartedDelegate(this.OnRequestStarted);
        SagaRequestHandler.Instance.OnRequestFinished -= new RequestFinishedDelegate(this.OnRequestFinished);
    }

    private void OnRequestFinished(SagaRequest request)
    {
        UIPanelRequestsItem item;
        // Finishes for requests with no item, such as ones started before Start ran, are ignored.
        if (this.items.TryGetValue(request, out item))
        {
            this.spawner.remove(item.gameObject);
            this.items.Remove(request);
        }
    }

    private void OnRequestStarted(SagaRequest request)
    {
        UIPanelRequestsItem item = this.spawner.spawn<UIPanelRequestsItem>(true);
        item.initWithTitle(request);
        // Indexer assignment overwrites instead of throwing when the same request starts again.
        this.items[request] = item;
    }

    private void Start()
    {
        this.items = new Dictionary<SagaRequest, UIPanelRequestsItem>();
        SagaRequestHandler.Instance.OnRequestStarted += new RequestStartedDelegate(this.OnRequestStarted);
        SagaRequestHandler.Instance.OnRequestFinished += new RequestFinishedDelegate(this.OnRequestFinished);
    }
}
