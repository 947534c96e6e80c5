namespace IDWedgePro
{
    /// <summary>
    /// The fields of a passport's machine readable zone, as the reader's data callback fills them.
    /// </summary>
    public class PassportData
    {
        public string OriginalMRZ { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string DateOfBirthMMDD { get; set; }
        public string DateOfBirthYYYY { get; set; }
        public string ExpirationDate { get; set; }
        public string DateOfIssue { get; set; }
        public string Sex { get; set; }
        public string Nationality { get; set; }
        public string PassportNumber { get; set; }
        public string PlaceOfIssue { get; set; }
        public string DocumentClassCode { get; set; }

        /// <summary>
        /// True once a machine readable zone has been read into this object.
        /// </summary>
        public bool HasData()
        {
            return !string.IsNullOrEmpty(OriginalMRZ);
        }
    }
}
