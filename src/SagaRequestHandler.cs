// Sends SagaRequests to the game server and tells listeners when each starts and finishes; a failed one opens the
// scene's network-error panel, the dialog with this popUpId.
public class SagaRequestHandler
{
	public const string NetworkErrorPopUpId = "popUpNetworkError";

	static SagaRequestHandler instance;

	public event RequestStartedDelegate OnRequestStarted;
	public event RequestFinishedDelegate OnRequestFinished;

	public static SagaRequestHandler Instance {
		get {
			if (instance == null) {
				instance = new SagaRequestHandler ();
			}
			return instance;
		}
	}

	public void Send (SagaRequest request, AE.voidOutput callback)
	{
		request.status = SagaRequest.Status.Running;
		if (OnRequestStarted != null) {
			OnRequestStarted (request);
		}
		GameServer.Send (request, output => {
			request.output = output;
			if (request.status == SagaRequest.Status.Failed) {
				PanelManager.showAllDialogs (NetworkErrorPopUpId);
			}
			if (OnRequestFinished != null) {
				OnRequestFinished (request);
			}
			if (callback != null) {
				callback (output);
			}
		});
	}
}
