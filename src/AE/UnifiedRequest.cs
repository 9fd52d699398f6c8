using System.Collections.Generic;

namespace AE
{
	// Collects the modes and inputs of one server call; Send hands them on as one SagaRequest and starts anew.
	public class UnifiedRequest
	{
		static UnifiedRequest instance;

		List<RequestMode> modes = new List<RequestMode> ();
		Dictionary<InputParam, object> inputs = new Dictionary<InputParam, object> ();

		public static UnifiedRequest Instance {
			get {
				if (instance == null) {
					instance = new UnifiedRequest ();
				}
				return instance;
			}
		}

		public SagaRequest.Options Options { get; set; } = SagaRequest.Options.Cache;

		public UnifiedRequest AppendRequest (params RequestMode[] modes)
		{
			this.modes.AddRange (modes);
			return this;
		}

		public UnifiedRequest AppendInputField (InputParam param, object value)
		{
			inputs [param] = value;
			return this;
		}

		public void Send (voidOutput callback)
		{
			SagaRequest request = new SagaRequest (modes, inputs, Options);
			modes = new List<RequestMode> ();
			inputs = new Dictionary<InputParam, object> ();
			Options = SagaRequest.Options.Cache;
			// a failed request has no answer to hand on: the network-error panel tells of it
			SagaRequestHandler.Instance.Send (request, output => {
				if (request.status != SagaRequest.Status.Failed && callback != null) {
					callback (output);
				}
			});
		}
	}
}
