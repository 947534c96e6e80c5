using System.Collections.Generic;

namespace IDWedgePro
{
    /// <summary>
    /// Maps parsed documents onto the field keys that the form, the formulas and the data files read.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Every key a scan's field dictionary holds.
        /// </summary>
        public static readonly string[] FieldKeys =
        {
            "State", "City", "Address", "FirstName", "MidName", "LastName", "Title", "Zipcode", "DOB", "DOBMMDD",
            "DOBYEAR", "Exp", "Ht", "Wt", "Sex", "Hair", "Eye", "Class", "Restrict", "Endors", "ID", "Rank",
            "Country", "Address2", "Issued", "Race"
        };

        public static Dictionary<string, string> EmptyFields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string key in FieldKeys)
            {
                fields[key] = "";
            }
            return fields;
        }

        /// <summary>
        /// The passport number stands as the ID, the nationality as the country; DOB is MMDDYYYY
        /// and Exp YYYYMMDD, as the reader's data callback builds them.
        /// </summary>
        public Dictionary<string, string> MRZProcess(PassportData data)
        {
            Dictionary<string, string> fields = EmptyFields();
            fields["FirstName"] = data.FirstName ?? "";
            fields["MidName"] = data.MiddleName ?? "";
            fields["LastName"] = data.LastName ?? "";
            fields["DOB"] = data.DateOfBirth ?? "";
            fields["DOBMMDD"] = data.DateOfBirthMMDD ?? "";
            fields["DOBYEAR"] = data.DateOfBirthYYYY ?? "";
            fields["Exp"] = data.ExpirationDate ?? "";
            fields["Issued"] = data.DateOfIssue ?? "";
            fields["Sex"] = data.Sex ?? "";
            fields["Country"] = data.Nationality ?? "";
            fields["ID"] = data.PassportNumber ?? "";
            fields["Class"] = data.DocumentClassCode ?? "";
            return fields;
        }
    }
}
