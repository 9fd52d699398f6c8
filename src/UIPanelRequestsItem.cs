/*
 * List row showing a request's runtime type name, with a checkbox visible only if the request's
 * status was Finished at init time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelRequestsItem : MonoBehaviour {
    public GameObject objectCheckbox;
    public SagaRequest request;
    public Text textTitle;

    public void initWithTitle(SagaRequest request)
    {
        this.request = request;
        this.textTitle.text = request.GetType().Name;
        this.objectCheckbox.SetActive(request.status == SagaRequest.Status.Finished);
    }
}
