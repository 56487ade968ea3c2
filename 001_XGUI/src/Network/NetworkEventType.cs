namespace Network
{
    /// <summary>
    /// The events a NetworkInterface raises through its NetworkEvent queue.
    /// </summary>
    public enum NetworkEventType
    {
        CONNECT,
        DISCONNECTED,
        ERROR,
        // Raised by the receiver, the sender and the reader when the connection has to be closed; the interface then
        // closes the socket and raises DISCONNECTED with the same error.
        __DISCONNECTEINTERNAL,
    }
}
