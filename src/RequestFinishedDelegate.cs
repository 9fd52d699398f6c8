/// <summary>
/// A void callback that takes the finished SagaRequest as its only argument.
/// </summary>
public delegate void RequestFinishedDelegate (SagaRequest request);
