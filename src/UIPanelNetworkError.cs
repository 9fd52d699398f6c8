/// <summary>
/// Dialog that hides itself on any panel result. It subscribes to OnPanelResult when opened and
/// unsubscribes when closed, so handlers do not pile up.
/// </summary>
public class UIPanelNetworkError : PanelDialog
{
    private void UIPanelNetworkError_OnPanelResult(DialogResult result)
    {
        base.hide();
    }

    public override void OnClosed()
    {
        base.OnPanelResult -= new PanelResultHandler(this.UIPanelNetworkError_OnPanelResult);
        base.OnClosed();
    }

    public override void OnOpenned()
    {
        base.OnOpenned();
        base.OnPanelResult += new PanelResultHandler(this.UIPanelNetworkError_OnPanelResult);
    }
}
