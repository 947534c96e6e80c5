namespace IDWedgePro
{
    /// <summary>
    /// Stands for the hidden values that guard IDScanner.sdf and the stored share passwords. Those
    /// values are not reproduced here: the database opens without a password part, and a stored
    /// password is handed on as it is stored.
    /// </summary>
    public static class PinHandler
    {
        /// <summary>
        /// The connection string part that opens IDScanner.sdf.
        /// </summary>
        public static string GetBpVal()
        {
            return string.Empty;
        }

        /// <summary>
        /// The password that a stored value stands for.
        /// </summary>
        public static string GetPval(string stored)
        {
            return stored ?? string.Empty;
        }
    }
}
