/// <summary>
/// Receives the answer a PanelDialog passes to callPanelOnResult.
/// </summary>
public delegate void PanelResultHandler (DialogResult result);
