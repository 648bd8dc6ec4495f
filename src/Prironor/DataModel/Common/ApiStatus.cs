namespace Prironor.DataModel.Common
{
    /// <summary>The state of a connection to the counter.</summary>
    public enum ApiStatus
    {
        DisConnected,
        Connected
    }
}
