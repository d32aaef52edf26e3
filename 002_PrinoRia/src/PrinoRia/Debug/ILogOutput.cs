namespace PrinoRia.Debug
{
    #region Interface
    //--------------------------------------------------------------------------------------
    /// 
    /// <summary>
    ///   Interface for a log message printer
    /// </summary>
    /// 
    /// <history>
    ///   <revision release="2.4.1.30276" date="09-10-2019">
    ///     Created
    ///   </revision>
    /// </history>
    interface ILogOutput
    {
        /// <summary>
        /// Event-handler signature, so implementations can be subscribed directly to an event
        /// carrying V3sLogEventArgs.
        /// </summary>
        void OnPrintMessage(object sender, V3sLogEventArgs args);
    }
    #endregion
}
