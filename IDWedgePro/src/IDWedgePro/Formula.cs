using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace IDWedgePro
{
    /// <summary>
    /// Builds keystroke output from a formula: items separated by "#;#", each item a field code
    /// optionally followed by up to three space-separated commands. Items shaped like "[...]" are
    /// taken as literal text and skip command parsing.
    /// </summary>
    public class Formula
    {
        // The formula separator is used to split the formula into different elements.
        private string _formulaSeparator = "#;#";

        // If set to a number greater than zero the part of the input data stream is removed from the driver license credit card track 1.
        private int _creditCardPrefixLength = -1;

        // If set to a number greater than zero the part of the input data stream is removed from the custom magnetic track 1.
        private int _customMagneticPrefixLength = -1;

        /// <summary>
        /// Sets the credit card prefix length.
        /// </summary>
        public int CreditCardPrefixLength { set { this._creditCardPrefixLength = value; } }

        /// <summary>
        /// Sets the custom magnetic prefix length.
        /// </summary>
        public int CustomMagneticPrefixLength { set { this._customMagneticPrefixLength = value; } }

        #region HandleSubstring

        /// <summary>
        /// Handles the processing of the substring identifiers (LX, RX, MX,Y).
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="substringIdentifier">substring identifier</param>
        /// <returns>result</returns>
        private string HandleSubstring(string value, string substringIdentifier)
        {
            int number = 0; // this is the value of the number of characters to use

            // Left substring
            if (substringIdentifier.StartsWith("L"))
            {
                // The digits after "L" are the count; a non-numeric count such as "LC" never
                // reaches here because LC is matched earlier in HandleFieldProcessing. A text
                // shorter than the count is returned unchanged, e.g. "L5" on "Ann" gives "Ann".
                number = int.Parse(substringIdentifier.Substring(1));
                // Only apply the substring if the value of the original text is longer than the specified length.
                if (value.Length >= number)
                {
                    value = value.Substring(0, number);
                }
            }

            // Right substring
            else if (substringIdentifier.StartsWith("R"))
            {
                number = int.Parse(substringIdentifier.Substring(1));
                // Only apply the substring if the value of the original text is longer than the specified length.
                if (value.Length >= number)
                {
                    // Keeps the last characters, e.g. "R4" on "123456789" gives "6789".
                    value = value.Substring(value.Length - number, number);
                }
            }

            // Middle substring
            else if (substringIdentifier.StartsWith("M"))
            {
                // Format is "Mstart,length" with a zero-based start, e.g. "M2,3" on "ABCDEFG"
                // gives "CDE". Both parts must parse as integers or int.Parse throws.
                substringIdentifier = substringIdentifier.Substring(1); // Removes the "M" from the beginning of the line
                string[] values = substringIdentifier.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                int index = int.Parse(values[0]);
                number = int.Parse(values[1]);
                // Only apply the substring if the original text is longer than the start index + the length
                if (index + number <= value.Length)
                {
                    // Only reached when the whole window fits, so "M5,4" on "ABCDEFG" returns the
                    // text unchanged instead of a partial cut.
                    value = value.Substring(index, number);
                }
            }

            return value;
        }

        #endregion

        #region HandleNoneValues

        /// <summary>
        /// Handles the none values for the <see cref="HandleFieldProcessing"/> method.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="originalValue">original value</param>
        /// <returns>result</returns>
        private string HandleNoneValues(string value, string originalValue)
        {
            // If the none command (NU) was specified, handle the none function
            if (originalValue.Equals("none", StringComparison.InvariantCultureIgnoreCase))
            {
                // Blanks the field only when the untransformed field text is the word "none" in
                // any case; any other value passes through unchanged.
                return "";
            }

            return value;
        }

        #endregion

        #region HandleRemoveSpacesAndDashesValues

        /// <summary>
        /// Handles the remove spaces and dashes values for the <see cref="HandleFieldProcessing"/> method.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>result</returns>
        private string HandleRemoveSpacesAndDashesValues(string value)
        {
            // Only the plain space and hyphen characters are removed; tabs and other dash
            // characters stay.
            value = Regex.Replace(value, " ", ""); // remove spaces
            value = Regex.Replace(value, "-", ""); // remove dashes

            return value;
        }

        #endregion

        #region HandleFieldProcessing

        /// <summary>
        /// Handles the field processing.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="middle">middle</param>
        /// <param name="end">end</param>
        /// <param name="extra">extra</param>
        /// <returns>result</returns>
        private string HandleFieldProcessing(string value, string middle, string end, string extra)
        {
            // Take a copy of the original value in case we need to use it later on in the case of the NU operation.
            string originalValue = value;

            // Handle the middle command.
            if (!string.IsNullOrEmpty(middle))
            {
                // Lower characters
                if (middle.Equals("LC"))
                {
                    // Invariant casing keeps the output the same whatever the machine's culture
                    // is.
                    value = value.ToLowerInvariant();
                }
                // Upper characters
                else if (middle.Equals("UC"))
                {
                    value = value.ToUpperInvariant();
                }
                // Name sensitive case, not allowing anyones name to not be capitalized.
                else if (middle.Equals("FU"))
                {
                    // Empty words from repeated, leading or trailing spaces are dropped, so the
                    // words are joined again with single spaces. Names of six or more words fall
                    // through every branch and keep their original case.
                    string[] names = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    int count = names.Length;

                    if (count == 1)
                    {
                        // Example: "mCDONALD" becomes "Mcdonald"; every letter after the first is
                        // lowered.
                        value = value[0].ToString().ToUpperInvariant() + value.ToLowerInvariant().Substring(1);
                    }

                    if (count == 2)
                    {
                        string firstName = names[0];
                        string lastName = names[1];

                        firstName = firstName[0].ToString().ToUpperInvariant() + firstName.ToLowerInvariant().Substring(1);
                        lastName = lastName[0].ToString().ToUpperInvariant() + lastName.ToLowerInvariant().Substring(1);

                        value = firstName + " " + lastName;
                    }

                    if (count == 3)
                    {
                        string firstName = names[0];
                        string middleName = names[1];
                        string lastName = names[2];

                        firstName = firstName[0].ToString().ToUpperInvariant() + firstName.ToLowerInvariant().Substring(1);
                        middleName = middleName[0].ToString().ToUpperInvariant() + middleName.ToLowerInvariant().Substring(1);
                        lastName = lastName[0].ToString().ToUpperInvariant() + lastName.ToLowerInvariant().Substring(1);

                        value = firstName + " " + middleName + " " + lastName;
                    }

                    if (count == 4)
                    {
                        string firstName = names[0];
                        string middleName = names[1];
                        string middleName2 = names[2];
                        string lastName = names[3];

                        firstName = firstName[0].ToString().ToUpperInvariant() + firstName.ToLowerInvariant().Substring(1);
                        middleName = middleName[0].ToString().ToUpperInvariant() + middleName.ToLowerInvariant().Substring(1);
                        middleName2 = middleName2[0].ToString().ToUpperInvariant() + middleName2.ToLowerInvariant().Substring(1);
                        lastName = lastName[0].ToString().ToUpperInvariant() + lastName.ToLowerInvariant().Substring(1);

                        value = firstName + " " + middleName + " " + middleName2 + " " + lastName;
                    }

                    if (count == 5)
                    {
                        string firstName = names[0];
                        string middleName = names[1];
                        string middleName2 = names[2];
                        string middleName3 = names[3];
                        string lastName = names[4];

                        firstName = firstName[0].ToString().ToUpperInvariant() + firstName.ToLowerInvariant().Substring(1);
                        middleName = middleName[0].ToString().ToUpperInvariant() + middleName.ToLowerInvariant().Substring(1);
                        middleName2 = middleName2[0].ToString().ToUpperInvariant() + middleName2.ToLowerInvariant().Substring(1);
                        middleName3 = middleName3[0].ToString().ToUpperInvariant() + middleName3.ToLowerInvariant().Substring(1);
                        lastName = lastName[0].ToString().ToUpperInvariant() + lastName.ToLowerInvariant().Substring(1);

                        value = firstName + " " + middleName + " " + middleName2 + " " + middleName3 + " " + lastName;
                    }
                }
                // Substrings
                else if (middle.StartsWith("L") || middle.StartsWith("R") || middle.StartsWith("M"))
                {
                    // Checked after LC, UC and FU, so those exact codes are never read as
                    // substring commands.
                    value = this.HandleSubstring(value, middle);
                }
                // None
                else if (middle.Equals("NU"))
                {
                    // Compares against the value as it was before the middle command ran.
                    value = this.HandleNoneValues(value, originalValue);
                }
                // Remove spaces and dashes
                else if (middle.Equals("SD"))
                {
                    value = this.HandleRemoveSpacesAndDashesValues(value);
                }
            }

            // Handle the end command.
            if (!string.IsNullOrEmpty(end))
            {
                // Substrings
                if (end.StartsWith("L") || end.StartsWith("R") || end.StartsWith("M"))
                {
                    // The end command has no case conversion; it can only cut, blank or strip, and
                    // runs on the output of the middle command.
                    value = this.HandleSubstring(value, end);
                }
                // None
                else if (end.Equals("NU"))
                {
                    // Uses the original field text, so a substring taken earlier does not stop the
                    // "none" test from matching.
                    value = this.HandleNoneValues(value, originalValue);
                }
                // Remove spaces and dashes
                else if (end.Equals("SD"))
                {
                    value = this.HandleRemoveSpacesAndDashesValues(value);
                }
            }

            // The extra command allows only NU and SD; anything else is ignored.
            if (!string.IsNullOrEmpty(extra))
            {
                // None
                if (extra.Equals("NU"))
                {
                    value = this.HandleNoneValues(value, originalValue);
                }
                // Remove spaces and dashes
                else if (extra.Equals("SD"))
                {
                    value = this.HandleRemoveSpacesAndDashesValues(value);
                }
            }

            return value;
        }

        #endregion

        #region HandleSystemFields

        /// <summary>
        /// Handle the system fields.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="start">start</param>
        /// <param name="middle">middle</param>
        /// <param name="userID">user ID</param>
        /// <param name="serialNumber">serial number</param>
        /// <returns>result</returns>
        private string HandleSystemFields(string value, string start, string middle, string userID, string serialNumber)
        {
            // User ID
            if (start.Equals("UID"))
            {
                // UID and SSN replace whatever field text was computed, since system fields come
                // after field processing.
                value = userID;
            }
            // Serial Number
            else if (start.Equals("SSN"))
            {
                value = serialNumber;
            }
            // Date Time Format
            else if (start.Equals("DTF"))
            {
                if (!string.IsNullOrEmpty(middle))
                {
                    // The middle command is a .NET date/time format string, e.g. "yyyy-MM-dd". An
                    // invalid pattern throws FormatException.
                    value = DateTime.Now.ToString(middle);
                }
            }
            // Delays
            else if (start.StartsWith("\"Delay"))
            {
                // A "\"Delay 2 Secs\"" item becomes "DStart2DEnd"; the item text itself is used
                // because no field code matched it.
                value = "DStart" + value.Replace("\"Delay", string.Empty).Replace("Secs\"", string.Empty).Trim() + "DEnd";
            }
            // Date Time Format
            else if (start.Equals("DZF"))
            {
                if (!string.IsNullOrEmpty(middle))
                {
                    // The sortable "s" format is always "yyyy-MM-ddTHH:mm:ss", so splitting on '-'
                    // gives year, month and "ddTHH:mm:ss", e.g. "2024-03-07T15:04:09" gives yy
                    // "2024", mm "03", dd "07".
                    value = DateTime.Now.ToString("s");
                    myvalue = value.Split('-');
                    yy = myvalue[0];
                    mm = myvalue[1];
                    mydateTime = myvalue[2];
                    dd = mydateTime.Substring(0, 2);
                    if (middle.Equals("mm"))
                    {
                        value = mm;
                    }
                    if (middle.Equals("dd"))
                    {
                        value = dd;
                    }
                    if (middle.Equals("y4"))
                    {
                        value = yy;
                    }
                    if (middle.Equals("yy"))
                    {
                        // Two-digit year from the four-digit one, e.g. "2024" gives "24".
                        value = yy.Substring(2, 2);
                    }

                    x = mydateTime.IndexOf('T');
                    time = mydateTime.Substring(x + 1);
                    myTime = time.Split(':');
                    h4 = myTime[0];
                    mn = myTime[1];
                    ss = myTime[2];
                    // The hour is 24-hour, so 15 gives "03" PM, 12 stays "12" PM and 0 gives "12"
                    // AM.
                    x = int.Parse(h4);
                    if (x > 12)
                    {
                        ap = "PM";
                        hh = (x - 12).ToString();
                        if (hh.Length == 1)
                        {
                            hh = "0" + hh;
                        }
                    }
                    if (x == 12)
                    {
                        ap = "PM";
                        hh = h4;
                    }
                    if (x < 12)
                    {
                        ap = "AM";
                        hh = x == 0 ? "12" : h4;
                    }
                    // Codes are tested in turn and none match each other, so at most one changes
                    // the value; an unknown code leaves the full sortable timestamp as the value.
                    if (middle.Equals("h4")) 
                    {
                        value = h4;
                    }
                    if (middle.Equals("hr"))
                    {
                        value = hh;
                    }
                    if (middle.Equals("mn"))
                    {
                        value = mn;
                    }
                    if (middle.Equals("ss")) 
                    { 
                        value = ss;
                    }
                    if (middle.Equals("ap"))
                    {
                        value = ap;
                    }
                      
                }
            }

            return value;
        }

        #endregion

        #region HandleDriverLicenseFormula

        /// <summary>
        /// Handles the driver license formula.
        /// </summary>
        /// <param name="first">first name</param>
        /// <param name="last">last name</param>
        /// <param name="mid">middle name</param>
        /// <param name="title">title</param>
        /// <param name="address">address 1</param>
        /// <param name="address2">address 2</param>
        /// <param name="city">city</param>
        /// <param name="state">state</param>
        /// <param name="country">country</param>
        /// <param name="zip">zip</param>
        /// <param name="dl">driver license number</param>
        /// <param name="exp">expiration date</param>
        /// <param name="dob">date of birth</param>
        /// <param name="height">height</param>
        /// <param name="eye">eyes</param>
        /// <param name="sex">sex</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="issued">issued date</param>
        /// <param name="clas">class</param>
        /// <param name="hair">hair</param>
        /// <param name="weight">weight</param>
        /// <param name="endr">endorsements</param>
        /// <param name="rest">restrictions</param>
        /// <param name="rank">rank</param>
        /// <param name="ssn">social security number</param>
        /// <param name="race">race</param>
        /// <param name="photoFileName">photo file name</param>
        /// <param name="userID">user ID</param>
        /// <param name="formula">formula</param>
        /// <returns>result string</returns>
        public string HandleDriverLicenseFormula(string first, string last, string mid, string title, string address,
            string address2, string city, string state, string country, string zip, string dl, string exp, string dob,
            string height, string eye, string sex, string serialNumber, string issued, string clas, string hair,
            string weight, string endr, string rest, string rank, string ssn, string race, string photoFileName,
            string userID, string formula)
        {
            string result = string.Empty;

            // Empty items between separators are dropped, so "#;##;#" adds nothing.
            string[] items = formula.Split(new string[] { _formulaSeparator }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                string start = string.Empty;
                string middle = string.Empty;
                string end = string.Empty;
                string extra = string.Empty;

                // An item both starting with '[' and ending with ']' keeps start empty, so it
                // matches no field code and its text is output as is.
                if (!item.StartsWith("[") || !item.EndsWith("]")) // don't process system fields, because the values are too long, and they should never be formatted
                {
                    if (item.Contains(" "))
                    {
                        // Further words beyond the fourth are ignored.
                        string[] things = item.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                        start = things[0];

                        if (things.Length > 1)
                        {
                            middle = things[1];
                        }

                        if (things.Length > 2)
                        {
                            end = things[2];
                        }

                        if (things.Length > 3)
                        {
                            extra = things[3];
                        }
                    }
                    else
                    {
                        start = item;
                    }
                }

                // Defaults to the item text, so an unknown field code is output literally.
                string value = item; // set to item for system fields

                // Codes are case-sensitive: "A" is address and "a" is address2; "p" is the photo
                // file name.
                if (start.Equals("F"))
                {
                    value = first;
                }
                else if (start.Equals("M"))
                {
                    value = mid;
                }
                else if (start.Equals("L"))
                {
                    value = last;
                }
                else if (start.Equals("T"))
                {
                    value = title;
                }
                else if (start.Equals("A"))
                {
                    value = address;
                }
                else if (start.Equals("a"))
                {
                    value = address2;
                }
                else if (start.Equals("C"))
                {
                    value = city;
                }
                else if (start.Equals("S"))
                {
                    value = state;
                }
                else if (start.Equals("Z"))
                {
                    value = zip;
                }
                else if (start.Equals("D"))
                {
                    value = dl;
                }
                else if (start.Equals("YQW"))
                {
                    value = dob;
                }
                else if (start.Equals("%JK"))
                {
                    value = exp;
                }
                else if (start.Equals("&"))
                {
                    value = issued;
                }
                else if (start.Equals("X"))
                {
                    value = sex;
                }
                else if (start.Equals("I"))
                {
                    value = eye;
                }
                else if (start.Equals("O"))
                {
                    value = clas;
                }
                else if (start.Equals("P"))
                {
                    value = hair;
                }
                else if (start.Equals("H"))
                {
                    value = height;
                }
                else if (start.Equals("U"))
                {
                    value = weight;
                }
                else if (start.Equals("V"))
                {
                    value = endr;
                }
                else if (start.Equals("?"))
                {
                    value = rest;
                }
                else if (start.Equals("@"))
                {
                    value = country;
                }
                else if (start.Equals("E"))
                {
                    value = race;
                }
                else if (start.Equals("R"))
                {
                    value = rank;
                }
                else if (start.Equals("p"))
                {
                    value = photoFileName;
                }
                else if (start.Equals("SLNG"))
                {
                    value = VariableModifiers.GetLongStateName(state);
                }
                else if (start.Equals("IMGLIC"))
                {
                    value = MainForm.ImgLicense;
                }
                else if (start.Equals("IMGFACE"))
                {
                    value = MainForm.ImgFace;
                }

                // Don't append empty values
                if (!string.IsNullOrEmpty(value))
                {
                    // Field commands run before system fields; a DTF item's middle is its date
                    // format, so it skips them.
                    if (!start.Equals("DTF"))
                    {
                        value = HandleFieldProcessing(value, middle, end, extra);
                    }

                    value = HandleSystemFields(value, start, middle, userID, serialNumber);

                    // Fix for circumvented clipboard use - adding curly brackets when [%], [+], or [^] characters are used
                    if (value.Contains("%") || value.Contains("+") || value.Contains("^"))
                    {
                        value = this.FixCtrlAltShft(value);
                    }

                    // Fix for circumvented clipboard use - adding curly brackets when [ and ] characters are used
                    if (value.Contains("[") || value.Contains("]"))
                    {
                        // Runs after the modifier escaping, so braces added there are kept.
                        value = this.FixBrackets(value);
                    }

                    // Repeated string concatenation; output order follows the formula order.
                    result += value;
                }
            }

            return result;
        }

        #endregion

        #region HandleCreditCardFormula

        /// <summary>
        /// Handles the credit card formula.
        /// </summary>
        /// <param name="first">first name</param>
        /// <param name="last">last name</param>
        /// <param name="creditCardNumber">credit card number</param>
        /// <param name="expiration">expiration date</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="userID">user ID</param>
        /// <param name="track1">track 1</param>
        /// <param name="track2">track 2</param>
        /// <param name="formula">formula</param>
        /// <returns>result string</returns>
        public string HandleCreditCardFormula(string first, string last, string creditCardNumber, string expiration, string serialNumber, 
            string userID, string track1, string track2, string formula)
        {
            string result = string.Empty;

            string[] items = formula.Split(new string[] { _formulaSeparator}, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                string start = string.Empty;
                string middle = string.Empty;
                string end = string.Empty;
                string extra = string.Empty;

                if (!item.StartsWith("[") || !item.EndsWith("]")) // don't process system fields, because the values are too long, and they should never be formatted
                {
                    if (item.Contains(" "))
                    {
                        string[] things = item.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                        start = things[0];

                        if (things.Length > 1)
                        {
                            middle = things[1];
                        }

                        if (things.Length > 2)
                        {
                            end = things[2];
                        }

                        if (things.Length > 3)
                        {
                            extra = things[3];
                        }
                    }
                    else
                    {
                        start = item;
                    }
                }

                string value = item; // set to item for system fields

                if (start.Equals("f"))
                {
                    value = first;
                }
                else if (start.Equals("l"))
                {
                    value = last;
                }
                else if (start.Equals("p"))
                {
                    value = creditCardNumber;
                }
                else if (start.Equals("y"))
                {
                    value = expiration;
                }
                else if (start.Equals("T1"))
                {
                    // The prefix is only cut when it is shorter than track 1; a non-positive
                    // length or one as long as the track leaves track 1 whole. Example: prefix 1
                    // on "%B4111" gives "B4111".
                    if (this._creditCardPrefixLength > 0 && this._creditCardPrefixLength < track1.Length)
                    {
                        value = track1.Substring(this._creditCardPrefixLength);
                    }
                    else
                    {
                        value = track1;
                    }
                }
                else if (start.Equals("T2"))
                {
                    value = track2;
                }

                // Don't append empty values
                if (!string.IsNullOrEmpty(value))
                {
                    if (!start.Equals("DTF"))
                    {
                        value = HandleFieldProcessing(value, middle, end, extra);
                    }

                    value = HandleSystemFields(value, start, middle, userID, serialNumber);

                    // Fix for circumvented clipboard use - adding curly brackets when [%], [+], or [^] characters are used
                    if (value.Contains("%") || value.Contains("+") || value.Contains("^"))
                    {
                        value = this.FixCtrlAltShft(value);
                    }

                    // Fix for circumvented clipboard use - adding curly brackets when [ and ] characters are used
                    if (value.Contains("[") || value.Contains("]"))
                    {
                        value = this.FixBrackets(value);
                    }

                    result += value;
                }
            }

            return result;
        }

        #endregion

        #region Handle1DBarcodeFormula

        /// <summary>
        /// Handles the 1D barcode formula.
        /// </summary>
        /// <param name="barcode">1d barcode</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="userID">user ID</param>
        /// <param name="formula">formula</param>
        /// <returns>result string</returns>
        public string Handle1DBarcodeFormula(string barcode, string serialNumber, string userID, string formula)
        {
            string result = string.Empty;

            string[] items = formula.Split(new string[] { _formulaSeparator }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                string start = string.Empty;
                string middle = string.Empty;
                string end = string.Empty;
                string extra = string.Empty;

                if (!item.StartsWith("[") || !item.EndsWith("]")) // don't process system fields, because the values are too long, and they should never be formatted
                {
                    if (item.Contains(" "))
                    {
                        string[] things = item.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                        start = things[0];

                        if (things.Length > 1)
                        {
                            middle = things[1];
                        }

                        if (things.Length > 2)
                        {
                            end = things[2];
                        }

                        if (things.Length > 3)
                        {
                            extra = things[3];
                        }
                    }
                    else
                    {
                        start = item;
                    }
                }

                string value = item; // set to item for system fields

                // Only "w" maps to barcode data; every other item is output as literal or
                // system-field text.
                if (start.Equals("w"))
                {
                    value = barcode;
                }

                // Don't append empty values
                if (!string.IsNullOrEmpty(value))
                {
                    if (!start.Equals("DTF"))
                    {
                        value = HandleFieldProcessing(value, middle, end, extra);
                    }

                    value = HandleSystemFields(value, start, middle, userID, serialNumber);

                    // Fix for circumvented clipboard use - adding curly brackets when [%], [+], or [^] characters are used
                    if (value.Contains("%") || value.Contains("+") || value.Contains("^"))
                    {
                        value = this.FixCtrlAltShft(value);
                    }

                    // Fix for circumvented clipboard use - adding curly brackets when [ and ] characters are used
                    if (value.Contains("[") || value.Contains("]"))
                    {
                        value = this.FixBrackets(value);
                    }

                    result += value;
                }
            }

            return result;
        }

        #endregion

        #region HandleCustomMagneticFormula

        /// <summary>
        /// Handles the custom magnetic formula.
        /// </summary>
        /// <param name="track1">Track 1</param>
        /// <param name="track2">Track 2</param>
        /// <param name="track3">Track 3</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="userID">user ID</param>
        /// <param name="formula">formula</param>
        /// <returns>result string</returns>
        public string HandleCustomMagneticFormula(string track1, string track2, string track3, string serialNumber, 
            string userID, string formula)
        {
            string result = string.Empty;

            string[] items = formula.Split(new string[] { _formulaSeparator }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                string start = string.Empty;
                string middle = string.Empty;
                string end = string.Empty;
                string extra = string.Empty;

                if (!item.StartsWith("[") || !item.EndsWith("]")) // don't process system fields, because the values are too long, and they should never be formatted
                {
                    if (item.Contains(" "))
                    {
                        string[] things = item.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                        start = things[0];

                        if (things.Length > 1)
                        {
                            middle = things[1];
                        }

                        if (things.Length > 2)
                        {
                            end = things[2];
                        }

                        if (things.Length > 3)
                        {
                            extra = things[3];
                        }
                    }
                    else
                    {
                        start = item;
                    }
                }

                string value = item; // set to item for system fields

                if (start.Equals("T1"))
                {
                    // Same prefix rule as the credit card track 1, using its own length setting.
                    if (this._customMagneticPrefixLength > 0 && this._customMagneticPrefixLength < track1.Length)
                    {
                        value = track1.Substring(this._customMagneticPrefixLength);
                    }
                    else
                    {
                        value = track1;
                    }
                }
                else if (start.Equals("T2"))
                {
                    value = track2;
                }
                else if (start.Equals("T3"))
                {
                    value = track3;
                }

                // Don't append empty values
                if (!string.IsNullOrEmpty(value))
                {
                    if (!start.Equals("DTF"))
                    {
                        value = HandleFieldProcessing(value, middle, end, extra);
                    }

                    value = HandleSystemFields(value, start, middle, userID, serialNumber);

                    // Fix for circumvented clipboard use - adding curly brackets when [%], [+], or [^] characters are used
                    if (value.Contains("%") || value.Contains("+") || value.Contains("^"))
                    {
                        value = this.FixCtrlAltShft(value);
                    }

                    // Fix for circumvented clipboard use - adding curly brackets when [ and ] characters are used
                    if (value.Contains("[") || value.Contains("]"))
                    {
                        value = this.FixBrackets(value);
                    }

                    result += value;
                }
            }

            return result;
        }

        #endregion

        #region FixCtrlAltShft

        /// <summary>
        /// Fix for circumvented clipboard use - adding curly brackets when [%][+][^] characters are used
        /// </summary>
        /// <param name="scan">The scan.</param>
        /// <returns>The scan.</returns>
        private string FixCtrlAltShft(string scan)
        {
            // Kill the function if an escape sequence of the form %(*) is used, 
            // indicating that the user specifically wants to use one of those characters in a formula
            if (scan.Contains("%(")) { return scan; }
            // Any existing "x(" group from these three characters disables all escaping for the
            // whole value, not only for that character.
            if (scan.Contains("+(")) { return scan; }
            if (scan.Contains("^(")) { return scan; }

            int locP = 0; int locC = 0; int locS = 0;
            locP = scan.IndexOf('%');
            locC = scan.IndexOf('^');
            locS = scan.IndexOf('+');
            if (locP != -1)
            {
                // Replace covers every occurrence, so "50%+" becomes "50{%}{+}". Replacements
                // never insert another one of these characters, so order does not matter.
                scan = scan.Replace("%", "{%}");
            }
            if (locC != -1)
            {
                scan = scan.Replace("^", "{^}");
            }
            if (locS != -1)
            {
                scan = scan.Replace("+", "{+}");
            }
            return scan;
        }

        #endregion

        #region FixBrackets

        /// <summary>
        /// Fix for circumvented clipboard use - adding curly brackets when [ and ] characters are used
        /// </summary>
        /// <param name="scan">The scan.</param>
        /// <returns>The scan.</returns>
        private string FixBrackets(string scan)
        {
            // Kill the function if an escape sequence of the form {[} or {]} is used, 
            // indicating that the user wants the letter [ or ] to show up rather than try to invoke the character map function
            if (scan.Contains("{[}")) { return scan; }
            // If the value already has an escaped bracket it is left entirely unchanged.
            if (scan.Contains("{]}")) { return scan; }

            int locleft = 0; int locright = 0;
            locleft = scan.IndexOf('[');
            locright = scan.IndexOf(']');
            // Brackets are removed only when both '[' and ']' are present; a lone bracket is kept.
            if (locleft != -1 && locright != -1)
            {
                scan = scan.Replace("[", "");
                scan = scan.Replace("]", "");
            }
            return scan;
        }

        /// <summary>
        /// Fields shared by the DZF branch of HandleSystemFields; they keep the last computed
        /// values between calls, so concurrent use of one instance can mix them.
        /// </summary>
        string mm; string dd; string yy; string[] myvalue; string mydateTime; int x; string[] myTime;
        string hh; string h4; string mn; string ss; string time; string ap;

        #endregion
    }
}
