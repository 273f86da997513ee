namespace Talrilia.EllaRix.SoftwinAPI
{
    /// <summary>
    /// Lists the API types available for data exchange
    /// </summary>
    public enum SoftwinAPIType
    {
        /// <summary>
        /// As the only member, this is also the default value of any SoftwinAPIType.
        /// </summary>
        SolnovanExternalLinkAPI
    }
}
