namespace ZenvoRix
{
    /// <summary>
    /// Receives the clicks (touches released before they became a drag) that a ClickTransferer
    /// below it passes up.
    /// </summary>
    public interface IClickReceiver
    {
        void ReceiveClick(DPTouch touch);
    }
}
