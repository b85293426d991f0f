namespace AssemblyCSharp
{
    /// <summary>
    /// The payment channel whose charge table prices the products.
    /// </summary>
    public enum ChannelChargeType
    {
        DEFAULT
    }
}
