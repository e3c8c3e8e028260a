namespace TorbeRo.Box.Product
{
    /// <summary>
    /// Fixed facts of the product.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Owner ID of this product at the MBS service (text of a Guid).
        /// </summary>
        public const string SGOwnerID = "5c1f9e52-7d1a-4b8e-9a35-2f0d6c7e4b11";

        /// <summary>
        /// Name of the product's folder in the user's application-data folder.
        /// </summary>
        public const string ProductSettingsFolder = "TorbeRo Box";

        public const string CopyrightText = "Copyright \u00a9 TorbeRo. All rights reserved.";
    }
}
