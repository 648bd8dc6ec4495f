namespace Prironor.Main.Model
{
    /// <summary>The state of the sign-in to the counter.</summary>
    public enum ConnectStateFlag
    {
        DisConnected,
        Connecting,
        Connected
    }
}
