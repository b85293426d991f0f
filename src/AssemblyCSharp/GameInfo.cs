namespace AssemblyCSharp
{
    /// <summary>
    /// The role and product details handed to the publisher SDK for its records and payments.
    /// </summary>
    public class GameInfo
    {
        public string LtJoyId;
        public string LtAppId;
        public string AppName;
        public string RoleName;
        public string RoleId;
        public string RolePartyName;
        public string RolePartyId;
        public string LtInstantAlias;
        public string LtInstantId;
        public string ProductId;
        public string ProductName;
        public string ProductDescript;
        public string MoneyAmount;
        public string LtReserve;
        public string AppExt1;
        public string AppExt2;
    }
}
