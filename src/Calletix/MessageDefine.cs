namespace Calletix{
    /// <summary>
    /// Message names for MessageDispatcher; the value is the literal the senders use.
    /// </summary>
    public static class MessageDefine{
        public const string OnUIOptionClose = "OnUIOptionClose";
    }
}
