// Sends SagaRequests to the game server and tells listeners when each starts and finishes.
public class SagaRequestHandler
{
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
			if (OnRequestFinished != null) {
				OnRequestFinished (request);
			}
			if (callback != null) {
				callback (output);
			}
		});
	}
}
