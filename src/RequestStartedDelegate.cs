/// <summary>
/// A void callback that takes the started SagaRequest as its only argument.
/// </summary>
public delegate void RequestStartedDelegate (SagaRequest request);
