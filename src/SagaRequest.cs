using System;
using System.Collections.Generic;

// One call to the game server: its modes, its inputs and how far it got.
public class SagaRequest
{
	public enum Status
	{
		Waiting,
		Running,
		Finished,
		Failed
	}

	[Flags]
	public enum Options
	{
		None = 0,
		Cache = 1
	}

	public Status status = Status.Waiting;
	public List<AE.RequestMode> modes;
	public Dictionary<AE.InputParam, object> inputs;
	public Options options;

	public SagaRequest (List<AE.RequestMode> modes, Dictionary<AE.InputParam, object> inputs, Options options)
	{
		this.modes = modes;
		this.inputs = inputs;
		this.options = options;
	}
}
