namespace ConnectedCustomer.Model
{
    /// <summary>
    /// Azure Subsctiptions
    /// </summary>
    public enum AzureSubscription
    {
        /// <summary>
        /// Dev is zero and the default; Local is last, with value 4.
        /// </summary>
        Dev,
        QA,
        Staging,
        Prod,
        Local
    }
}
