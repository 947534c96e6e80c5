namespace IDWedgePro
{
    /// <summary>
    /// The user name and password for a network share.
    /// </summary>
    public class BasicCredentials
    {
        public string User { get; set; }

        public string Pass { get; set; }
    }
}
