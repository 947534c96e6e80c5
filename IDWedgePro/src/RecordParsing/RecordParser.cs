/*
 * Turns one scanned identification record, passed in as raw bytes, into plain string fields such
 * as names, address, license number, dates and physical details, and reports the fields it could
 * not fill as bit flags. Parse drives the whole process. It resets the shared static fields and
 * buffers and, when a fixed header marks the input, unscrambles it through DecodeSubstitution or
 * DecryptDes. It then hands the record to one of eight format parsers, chosen by the text's
 * leading characters. Those parsers write finished strings straight into the static fields, but
 * they can leave the birth date, expiry date and combined name as bytes in BirthDateBytes,
 * ExpiryDateBytes and NameBytes. Parse then normalises those dates with the date helpers and
 * splits the name with DetectNameDelimiter and SplitName, using an order chosen by Jurisdiction.
 * Every result and buffer is static, so callers read the outcome from the fields after Parse
 * returns, and one call must finish before the next one starts.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RecordParsing
{
    /// <summary>
    /// Has only static members, so it acts as one shared parser; results stay in the fields below
    /// until the next Parse call clears them.
    /// </summary>
    class RecordParser
    {
        public static string ReservedText = StringTable.StringLookup.IZnP8hT2NK(1728);
        /// <summary>
        /// The zero byte marks the end of text in every byte buffer here. The text converters stop
        /// at it, and the date and name steps compare element 0 with it to decide whether a field
        /// holds data at all.
        /// </summary>
        public static byte NullByte = 0;
        /// <summary>
        /// Result bits of the last parse, which Parse and each format parser also return. Parse
        /// sets it to exactly 2048 for oversize or unrecognised input; otherwise one bit is ORed in
        /// per missing or unusable field, for example 512 plus 1024, giving 1536, when neither the
        /// birth date nor the expiry date could be read.
        /// </summary>
        public static int ErrorFlags = 0;

        /// <summary>
        /// Output fields. Parse empties all of them first because each format parser assigns only
        /// the fields its layout carries, and RemoveCommas turns commas into spaces in all of them
        /// except UnitSystem. ExpiryYear and ExpiryMonthDay are split out of ExpiryDateBytes, and
        /// BirthDate is read from BirthDateBytes after reordering.
        /// </summary>
        public static string Jurisdiction, City, Address, FirstName, LastName, MiddleName, NameSuffix, LicenseNumber, BirthDate, PostalCode, 
            Height, EyeColor, Sex, AuxNumber, AuxCode, LicenseClass, HairColor, Weight, Endorsements, Restrictions, IssueDate, 
            ExpiryYear, ExpiryMonthDay, UnitSystem, Address2, AuxField;
        /// <summary>
        /// ASCII text of the first data.Length bytes of DataBuffer after any decoding; on the plain
        /// path the input's zero bytes have already become spaces here.
        /// </summary>
        public static string RawText = "";
        /// <summary>
        /// Text the format parsers search for tags and labels. It lines up with DataBuffer one char
        /// per byte, so an index found here is used directly as a byte offset into DataBuffer.
        /// Parse empties it when it rejects the input.
        /// </summary>
        public static string DecodedText = "";
        /// <summary>
        /// Working copy of the input that every format parser reads from. Input longer than its
        /// 2000 bytes is refused. On the decoded paths it is replaced by the array that
        /// DecodeSubstitution or DecryptDes returns, each of which is built with 2000 bytes.
        /// </summary>
        public static byte[] DataBuffer = new byte[2000];
        /// <summary>
        /// Combined name as bytes, written by some format parsers and split into the four name
        /// fields by Parse. SplitName refuses a source longer than 40 bytes, and
        /// DetectNameDelimiter looks at no more than the first 35 bytes, stopping at the first
        /// zero.
        /// </summary>
        public static byte[] NameBytes = new byte[40];
        /// <summary>
        /// Separator that DetectNameDelimiter chose for the current NameBytes. Parse passes it to
        /// SplitName, and some jurisdiction branches write it into NameBytes to create an extra
        /// split point.
        /// </summary>
        public static char NameDelimiter;
        /// <summary>
        /// Expiry date bytes as a format parser found them, later split by Parse into
        /// ExpiryYearBytes and ExpiryMonthDayBytes. The reorder helpers read the first 11 bytes,
        /// which this 15-byte size covers.
        /// </summary>
        public static byte[] ExpiryDateBytes = new byte[15];
        /// <summary>
        /// Birth date bytes, which Parse reorders in place into four year digits followed by four
        /// month and day digits and a zero terminator before reading them into BirthDate.
        /// </summary>
        public static byte[] BirthDateBytes = new byte[15];
        /// <summary>
        /// Four characters plus a zero terminator; the split helpers always write the terminator at
        /// index 4.
        /// </summary>
        public static byte[] ExpiryYearBytes = new byte[5];
        public static byte[] ExpiryMonthDayBytes = new byte[5];
        /// <summary>
        /// Stays true until a format prefix matches. A parser can set it back to true to reject
        /// input that starts like its format but fails its own checks, and Parse then reports 2048.
        /// </summary>
        public static bool IsUnknownFormat;
        /// <summary>
        /// Scratch values shared by Parse, ParseMagstripeA and ParseMagstripeB: the trimmed text of
        /// the last buffer converted, and its length. Parse reads trimmedLength only to keep one
        /// jurisdiction's 8-character dates out of the text-month branch.
        /// </summary>
        private static int trimmedLength = 0;
        private static string trimmedText;

        /// <summary>
        /// Returns ErrorFlags. The value is exactly 2048 for oversize or unrecognised input.
        /// Otherwise it is the OR of the bits for fields that are missing or could not be read: 1
        /// license number, 2 name, 4 address, 8 city, 16 jurisdiction, 32 postal code, 64 height,
        /// 128 eye colour, 256 sex, 512 birth date, 1024 expiry date.
        /// </summary>
        public static int Parse(byte[] data)
        {
            // Every output field is cleared because the format parsers assign only the fields they
            // find; without this, values from the previous record would survive into the next one.
            Jurisdiction = ""; City = ""; Address = "";
            FirstName = ""; LastName = ""; MiddleName = "";
            NameSuffix = ""; LicenseNumber = ""; BirthDate = "";
            ExpiryYear = ""; ExpiryMonthDay = ""; PostalCode = "";
            Height = ""; EyeColor = ""; Sex = "";
            AuxNumber = ""; AuxCode = ""; Restrictions = "";
            Endorsements = ""; LicenseClass = ""; HairColor = "";
            Weight = ""; IssueDate = ""; UnitSystem = "";
            Address2 = ""; AuxField = "";
            // Buffers are zeroed because later steps compare element 0 with NullByte to decide
            // whether a date or name was found. The parsers also often copy fewer bytes than a
            // buffer holds and rely on zero padding to end the text.
            Array.Clear(DataBuffer, 0, DataBuffer.Length); Array.Clear(NameBytes, 0, NameBytes.Length);
            Array.Clear(ExpiryDateBytes, 0, ExpiryDateBytes.Length); Array.Clear(BirthDateBytes, 0, BirthDateBytes.Length);
            Array.Clear(ExpiryMonthDayBytes, 0, ExpiryMonthDayBytes.Length); Array.Clear(ExpiryYearBytes, 0, ExpiryYearBytes.Length);
            int index = 0;
            DecodedText = "";
            ErrorFlags = 0;
            // The record counts as unknown until one of the prefix checks below matches.
            IsUnknownFormat = true;

            // Oversize input is refused before any copying, because DataBuffer holds only 2000
            // bytes; for example, a 2001-byte record returns 2048 with every field empty.
            if (data.Length > DataBuffer.Length)
            {
                ErrorFlags = 2048;
                DecodedText = "";
                return ErrorFlags;
            }

            // ASCII text of the raw input. The header tests below read it, and on the plain path
            // it is the same text the format parsers search.
            DecodedText = new System.Text.ASCIIEncoding().GetString(data, 0, data.Length);
            // The two fixed headers go through the same ASCII encoding as the input, so StartsWith
            // compares them after an identical byte-to-char mapping.
            byte[] encryptedHeaderBytes = new byte[] { 231, 74, 108, 87, 31, 85, 101, 222 };
            string encryptedHeader = new System.Text.ASCIIEncoding().GetString(encryptedHeaderBytes, 0, encryptedHeaderBytes.Length);
            byte[] encodedHeaderBytes = new byte[] { 64, 10, 28, 13, 65, 78, 83, 73, 32, 54, 51, 54, 48, 51, 53 };
            string encodedHeader = new System.Text.ASCIIEncoding().GetString(encodedHeaderBytes, 0, encodedHeaderBytes.Length);

            // The first header sends the input through DecryptDes and the second through
            // DecodeSubstitution; both tests look at the undecoded text.
            bool isEncrypted = DecodedText.StartsWith(encryptedHeader);
            bool isEncoded = DecodedText.StartsWith(encodedHeader);
            if (isEncoded)
            {
                // The substitution path also needs the marker from lookup entry 280, because
                // DecodeSubstitution starts its decoded tail at that marker; without the marker
                // the input is treated as plain.
                if (DecodedText.IndexOf(StringTable.StringLookup.IZnP8hT2NK(280)) == -1)
                    isEncoded = false;
            }
            if (isEncoded)
            {
                // DataBuffer becomes the decoded 2000-byte array. The text is rebuilt from it over
                // data.Length bytes, stopping early at a zero byte, so the format checks below see
                // decoded text.
                DataBuffer = DecodeSubstitution(data);
                DecodedText = BytesToRawText(DataBuffer, data.Length);
            }
            if (isEncrypted)
            {
                // The deciphered bytes replace DataBuffer, and the text is rebuilt from them in
                // the same way.
                DataBuffer = DecryptDes(data);
                DecodedText = BytesToRawText(DataBuffer, data.Length);
            }
            if (!isEncrypted && !isEncoded)
            {
                // Plain input is copied byte for byte with each zero byte turned into a space
                // (32), so RawText and the field copies taken from DataBuffer contain no zero from
                // the input that would end them early.
                index = 0;
                for (; index < data.Length; index++)
                {
                    DataBuffer[index] = data[index];
                    if (DataBuffer[index] == NullByte)
                        DataBuffer[index] = 32;
                }
            }
            // RawText always covers data.Length bytes of DataBuffer, whichever path filled it.
            RawText = new System.Text.ASCIIEncoding().GetString(DataBuffer, 0, data.Length);
            // Dispatch on the leading characters, each prefix being a lookup entry. The tests are
            // separate ifs, not an else chain, so if two prefixes matched the same text both
            // parsers would run and the later one's ErrorFlags would be kept. Each parser fills
            // fields and may also set IsUnknownFormat back to true to reject the record.
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(290)) || DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(302)))
            {
                IsUnknownFormat = false;
                // ParseFixedFormatA and ParseFixedFormatB read only fixed byte offsets, so they
                // take DataBuffer alone; the other parsers also get DecodedText, whose indexes
                // they use as offsets into DataBuffer.
                ErrorFlags = ParseFixedFormatA(DataBuffer);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(314)) || DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(320)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseFixedFormatB(DataBuffer);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(326)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseLineFields(DataBuffer, DecodedText);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(340)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseMagstripeA(DataBuffer, DecodedText);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(348)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseMagstripeB(DataBuffer, DecodedText);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(358)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseBarcodeFields(DataBuffer, DecodedText);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(364)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseFixedFormatC(DataBuffer, DecodedText);
            }
            if (DecodedText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(374)))
            {
                IsUnknownFormat = false;
                ErrorFlags = ParseSequentialFields(DataBuffer, DecodedText);
            }

            // No parser accepted the record. The working buffer and text are wiped and 2048 is
            // returned, but any field a rejecting parser assigned before it gave up is left as it
            // was.
            if (IsUnknownFormat)
            {
                ErrorFlags = 2048;
                Array.Clear(DataBuffer, 0, DataBuffer.Length);
                DecodedText = "";
                return ErrorFlags;
            }

            // Expiry normalisation runs only if a parser put bytes into ExpiryDateBytes. The
            // branch depends on Jurisdiction and on the shape of the raw bytes. Any helper that
            // returns nonzero sets bit 1024, yet whatever the positional helpers already split
            // into the year and month-day buffers is still used.
            if (ExpiryDateBytes[0] != NullByte)
            {
                // BytesToText also rewrites each control byte in ExpiryDateBytes as a space before
                // the split helpers read it. trimmedLength is needed only by the text-month test
                // further down.
                trimmedText = BytesToText(ExpiryDateBytes);
                trimmedLength = trimmedText.Length;

                // Byte 45 is ASCII '-', so a value shaped MM-DD-YYYY is split by position,
                // skipping the separators at indexes 2 and 5.
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(408)) && ExpiryDateBytes[2] == 45)
                {
                    if (SplitDashedDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                        ErrorFlags = ErrorFlags | 1024;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(416)) && ExpiryDateBytes[2] == 45)
                {
                    if (SplitDashedDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                        ErrorFlags = ErrorFlags | 1024;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(424)))
                {
                    // Bytes 49 and 57 are ASCII '1' and '9'. A value that already starts with a
                    // year beginning 19 is split year first; anything else is read as MMDDYYYY.
                    if (ExpiryDateBytes[0] == 49 && ExpiryDateBytes[1] == 57)
                    {
                        if (SplitYearFirstDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                            ErrorFlags = ErrorFlags | 1024;
                    }
                    else
                    {
                        if (SplitMmddyyyyDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                            ErrorFlags = ErrorFlags | 1024;
                    }
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(432)) && trimmedLength != 8)
                {
                    // For this jurisdiction, a value that is not exactly 8 characters long is read
                    // with the day at 0-1, the month name at 3-5 and the year at 7-10.
                    // SplitTextMonthDate turns the month name into two digits.
                    if (SplitTextMonthDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes, 3, 0, 7) != 0)
                        ErrorFlags = ErrorFlags | 1024;
                }
                else
                {
                    // Every other jurisdiction uses the same choice as above between year first
                    // and MMDDYYYY.
                    if (ExpiryDateBytes[0] == 49 && ExpiryDateBytes[1] == 57)
                    {
                        if (SplitYearFirstDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                            ErrorFlags = ErrorFlags | 1024;
                    }
                    else
                    {
                        if (SplitMmddyyyyDate(ExpiryDateBytes, ExpiryYearBytes, ExpiryMonthDayBytes) != 0)
                            ErrorFlags = ErrorFlags | 1024;
                    }
                }
            }
            // Converted even when nothing was split, in which case both become empty strings.
            ExpiryYear = BytesToText(ExpiryYearBytes);
            ExpiryMonthDay = BytesToText(ExpiryMonthDayBytes);

            // Birth dates are rewritten in place into year-first order. Each helper copies its
            // source before writing, which is why passing BirthDateBytes as both source and target
            // works. A nonzero result from a helper sets bit 512.
            if (BirthDateBytes[0] != NullByte)
            {
                trimmedText = BytesToText(BirthDateBytes);
                trimmedLength = trimmedText.Length;

                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(408)) && BirthDateBytes[2] == 45)
                {
                    if (ReorderDashedDate(BirthDateBytes, BirthDateBytes) != 0)
                        ErrorFlags = ErrorFlags | 512;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(416)) && BirthDateBytes[2] == 45)
                {
                    if (ReorderDashedDate(BirthDateBytes, BirthDateBytes) != 0)
                        ErrorFlags = ErrorFlags | 512;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(424)))
                {
                    // A value starting with 19 is treated as already year first and left alone;
                    // anything else is taken as MMDDYYYY and reordered.
                    if (BirthDateBytes[0] != 49 || BirthDateBytes[1] != 57)
                        if (ReorderMmddyyyyDate(BirthDateBytes, BirthDateBytes) != 0)
                            ErrorFlags = ErrorFlags | 512;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(440)))
                {
                    // Here values starting with 19, or with 20 (bytes 50 and 48 are ASCII '2' and
                    // '0'), are left alone. Anything else is reordered from MMDDYYYY into
                    // YYYYMMDD.
                    if ((BirthDateBytes[0] != 49 || BirthDateBytes[1] != 57) && (BirthDateBytes[0] != 50 || BirthDateBytes[1] != 48))
                        if (ReorderMmddyyyyDate(BirthDateBytes, BirthDateBytes) != 0)
                            ErrorFlags = ErrorFlags | 512;
                }
                else if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(432)) && trimmedLength != 8)
                {
                    // Uses the same day, month-name and year offsets as the expiry branch and
                    // writes the result as YYYYMMDD.
                    if (ReorderTextMonthDate(BirthDateBytes, BirthDateBytes, 3, 0, 7) != 0)
                        ErrorFlags = ErrorFlags | 512;
                }
                else
                {
                    // The default rule matches the one above: a value already starting with 19 or
                    // 20 stays as it is, and anything else is reordered from MMDDYYYY.
                    if ((BirthDateBytes[0] != 49 || BirthDateBytes[1] != 57) && (BirthDateBytes[0] != 50 || BirthDateBytes[1] != 48))
                    {
                        if (ReorderMmddyyyyDate(BirthDateBytes, BirthDateBytes) != 0)
                            ErrorFlags = ErrorFlags | 512;
                    }
                }
            }
            // The reordered bytes become BirthDate, which is dropped when it does not match the
            // pattern from lookup entry 448; ParseFixedFormatC checks its fields against the same
            // pattern.
            BirthDate = BytesToText(BirthDateBytes);
            if (!System.Text.RegularExpressions.Regex.Match(BirthDate, StringTable.StringLookup.IZnP8hT2NK(448)).Success)
                BirthDate = "";

            // For this jurisdiction, a missing license number is built by joining the finished
            // BirthDate, ExpiryYear and ExpiryMonthDay. Any of the three may be empty, which
            // shortens the result.
            if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(432)) && LicenseNumber.Length == 0)
            {
                LicenseNumber = BirthDate + ExpiryYear + ExpiryMonthDay;
            }

            // Name splitting needs both a combined name in NameBytes and a known Jurisdiction,
            // because the order of the parts is chosen per jurisdiction. A general SplitName with
            // layout 0 runs first. A matching jurisdiction branch below then splits again with its
            // own layout, and a successful later call overwrites the four name fields. Every
            // failing call ORs in bit 2, even if a later call succeeds.
            if (NameBytes[0] != 0 && Jurisdiction.Length != 0)
            {
                int splitResult = 0;
                // DetectNameDelimiter returns '$', ',' or '@' only when that character is the sole
                // one of the three present; otherwise it returns a space.
                NameDelimiter = DetectNameDelimiter(NameBytes);
                splitResult = SplitName(NameBytes, 0, NameDelimiter);
                if (splitResult == 1)
                    ErrorFlags = ErrorFlags | 2;
                // The jurisdiction branches below each pick a layout. Layout 1 reads the first
                // name first, layouts 0 and 2 read the last name first, and layout 3 expects the
                // last name in the fourth part.
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(468)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(416)))
                {
                    // Comma-separated names here use layout 3, which takes the last name from the
                    // fourth part; any other separator uses layout 2.
                    if (NameDelimiter == ',')
                    {
                        splitResult = SplitName(NameBytes, 3, NameDelimiter);
                        if (splitResult == 1)
                            ErrorFlags = ErrorFlags | 2;
                    }
                    else
                    {
                        splitResult = SplitName(NameBytes, 2, NameDelimiter);
                        if (splitResult == 1)
                            ErrorFlags = ErrorFlags | 2;
                    }
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(476)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(484)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(492)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(500)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(440)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(508)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(516)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(524)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(532)))
                {
                    // Before the split, the first space found from two characters past the
                    // separator onward is turned into the separator, so the given and middle names
                    // become separate parts. For example, 'AAAAA,BBBB CCCC' becomes
                    // 'AAAAA,BBBB,CCCC', which layout 2 reads as last, first and middle. Names
                    // whose separator sits within the first three characters are left unchanged.
                    String nameText = BytesToText(NameBytes);
                    int delimiterIndex = nameText.IndexOf(NameDelimiter);
                    if (delimiterIndex > 2)
                    {
                        int searchStart = delimiterIndex + 2;
                        int spaceIndex = nameText.IndexOf(' ', searchStart);
                        if (spaceIndex != -1)
                            NameBytes.SetValue((byte)NameDelimiter, spaceIndex);
                    }
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(540)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(548)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(556)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(564)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(572)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(580)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(588)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(596)))
                {
                    // Only when a space directly follows the separator, as in 'AAAA, BBB CC', is
                    // the next space (searched from two past it) turned into the separator, giving
                    // 'AAAA, BBB,CC'. Layout 0 then reads last, first and middle, and BytesToText
                    // trims the leading space from the second part. Other shapes are split
                    // unchanged.
                    String nameText = BytesToText(NameBytes);
                    int delimiterIndex = nameText.IndexOf(NameDelimiter);
                    if (delimiterIndex > 2)
                    {
                        int spaceIndex = nameText.IndexOf(' ');
                        if (spaceIndex == delimiterIndex + 1)
                        {
                            spaceIndex = spaceIndex + 2;
                            int nextSpace = nameText.IndexOf(' ', spaceIndex);
                            if (nextSpace != -1)
                                NameBytes.SetValue((byte)NameDelimiter, nextSpace);
                        }
                    }
                    splitResult = SplitName(NameBytes, 0, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(604)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(612)))
                {
                    splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(620)))
                {
                    splitResult = SplitName(NameBytes, 0, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(628)))
                {
                    // Applies the same separator insertion as the branch above, but splits the
                    // result with layout 2.
                    String nameText = BytesToText(NameBytes);
                    int delimiterIndex = nameText.IndexOf(NameDelimiter);
                    if (delimiterIndex > 2)
                    {
                        int spaceIndex = nameText.IndexOf(' ');
                        if (spaceIndex == delimiterIndex + 1)
                        {
                            spaceIndex = spaceIndex + 2;
                            int nextSpace = nameText.IndexOf(' ', spaceIndex);
                            if (nextSpace != -1)
                                NameBytes.SetValue((byte)NameDelimiter, nextSpace);
                        }
                    }
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(424)))
                {
                    splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
                if (Jurisdiction.Equals(StringTable.StringLookup.IZnP8hT2NK(636)))
                {
                    // A space-separated name here is read first name first (layout 1); any other
                    // separator gives last name first (layout 2).
                    if (NameDelimiter == ' ')
                    {
                        splitResult = SplitName(NameBytes, 1, NameDelimiter);
                    }
                    else
                    {
                        splitResult = SplitName(NameBytes, 2, NameDelimiter);
                    }
                    if (splitResult == 1)
                        ErrorFlags = ErrorFlags | 2;
                }
            }

            // Without a jurisdiction, the name is split once with layout 1, first name first.
            if (NameBytes[0] != 0 && Jurisdiction.Length == 0)
            {
                NameDelimiter = DetectNameDelimiter(NameBytes);
                int result = SplitName(NameBytes, 1, NameDelimiter);
                if (result == 1)
                    ErrorFlags = ErrorFlags | 2;
            }

            // Commas are removed from every output field as the last step, after the name split
            // that may have used a comma as its separator.
            RemoveCommas();
            return ErrorFlags;
        }

        /// <summary>
        /// Replaces each comma with a space in every output field except UnitSystem. Lengths stay
        /// the same and nothing is trimmed, so 'A,B' becomes 'A B' and a trailing comma becomes a
        /// trailing space.
        /// </summary>
        private static void RemoveCommas()
        {
            NameSuffix = NameSuffix.Replace(',', ' ');
            FirstName = FirstName.Replace(',', ' ');
            MiddleName = MiddleName.Replace(',', ' ');
            LastName = LastName.Replace(',', ' ');
            Address = Address.Replace(',', ' ');
            Address2 = Address2.Replace(',', ' ');
            City = City.Replace(',', ' ');
            Jurisdiction = Jurisdiction.Replace(',', ' ');
            PostalCode = PostalCode.Replace(',', ' ');
            LicenseNumber = LicenseNumber.Replace(',', ' ');
            BirthDate = BirthDate.Replace(',', ' ');
            ExpiryYear = ExpiryYear.Replace(',', ' ');
            ExpiryMonthDay = ExpiryMonthDay.Replace(',', ' ');
            LicenseClass = LicenseClass.Replace(',', ' ');
            Restrictions = Restrictions.Replace(',', ' ');
            Endorsements = Endorsements.Replace(',', ' ');
            Sex = Sex.Replace(',', ' ');
            Height = Height.Replace(',', ' ');
            Weight = Weight.Replace(',', ' ');
            HairColor = HairColor.Replace(',', ' ');
            EyeColor = EyeColor.Replace(',', ' ');
            AuxField = AuxField.Replace(',', ' ');
            AuxCode = AuxCode.Replace(',', ' ');
            AuxNumber = AuxNumber.Replace(',', ' ');
            IssueDate = IssueDate.Replace(',', ' ');
        }

        /// <summary>
        /// Reads a separator-delimited record in which each field starts with a three-character tag
        /// from the lookup table and runs to the next separator. Most fields are searched as
        /// separator plus tag, so a tag that appears inside another value does not match; when the
        /// first tag yields nothing, an alternate tag is tried. Each value is cut to a fixed buffer
        /// size and converted with BytesToText. Birth date, expiry date and the fallback combined
        /// name go into the shared byte buffers for Parse to finish.
        /// </summary>
        private static int ParseBarcodeFields(byte[] data, string text)
        {
            ErrorFlags = 0;
            int found = 0;
            int start, end, length;
            // The byte at index 1 of the record is taken as the field separator for every search
            // below.
            char delimiter = (char)data[1];
            // Jurisdictions that switch UnitSystem to its metric value and make the weight-range
            // step use its metric table.
            string[] metricJurisdictions = new string[]{
                StringTable.StringLookup.IZnP8hT2NK(432),
                StringTable.StringLookup.IZnP8hT2NK(476),
                StringTable.StringLookup.IZnP8hT2NK(644),
                StringTable.StringLookup.IZnP8hT2NK(652),
                StringTable.StringLookup.IZnP8hT2NK(660),
                StringTable.StringLookup.IZnP8hT2NK(668),
                StringTable.StringLookup.IZnP8hT2NK(676),
                StringTable.StringLookup.IZnP8hT2NK(684),
                StringTable.StringLookup.IZnP8hT2NK(588),
                StringTable.StringLookup.IZnP8hT2NK(692),
                StringTable.StringLookup.IZnP8hT2NK(700),
                StringTable.StringLookup.IZnP8hT2NK(708),
                StringTable.StringLookup.IZnP8hT2NK(716)
            };
            bool isMetric = false;
            byte[] licenseBytes = new byte[25];
            // The license-number tag is searched without a leading separator, so its value starts
            // three characters after the match. A missing tag sets bit 1.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(724));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                // Example: a match at 40 gives start 43; with the next separator at 75 the length
                // is 32, which is clamped to 25, so bytes 43 to 67 are copied.
                if (length > licenseBytes.Length)
                    length = licenseBytes.Length;
                // A missing closing separator leaves end at -1, and an empty value gives length 0;
                // both skip the copy and leave LicenseNumber empty.
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, licenseBytes, 0, length);
                    LicenseNumber = BytesToText(licenseBytes);
                }
            }
            else
                ErrorFlags = ErrorFlags | 1;

            byte[] addressBytes = new byte[80];
            // Separator plus a three-character tag, so the value starts four characters after the
            // match.
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(734));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > addressBytes.Length)
                    length = addressBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, addressBytes, 0, length);
                    Address = BytesToText(addressBytes);
                }
            }
            // The second tag is tried only when the first produced nothing, and bit 4 is set only
            // if both fail.
            if (Address.Length == 0)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(744));
                if (start != -1)
                {
                    start = start + 4;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > addressBytes.Length)
                        length = addressBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, addressBytes, 0, length);
                        Address = BytesToText(addressBytes);
                    }
                }
            }
            if (Address.Length == 0)
                ErrorFlags = ErrorFlags | 4;

            // Address2 has no alternate tag and sets no flag when it is absent.
            byte[] address2Bytes = new byte[40];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(754));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > address2Bytes.Length)
                    length = address2Bytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, address2Bytes, 0, length);
                    Address2 = BytesToText(address2Bytes);
                }
            }

            // City follows the same two-tag pattern with a 25-byte cap and sets bit 8 when both
            // tags fail.
            byte[] cityBytes = new byte[25];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(764));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > cityBytes.Length)
                    length = cityBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, cityBytes, 0, length);
                    City = BytesToText(cityBytes);
                }
            }
            if (City.Length == 0)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(774));
                if (start != -1)
                {
                    start = start + 4;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > cityBytes.Length)
                        length = cityBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, cityBytes, 0, length);
                        City = BytesToText(cityBytes);
                    }
                }
            }
            if (City.Length == 0)
                ErrorFlags = ErrorFlags | 8;

            // Jurisdiction is capped at 5 bytes and sets bit 16 when missing. It must be read
            // before the metric check and the weight ranges below, which depend on it.
            byte[] jurisdictionBytes = new byte[5];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(784));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > jurisdictionBytes.Length)
                    length = jurisdictionBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, jurisdictionBytes, 0, length);
                    Jurisdiction = BytesToText(jurisdictionBytes);
                }
            }
            if (Jurisdiction.Length == 0)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(794));
                if (start != -1)
                {
                    start = start + 4;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > jurisdictionBytes.Length)
                        length = jurisdictionBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, jurisdictionBytes, 0, length);
                        Jurisdiction = BytesToText(jurisdictionBytes);
                    }
                }
            }
            if (Jurisdiction.Length == 0)
                ErrorFlags = ErrorFlags | 16;

            // Each listed jurisdiction is compared exactly with Jurisdiction; a match with any
            // entry makes the record metric.
            if (Jurisdiction.Length != 0)
            {
                for (int i = 0; i < metricJurisdictions.Length; i++)
                {
                    String code = metricJurisdictions[i];
                    if (code == Jurisdiction)
                        isMetric = true;
                }
            }
            // UnitSystem gets lookup entry 804 for metric records and entry 814 otherwise, the
            // same two values the other parsers assign.
            if (isMetric) UnitSystem = StringTable.StringLookup.IZnP8hT2NK(804);
            else UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);

            // Postal code uses the two-tag pattern with a 12-byte cap and sets bit 32 when both
            // tags fail.
            byte[] postalBytes = new byte[12];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(824));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > postalBytes.Length)
                    length = postalBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, postalBytes, 0, length);
                    PostalCode = BytesToText(postalBytes);
                }
            }
            if (PostalCode.Length == 0)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(834));
                if (start != -1)
                {
                    start = start + 4;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > postalBytes.Length)
                        length = postalBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, postalBytes, 0, length);
                        PostalCode = BytesToText(postalBytes);
                    }
                }
            }
            if (PostalCode.Length == 0)
                ErrorFlags = ErrorFlags | 32;

            // Height uses the two-tag pattern with a 6-byte cap and sets bit 64 when both tags
            // fail.
            byte[] heightBytes = new byte[6];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(844));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > heightBytes.Length)
                    length = heightBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, heightBytes, 0, length);
                    Height = BytesToText(heightBytes);
                }
            }
            if (Height.Length == 0)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(854));
                if (start != -1)
                {
                    start = start + 4;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > heightBytes.Length)
                        length = heightBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, heightBytes, 0, length);
                        Height = BytesToText(heightBytes);
                    }
                }
            }
            if (Height.Length == 0)
                ErrorFlags = ErrorFlags | 64;

            byte[] issueBytes = new byte[12];
            // The issue date uses a bare tag, so its value starts three characters after the
            // match.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(864));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > issueBytes.Length)
                    length = issueBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, issueBytes, 0, length);
                    IssueDate = BytesToText(issueBytes);
                }
                // Only an 8-character issue date is kept. When its first four characters do not
                // start with lookup entry 874, or do start with entry 882, the two halves are
                // swapped, so 'AAAABBBB' becomes 'BBBBAAAA'. Any other length empties it.
                if (IssueDate.Length == 8)
                {
                    String firstHalf = IssueDate.Substring(0, 4);
                    String secondHalf = IssueDate.Substring(4, 4);
                    if (!firstHalf.StartsWith(StringTable.StringLookup.IZnP8hT2NK(874))
                        || firstHalf.StartsWith(StringTable.StringLookup.IZnP8hT2NK(882)))
                        IssueDate = secondHalf + firstHalf;
                }
                else IssueDate = "";
            }

            // Hair colour and several fields after it follow a looser rule. A missing closing
            // separator (negative length) or an overlong value copies the whole fixed buffer, a
            // zero length copies nothing, and no flag is set when the tag is absent.
            byte[] hairBytes = new byte[12];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(890));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > hairBytes.Length || length < 0)
                    length = hairBytes.Length;
                Array.Copy(data, start, hairBytes, 0, length);
                HairColor = BytesToText(hairBytes);
            }

            byte[] restrictionsBytes = new byte[8];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(900));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > restrictionsBytes.Length || length < 0)
                    length = restrictionsBytes.Length;
                Array.Copy(data, start, restrictionsBytes, 0, length);
                Restrictions = BytesToText(restrictionsBytes);
            }

            // This bare-tag match is searched after the separator-prefixed one and, when found,
            // overwrites Restrictions, so this source wins when both exist.
            byte[] restrictionsAltBytes = new byte[8];
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(910));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > restrictionsBytes.Length || length < 0)
                    length = restrictionsBytes.Length;
                Array.Copy(data, start, restrictionsAltBytes, 0, length);
                Restrictions = BytesToText(restrictionsAltBytes);
            }

            byte[] endorsementsBytes = new byte[8];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(920));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > endorsementsBytes.Length || length < 0)
                    length = endorsementsBytes.Length;
                Array.Copy(data, start, endorsementsBytes, 0, length);
                Endorsements = BytesToText(endorsementsBytes);
            }

            byte[] endorsementsAltBytes = new byte[8];
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(930));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > endorsementsBytes.Length || length < 0)
                    length = endorsementsBytes.Length;
                Array.Copy(data, start, endorsementsAltBytes, 0, length);
                Endorsements = BytesToText(endorsementsAltBytes);
            }

            byte[] classBytes = new byte[8];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(940));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > classBytes.Length || length < 0)
                    length = classBytes.Length;
                Array.Copy(data, start, classBytes, 0, length);
                LicenseClass = BytesToText(classBytes);
            }

            // License class follows the same order as restrictions and endorsements: the bare-tag
            // value, when present, replaces the separator-prefixed one.
            byte[] classAltBytes = new byte[8];
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(950));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > classAltBytes.Length || length < 0)
                    length = classAltBytes.Length;
                Array.Copy(data, start, classAltBytes, 0, length);
                LicenseClass = BytesToText(classAltBytes);
            }

            // One digit, three characters after the weight-range tag, selects an approximate
            // weight from one of two ten-entry tables, metric or not; a non-digit empties Weight.
            // For example, digit 4 gives 78 for a metric jurisdiction and 175 otherwise.
            byte[] weightBytes = new byte[6];
            int weightRange = 0;
            int weightValue = 0;
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(960));
            if (start != -1)
            {
                start = start + 3;
                // Bytes 48 to 57 are ASCII '0' to '9', so subtracting 48 gives a range from 0 to
                // 9.
                byte rangeDigit = data[start];
                if (47 < rangeDigit && rangeDigit < 58)
                {
                    weightRange = rangeDigit - 48;
                    if (isMetric)
                    {
                        if (weightRange == 0)
                            weightValue = 31;
                        if (weightRange == 1)
                            weightValue = 38;
                        if (weightRange == 2)
                            weightValue = 52;
                        if (weightRange == 3)
                            weightValue = 65;
                        if (weightRange == 4)
                            weightValue = 78;
                        if (weightRange == 5)
                            weightValue = 93;
                        if (weightRange == 6)
                            weightValue = 107;
                        if (weightRange == 7)
                            weightValue = 120;
                        if (weightRange == 8)
                            weightValue = 136;
                        if (weightRange == 9)
                            weightValue = 146;
                        Weight = weightValue.ToString();
                    }
                    if (!isMetric)
                    {
                        if (weightRange == 0)
                            weightValue = 70;
                        if (weightRange == 1)
                            weightValue = 85;
                        if (weightRange == 2)
                            weightValue = 115;
                        if (weightRange == 3)
                            weightValue = 145;
                        if (weightRange == 4)
                            weightValue = 175;
                        if (weightRange == 5)
                            weightValue = 205;
                        if (weightRange == 6)
                            weightValue = 235;
                        if (weightRange == 7)
                            weightValue = 265;
                        if (weightRange == 8)
                            weightValue = 300;
                        if (weightRange == 9)
                            weightValue = 321;
                        Weight = weightValue.ToString();
                    }
                }
                else
                    Weight = "";
            }
            // An explicit weight field under either of two tags replaces the range value when it
            // has a non-empty value closed by a separator; it is capped at 6 bytes.
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(970));
            if (start == -1)
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(980));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > weightBytes.Length)
                    length = weightBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, weightBytes, 0, length);
                    Weight = BytesToText(weightBytes);
                }
            }

            // AuxField takes up to 6 bytes after a bare tag, using the looser rule described for
            // hair colour.
            byte[] auxBytes = new byte[6];
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(990));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > auxBytes.Length || length < 0)
                    length = auxBytes.Length;
                Array.Copy(data, start, auxBytes, 0, length);
                AuxField = BytesToText(auxBytes);
            }

            // Eye colour is read with BytesToTextUntilControl, which stops at the first control
            // byte instead of turning it into a space, so a line break after the value is not
            // kept. A missing tag sets bit 128.
            byte[] eyeBytes = new byte[12];
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1000));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > eyeBytes.Length || length < 0)
                    length = eyeBytes.Length;
                Array.Copy(data, start, eyeBytes, 0, length);
                EyeColor = BytesToTextUntilControl(eyeBytes);
            }
            else
                ErrorFlags = ErrorFlags | 128;

            // Only the first byte of the value decides. ASCII '1' or 'M' gives lookup entry 1020,
            // '2' or 'F' gives entry 1026, and anything else empties Sex. A missing tag sets bit
            // 256.
            byte[] sexBytes = new byte[2];
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1010));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > sexBytes.Length)
                    length = sexBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, sexBytes, 0, length);
                    if (sexBytes[0] == 49)
                        Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                    else if (sexBytes[0] == 50)
                        Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                    else if (sexBytes[0] == 77)
                        Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                    else if (sexBytes[0] == 70)
                        Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                    else Sex = "";
                }
            }
            else
                ErrorFlags = ErrorFlags | 256;

            // The raw birth date, up to 15 bytes, goes into BirthDateBytes for Parse to reorder
            // and validate; a missing tag sets bit 512.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1032));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > BirthDateBytes.Length)
                    length = BirthDateBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, BirthDateBytes, 0, length);
                }
            }
            else
                ErrorFlags = ErrorFlags | 512;

            // When no separator follows the expiry value, a carriage return ends it instead. A
            // missing tag sets bit 1024.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1042));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                if (end == -1)
                    end = text.IndexOf('\r', start);
                length = end - start;
                if (length > ExpiryDateBytes.Length)
                    length = ExpiryDateBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, ExpiryDateBytes, 0, length);
                }
            }
            else
                ErrorFlags = ErrorFlags | 1024;

            // These sizes cap each part: 20 bytes for first, middle and last names, 5 for the
            // suffix and 80 for the full given-name field.
            byte[] lastNameBytes = new byte[20];
            byte[] fullNameBytes = new byte[80];
            byte[] firstNameBytes = new byte[20];
            byte[] middleNameBytes = new byte[20];
            byte[] suffixBytes = new byte[5];
            // First name, middle name and suffix are read from separator-prefixed tags; only the
            // suffix also has a bare-tag fallback.
            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1052));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > firstNameBytes.Length)
                    length = firstNameBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, firstNameBytes, 0, length);
                    FirstName = BytesToText(firstNameBytes);
                }
            }

            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1062));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > middleNameBytes.Length)
                    length = middleNameBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, middleNameBytes, 0, length);
                    MiddleName = BytesToText(middleNameBytes);
                }
            }

            start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1072));
            if (start != -1)
            {
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > suffixBytes.Length)
                    length = suffixBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, suffixBytes, 0, length);
                    NameSuffix = BytesToText(suffixBytes);
                }
            }
            if (NameSuffix.Length == 0)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1082));
                if (start != -1)
                {
                    start = start + 3;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > suffixBytes.Length)
                        length = suffixBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, suffixBytes, 0, length);
                        NameSuffix = BytesToText(suffixBytes);
                    }
                }
            }

            // The last name is looked for as separator plus tag, then as the bare tag. Unlike most
            // fields, these copies also run when the value is empty, which just leaves LastName
            // empty for the next fallback.
            found = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1092));
            if (found != -1)
            {
                start = text.IndexOf(delimiter.ToString() + StringTable.StringLookup.IZnP8hT2NK(1092));
                start = start + 4;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > lastNameBytes.Length)
                    length = lastNameBytes.Length;
                if (end != -1)
                {
                    Array.Copy(data, start, lastNameBytes, 0, length);
                    LastName = BytesToText(lastNameBytes);
                }
            }
            if (LastName.Length == 0)
            {
                found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1092));
                if (found != -1)
                {
                    start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1092));
                    start = start + 3;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > lastNameBytes.Length)
                        length = lastNameBytes.Length;
                    if (end != -1)
                    {
                        Array.Copy(data, start, lastNameBytes, 0, length);
                        LastName = BytesToText(lastNameBytes);
                    }
                }
            }
            // A different tag, when present with a value, replaces whatever last name was found
            // above.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1102));
            if (start != -1)
            {
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > lastNameBytes.Length)
                    length = lastNameBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, lastNameBytes, 0, length);
                    LastName = BytesToText(lastNameBytes);
                }
            }
            if (LastName.Length == 0)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1092));
                if (start != -1)
                {
                    start = start + 3;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > lastNameBytes.Length)
                        length = lastNameBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, lastNameBytes, 0, length);
                        LastName = BytesToText(lastNameBytes);
                    }
                }
            }

            // A combined given-name field, when present, overrides FirstName and possibly
            // MiddleName. Commas become spaces, the text is split with the regular expression from
            // lookup entry 1122, the first piece becomes FirstName and a non-empty second piece
            // becomes MiddleName. Any pieces after the second are dropped.
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1112));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1112));
                start = start + 3;
                end = text.IndexOf(delimiter, start);
                length = end - start;
                if (length > fullNameBytes.Length)
                    length = fullNameBytes.Length;
                if (end != -1 && length != 0)
                {
                    Array.Copy(data, start, fullNameBytes, 0, length);
                }
                else
                    return ErrorFlags = ErrorFlags ^ 2;
                // Read with BytesToRawText over the copied length, so control bytes are kept at
                // this point; Trim on each piece then removes surrounding white space, including
                // line breaks.
                string fullName = BytesToRawText(fullNameBytes, length);
                fullName = fullName.Replace(',', ' ');
                string separator = StringTable.StringLookup.IZnP8hT2NK(1122);
                string[] nameParts = System.Text.RegularExpressions.Regex.Split(fullName, separator);
                int partCount = nameParts.Length;
                if (partCount == 1)
                {
                    FirstName = nameParts[0];
                    FirstName = FirstName.Trim();
                }
                if (partCount >= 2)
                {
                    FirstName = nameParts[0];
                    FirstName = FirstName.Trim();
                    if (!string.IsNullOrEmpty(nameParts[1]))
                    {
                        MiddleName = nameParts[1];
                        MiddleName = MiddleName.Trim();
                    }
                }
            }
            // Only when no first or last name was found is the combined-name tag copied into
            // NameBytes, up to 40 bytes, for Parse to split; bit 2 is set when that tag is missing
            // too.
            if (FirstName.Length == 0 && LastName.Length == 0)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1132));
                if (start != -1)
                {
                    start = start + 3;
                    end = text.IndexOf(delimiter, start);
                    length = end - start;
                    if (length > NameBytes.Length)
                        length = NameBytes.Length;
                    if (end != -1 && length != 0)
                    {
                        Array.Copy(data, start, NameBytes, 0, length);
                    }
                }
                else
                    ErrorFlags = ErrorFlags | 2;
            }

            // If either lookup string appears anywhere in the text, Jurisdiction is forced and bit
            // 16 is cleared. This runs after UnitSystem and the weight table were chosen, so those
            // still follow the earlier Jurisdiction. If both strings appear, the second assignment
            // wins.
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1142));
            if (start != -1)
            {
                Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(564);
                ErrorFlags = ErrorFlags & ~16;
            }
            start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1168));
            if (start != -1)
            {
                Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(440);
                ErrorFlags = ErrorFlags & ~16;
            }
            return ErrorFlags;
        }
        /// <summary>
        /// Reads a record whose tags come in one fixed order with no separators: each value runs
        /// from three characters after its tag up to the start of the next tag. Each search begins
        /// one past the previous tag, so a tag counts only if it follows the one before it. When a
        /// tag is missing, its start stays 0 and the value before it is never copied. No flag bit
        /// is ever set, so it returns 0.
        /// </summary>
        private static int ParseSequentialFields(byte[] data, string text)
        {
            ErrorFlags = 0;
            int classStart, restrictionsStart, endorsementsStart, birthDateStart, lastNameStart, firstNameStart, suffixStart, issueDateStart,
                expiryStart, sexStart, heightStart, weightStart, addressStart, cityStart, stateStart, postalStart, licenseStart, licenseEnd, found;
            byte[] cityBytes = new byte[20];
            byte[] addressBytes = new byte[35];
            byte[] licenseBytes = new byte[15];
            byte[] postalBytes = new byte[10];
            byte[] classBytes = new byte[20];
            byte[] restrictionsBytes = new byte[20];
            byte[] endorsementsBytes = new byte[20];
            byte[] sexBytes = new byte[15];
            byte[] heightBytes = new byte[5];
            byte[] weightBytes = new byte[5];
            byte[] firstNameBytes = new byte[20];
            byte[] lastNameBytes = new byte[35];
            byte[] suffixBytes = new byte[15];

            // Jurisdiction and unit system are fixed for this layout rather than read from the
            // record.
            Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(1194);
            UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(950));
            classStart = 0;
            if (found != -1)
            {
                classStart = found;
            }
            // The restrictions tag is searched only after the class tag, and finding it is what
            // closes the class value.
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(910), classStart + 1);
            restrictionsStart = 0;
            if (found != -1)
            {
                restrictionsStart = found;
                // CopyField clamps the span to the target size; for example, a class tag at 10 and
                // a restrictions tag at 15 copy bytes 13 and 14.
                CopyField(data, classStart + 3, classBytes, restrictionsStart - (classStart + 3));
                LicenseClass = BytesToText(classBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(930), restrictionsStart + 1);
            endorsementsStart = 0;
            if (found != -1)
            {
                endorsementsStart = found;
                CopyField(data, restrictionsStart + 3, restrictionsBytes, endorsementsStart - (restrictionsStart + 3));
                Restrictions = BytesToText(restrictionsBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1032), endorsementsStart + 1);
            birthDateStart = 0;
            if (found != -1)
            {
                birthDateStart = found;
                CopyField(data, endorsementsStart + 3, endorsementsBytes, birthDateStart - (endorsementsStart + 3));
                Endorsements = BytesToText(endorsementsBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1102), birthDateStart + 1);
            lastNameStart = 0;
            if (found != -1)
            {
                lastNameStart = found;
                // The birth date span is left raw in BirthDateBytes for Parse to reorder.
                CopyField(data, birthDateStart + 3, BirthDateBytes, lastNameStart - (birthDateStart + 3));
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1112), lastNameStart + 1);
            firstNameStart = 0;
            if (found != -1)
            {
                firstNameStart = found;
                CopyField(data, lastNameStart + 3, lastNameBytes, firstNameStart - (lastNameStart + 3));
                LastName = BytesToText(lastNameBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1082), firstNameStart + 1);
            suffixStart = 0;
            if (found != -1)
            {
                suffixStart = found;
                CopyField(data, firstNameStart + 3, firstNameBytes, suffixStart - (firstNameStart + 3));
                FirstName = BytesToText(firstNameBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(864), suffixStart + 1);
            issueDateStart = 0;
            if (found != -1)
            {
                issueDateStart = found;
                CopyField(data, suffixStart + 3, suffixBytes, issueDateStart - (suffixStart + 3));
                NameSuffix = BytesToText(suffixBytes);
            }
            // Only the expiry start is recorded here; its bytes are copied once the sex tag that
            // ends them is found.
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1042), issueDateStart + 1);
            expiryStart = 0;
            if (found != -1)
            {
                expiryStart = found;
            }

            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1010), expiryStart + 1);
            sexStart = 0;
            if (found != -1)
            {
                sexStart = found;
                CopyField(data, expiryStart + 3, ExpiryDateBytes, sexStart - (expiryStart + 3));
                String expiryText = BytesToText(ExpiryDateBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(844), sexStart + 1);
            heightStart = 0;
            if (found != -1)
            {
                heightStart = found;
                CopyField(data, sexStart + 3, sexBytes, heightStart - (sexStart + 3));
                Sex = BytesToText(sexBytes);
                // Sex is normalised by prefix. Text starting with lookup entry 314 becomes entry
                // 1020, text starting with entry 1202 becomes entry 1026, and other text stays as
                // read.
                if (Sex.StartsWith(StringTable.StringLookup.IZnP8hT2NK(314)))
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                if (Sex.StartsWith(StringTable.StringLookup.IZnP8hT2NK(1202)))
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(960), heightStart + 1);
            weightStart = 0;
            if (found != -1)
            {
                weightStart = found;
                CopyField(data, heightStart + 3, heightBytes, weightStart - (heightStart + 3));
                Height = BytesToText(heightBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(734), weightStart + 1);
            addressStart = 0;
            if (found != -1)
            {
                addressStart = found;
                CopyField(data, weightStart + 3, weightBytes, addressStart - (weightStart + 3));
                Weight = BytesToText(weightBytes);
                // A weight that exactly equals one of nine lookup strings is replaced by its
                // paired lookup string; any other text is kept.
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(314))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1208);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1202))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1224);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1244))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1250);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1272))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1278);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1300))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1306);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1328))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1334);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1356))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1362);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1384))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1390);
                if (Weight == StringTable.StringLookup.IZnP8hT2NK(1412))
                    Weight = StringTable.StringLookup.IZnP8hT2NK(1418);
            }

            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(764), addressStart + 1);
            cityStart = 0;
            if (found != -1)
            {
                cityStart = found;
                CopyField(data, addressStart + 3, addressBytes, cityStart - (addressStart + 3));
                Address = BytesToText(addressBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(784), cityStart + 1);
            stateStart = 0;
            if (found != -1)
            {
                stateStart = found;
                CopyField(data, cityStart + 3, cityBytes, stateStart - (cityStart + 3));
                City = BytesToText(cityBytes);
            }
            // Only the postal code's start is recorded; it is copied when the license tag that
            // ends it is found. The license number in turn ends at the tag from lookup entry 1434.
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(824), stateStart + 1);
            postalStart = 0;
            if (found != -1)
            {
                postalStart = found;
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(724), postalStart + 1);
            licenseStart = 0;
            if (found != -1)
            {
                licenseStart = found;
                CopyField(data, postalStart + 3, postalBytes, licenseStart - (postalStart + 3));
                PostalCode = BytesToText(postalBytes);
            }
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1434), licenseStart + 1);
            licenseEnd = 0;
            if (found != -1)
            {
                licenseEnd = found;
                CopyField(data, licenseStart + 3, licenseBytes, licenseEnd - (licenseStart + 3));
                LicenseNumber = BytesToText(licenseBytes);
            }
            return ErrorFlags;
        }
        /// <summary>
        /// Reads a record of labelled lines. Each value starts a fixed number of characters after
        /// its label (6, 3 or 4, depending on the label) and ends at the next carriage return.
        /// Jurisdiction and UnitSystem are fixed. Unlike the other parsers, it reorders its own
        /// birth and expiry dates into year-first order and builds the license number from the
        /// license line plus the expiry's month and day. A missing label sets the matching bit.
        /// </summary>
        public static int ParseLineFields(byte[] data, string text)
        {
            ErrorFlags = 0;
            int found = 0;
            int start, end;
            // Byte 13, a carriage return, ends every value. If none follows a label, end is -1,
            // the length is negative and CopyField copies nothing.
            char lineEnd = (char)13;
            byte[] lastNameBytes = new byte[20];
            byte[] firstNameBytes = new byte[15];
            Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(440);
            UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1444));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1444));
                // The value starts 6 characters past the label match.
                start = start + 6;
                end = text.IndexOf(lineEnd, start);
                // Last name is capped at 20 bytes and first name at 15 by their buffers.
                CopyField(data, start, lastNameBytes, end - start);
                LastName = BytesToText(lastNameBytes);
            }
            else
                ErrorFlags = ErrorFlags | 2;

            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1460));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1460));
                start = start + 6;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, firstNameBytes, end - start);
                FirstName = BytesToText(firstNameBytes);
            }
            else
                ErrorFlags = ErrorFlags | 2;

            byte[] heightBytes = new byte[10];
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1476));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1476));
                start = start + 3;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, heightBytes, end - start);
                Height = BytesToText(heightBytes);
            }
            else
                ErrorFlags = ErrorFlags | 64;

            byte[] eyeBytes = new byte[10];
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1486));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1486));
                start = start + 4;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, eyeBytes, end - start);
                EyeColor = BytesToText(eyeBytes);
            }
            else
                ErrorFlags = ErrorFlags | 128;

            byte[] sexBytes = new byte[3];
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1498));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1498));
                start = start + 4;
                // Three bytes are taken so that one leading space can be skipped. Lowercase 'f'
                // (102) and 'm' (109) are raised to 70 and 77 before the same mapping the barcode
                // parser uses.
                Array.Copy(data, start, sexBytes, 0, 3);
                if (sexBytes[0] == 32)
                    sexBytes[0] = sexBytes[1];
                if (sexBytes[0] == 102)
                    sexBytes[0] = 70;
                if (sexBytes[0] == 109)
                    sexBytes[0] = 77;
                if (sexBytes[0] == 49)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 50)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else if (sexBytes[0] == 77)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 70)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else Sex = "";
            }
            else
                ErrorFlags = ErrorFlags | 256;

            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1510));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1510));
                start = start + 6;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, BirthDateBytes, end - start);
                // One leading space is dropped by shifting bytes 1 to 10 down and terminating at
                // 10, so an 11-byte value shaped ' MM-DD-YYYY' lines up for ReorderDashedDate. The
                // BirthDate assigned inside is overwritten later by Parse.
                if (BirthDateBytes[0] == 32)
                {
                    BirthDateBytes[0] = BirthDateBytes[1];
                    BirthDateBytes[1] = BirthDateBytes[2];
                    BirthDateBytes[2] = BirthDateBytes[3];
                    BirthDateBytes[3] = BirthDateBytes[4];
                    BirthDateBytes[4] = BirthDateBytes[5];
                    BirthDateBytes[5] = BirthDateBytes[6];
                    BirthDateBytes[6] = BirthDateBytes[7];
                    BirthDateBytes[7] = BirthDateBytes[8];
                    BirthDateBytes[8] = BirthDateBytes[9];
                    BirthDateBytes[9] = BirthDateBytes[10];
                    BirthDateBytes[10] = 0;
                    BirthDate = BytesToText(BirthDateBytes);
                }
                // Reorders MM-DD-YYYY into YYYYMMDD in place. Its result is ignored, and Parse
                // later leaves a value that starts with 19 or 20 alone.
                ReorderDashedDate(BirthDateBytes, BirthDateBytes);
            }
            else
                ErrorFlags = ErrorFlags | 512;

            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1526));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1526));
                start = start + 4;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, ExpiryDateBytes, end - start);
                // Expiry gets the same leading-space shift and reorder, producing YYYYMMDD. The
                // license number below borrows its bytes 4 to 7, so this line must be read first.
                if (ExpiryDateBytes[0] == 32)
                {
                    ExpiryDateBytes[0] = ExpiryDateBytes[1];
                    ExpiryDateBytes[1] = ExpiryDateBytes[2];
                    ExpiryDateBytes[2] = ExpiryDateBytes[3];
                    ExpiryDateBytes[3] = ExpiryDateBytes[4];
                    ExpiryDateBytes[4] = ExpiryDateBytes[5];
                    ExpiryDateBytes[5] = ExpiryDateBytes[6];
                    ExpiryDateBytes[6] = ExpiryDateBytes[7];
                    ExpiryDateBytes[7] = ExpiryDateBytes[8];
                    ExpiryDateBytes[8] = ExpiryDateBytes[9];
                    ExpiryDateBytes[9] = ExpiryDateBytes[10];
                    ExpiryDateBytes[10] = 0;
                }
                ReorderDashedDate(ExpiryDateBytes, ExpiryDateBytes);
            }
            else
                ErrorFlags = ErrorFlags | 1024;

            byte[] licenseBytes = new byte[25];
            found = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1538));
            if (found != -1)
            {
                start = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1538));
                start = start + 6;
                end = text.IndexOf(lineEnd, start);
                CopyField(data, start, licenseBytes, end - start);
                // One leading space is shifted out of bytes 1 to 10, without writing a new
                // terminator.
                if (licenseBytes[0] == 32)
                {
                    licenseBytes[0] = licenseBytes[1];
                    licenseBytes[1] = licenseBytes[2];
                    licenseBytes[2] = licenseBytes[3];
                    licenseBytes[3] = licenseBytes[4];
                    licenseBytes[4] = licenseBytes[5];
                    licenseBytes[5] = licenseBytes[6];
                    licenseBytes[6] = licenseBytes[7];
                    licenseBytes[7] = licenseBytes[8];
                    licenseBytes[8] = licenseBytes[9];
                    licenseBytes[9] = licenseBytes[10];
                }
                // ReorderDashedDate moves the first 11 license bytes into the order 6-9, 0-1, 3-4,
                // so 'AB-CD-EFGH' becomes 'EFGHABCD'. Then bytes 4 to 7 of the reordered
                // ExpiryDateBytes, its month and day, are appended at 8 to 11, giving a
                // 12-character number.
                ReorderDashedDate(licenseBytes, licenseBytes);
                licenseBytes[8] = ExpiryDateBytes[4];
                licenseBytes[9] = ExpiryDateBytes[5];
                licenseBytes[10] = ExpiryDateBytes[6];
                licenseBytes[11] = ExpiryDateBytes[7];
                licenseBytes[12] = 0;
                LicenseNumber = BytesToText(licenseBytes);
            }
            else
                ErrorFlags = ErrorFlags | 1;
            return ErrorFlags;
        }
        /// <summary>
        /// Reads a fixed-width record by byte offset: name at 10-36, license number at 37-46,
        /// height at 58-59 and eye colour at 65-66. Each date is four bytes, then a three-letter
        /// month name turned into two digits, then two bytes. Jurisdiction, Address and UnitSystem
        /// come from fixed lookup entries. The birth date is discarded unless it starts with one of
        /// two lookup prefixes.
        /// </summary>
        public static int ParseFixedFormatA(byte[] data)
        {
            ErrorFlags = 0;
            byte[] buffer = new byte[25];

            Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(620);
            Address = StringTable.StringLookup.IZnP8hT2NK(1554);
            UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);
            // The 27 name bytes at offsets 10 to 36 fill NameBytes 0 to 26, and a terminator goes
            // at 27.
            int index = 10;
            for (; index < 37; index++)
            {
                NameBytes[index - 10] = data[index];
            }
            NameBytes[index - 10] = NullByte;
            string nameText = BytesToText(NameBytes);
            // The second space, searched from two past the first, becomes a comma (44), so
            // DetectNameDelimiter picks ',' and SplitName gets one split point: 'AAA BB CCC'
            // becomes 'AAA BB,CCC'. A space that is the last character is left alone.
            int position = nameText.IndexOf(' ');
            if (position != -1)
            {
                index = nameText.IndexOf(' ', position + 2);
                if (index != -1 && index < nameText.Length - 1)
                    NameBytes[index] = 44;
            }
            index = 37;
            for (; index < 47; index++)
            {
                buffer[index - 37] = data[index];
            }
            buffer[index - 37] = NullByte;
            LicenseNumber = BytesToText(buffer);
            // buffer is reused for each short field; each field writes its own terminator at 2, so
            // leftover license bytes beyond it are not read.
            buffer[0] = data[58];
            buffer[1] = data[59];
            buffer[2] = NullByte;
            Height = BytesToText(buffer);
            buffer[0] = data[65];
            buffer[1] = data[66];
            buffer[2] = NullByte;
            EyeColor = BytesToText(buffer);
            ExpiryDateBytes[0] = data[67];
            ExpiryDateBytes[1] = data[68];
            ExpiryDateBytes[2] = data[69];
            ExpiryDateBytes[3] = data[70];
            // ParseMonthName writes two month digits into buffer from the three letters at 71. For
            // an unknown name, bit 1024 is set and element 0 is zeroed so Parse skips expiry
            // normalisation, while the day bytes are still written.
            position = ParseMonthName(data, buffer, 71);
            if (position == 1)
            {
                ErrorFlags = ErrorFlags | 1024;
                ExpiryDateBytes[0] = NullByte;
            }
            else
            {
                ExpiryDateBytes[4] = buffer[0];
                ExpiryDateBytes[5] = buffer[1];
            }
            ExpiryDateBytes[6] = data[74];
            ExpiryDateBytes[7] = data[75];
            ExpiryDateBytes[8] = NullByte;

            // The birth date is assembled the same way from offsets 114 to 122, with bit 512 set
            // for an unknown month.
            BirthDateBytes[0] = data[114];
            BirthDateBytes[1] = data[115];
            BirthDateBytes[2] = data[116];
            BirthDateBytes[3] = data[117];
            position = ParseMonthName(data, buffer, 118);
            if (position == 1)
            {
                ErrorFlags = ErrorFlags | 512;
                BirthDateBytes[0] = NullByte;
            }
            else
            {
                BirthDateBytes[4] = buffer[0];
                BirthDateBytes[5] = buffer[1];
            }
            BirthDateBytes[6] = data[121];
            BirthDateBytes[7] = data[122];
            BirthDateBytes[8] = NullByte;
            // The birth date survives only if it starts with lookup entry 882 or 874; otherwise
            // its first nine bytes are zeroed and bit 512 is set. The expiry date gets no such
            // check.
            string birthText = BytesToText(BirthDateBytes);
            if (birthText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(882))
                || birthText.StartsWith(StringTable.StringLookup.IZnP8hT2NK(874)))
                return ErrorFlags;
            else
            {
                ErrorFlags = ErrorFlags | 512;
                position = 0;
                for (; position < 9; position++)
                    BirthDateBytes[position] = 0;
                return ErrorFlags;
            }
        }
        /// <summary>
        /// Reads a fixed-width record whose numbers and dates are base-32 text decoded by
        /// DecodeBase32. The first and last names, at 15-34 and 35-60, must match the pattern from
        /// lookup entry 1634, or the record is rejected through IsUnknownFormat. The license number
        /// comes from 8-14, AuxNumber from 1-6, AuxCode from 69-74, and each date from four
        /// characters turned into YYYYMMDD bytes.
        /// </summary>
        public static int ParseFixedFormatB(byte[] data)
        {
            ErrorFlags = 0;
            byte[] buffer = new byte[25];
            int index;
            byte[] firstBytes = new byte[25];
            byte[] lastBytes = new byte[30];
            byte[] licenseBytes = new byte[10];
            UInt64 encodedDate, oaDate, encodedNumber;
            byte[] auxBytes = new byte[6];

            Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(620);
            Address = StringTable.StringLookup.IZnP8hT2NK(1600);
            UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);
            index = 15;
            for (; index < 35; index++)
            {
                firstBytes[index - 15] = data[index];
            }
            firstBytes[index - 15] = NullByte;
            int year, month, day;
            string firstText = BytesToText(firstBytes);
            index = 35;
            for (; index < 61; index++)
            {
                lastBytes[index - 35] = data[index];
            }
            lastBytes[index - 35] = NullByte;
            string lastText = BytesToText(lastBytes);
            // FirstName is assigned before the last name is checked, so a record rejected on its
            // last name still leaves FirstName filled.
            if (System.Text.RegularExpressions.Regex.Match(firstText, StringTable.StringLookup.IZnP8hT2NK(1634)).Success)
                FirstName = BytesToText(firstBytes);
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }
            if (System.Text.RegularExpressions.Regex.Match(lastText, StringTable.StringLookup.IZnP8hT2NK(1634)).Success)
                LastName = BytesToText(lastBytes);
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }
            // The license number is bytes 8 to 14, with a terminator at index 7 of its 10-byte
            // buffer.
            index = 8;
            for (; index < 15; index++)
            {
                licenseBytes[index - 8] = data[index];
            }
            licenseBytes[index - 8] = NullByte;
            LicenseNumber = BytesToText(licenseBytes);
            // Bytes 1 to 6 with a terminator at index 6, so DecodeBase32 reads exactly six
            // characters.
            index = 1;
            for (; index < 7; index++)
            {
                buffer[index - 1] = data[index];
            }
            buffer[index - 1] = NullByte;
            // Six base-32 characters become a number, and a number of 6, 7 or 8 digits gets a
            // lookup prefix. The checks run in order, so a prefix that brings the length up to the
            // next tested value triggers the next prefix as well.
            encodedNumber = DecodeBase32(buffer);
            AuxNumber = encodedNumber.ToString();
            if (AuxNumber.Length == 6)
                AuxNumber = StringTable.StringLookup.IZnP8hT2NK(1666) + AuxNumber;
            if (AuxNumber.Length == 7)
                AuxNumber = StringTable.StringLookup.IZnP8hT2NK(1676) + AuxNumber;
            if (AuxNumber.Length == 8)
                AuxNumber = StringTable.StringLookup.IZnP8hT2NK(1684) + AuxNumber;
            // AuxCode is the six bytes at 69 to 74.
            index = 69;
            for (; index < 75; index++)
            {
                auxBytes[index - 69] = data[index];
            }
            // Trailing spaces become zero bytes, scanning back from index 5, stopping at the first
            // non-space and never clearing below index 2.
            index = auxBytes.Length - 1;
            for (; index > 1; index--)
            {
                if (auxBytes[index] == 32)
                    auxBytes[index] = NullByte;
                else
                    break;
            }
            AuxCode = BytesToText(auxBytes);

            ExpiryDateBytes[0] = NullByte;
            buffer[0] = data[61];
            buffer[1] = data[62];
            buffer[2] = data[63];
            buffer[3] = data[64];
            buffer[4] = NullByte;
            // Four base-32 characters from 61 to 64 give a number. 328748 is subtracted, and the
            // remainder is read by DateTime.FromOADate as a count of days, so a decoded value of
            // 328748 plus N gives the day N on that scale.
            encodedDate = DecodeBase32(buffer);
            oaDate = encodedDate - 328748UL;
            DateTime expiry = DateTime.FromOADate((double)oaDate);
            year = expiry.Year;
            month = expiry.Month;
            day = expiry.Day;
            string expiryMonth = month.ToString();
            string expiryDay = day.ToString();
            // A one-digit month or day gets the lookup 1684 prefix before year, month and day are
            // joined; the first 8 bytes of the ASCII result go into ExpiryDateBytes.
            if (expiryMonth.Length < 2) expiryMonth = StringTable.StringLookup.IZnP8hT2NK(1684) + expiryMonth;
            if (expiryDay.Length < 2) expiryDay = StringTable.StringLookup.IZnP8hT2NK(1684) + expiryDay;
            string expiryText = year.ToString() + expiryMonth + expiryDay;
            buffer = TextToBytes(expiryText);
            Array.Copy(buffer, ExpiryDateBytes, 8);
            // The birth date is decoded the same way from the four characters at 83 to 86.
            BirthDateBytes[0] = NullByte;
            buffer[0] = data[83];
            buffer[1] = data[84];
            buffer[2] = data[85];
            buffer[3] = data[86];
            buffer[4] = NullByte;
            encodedDate = DecodeBase32(buffer);
            oaDate = encodedDate - 328748UL;
            DateTime birth = DateTime.FromOADate((double)oaDate);
            year = birth.Year;
            month = birth.Month;
            day = birth.Day;
            string birthMonth = month.ToString();
            string birthDay = day.ToString();
            if (birthMonth.Length < 2) birthMonth = StringTable.StringLookup.IZnP8hT2NK(1684) + birthMonth;
            if (birthDay.Length < 2) birthDay = StringTable.StringLookup.IZnP8hT2NK(1684) + birthDay;
            string birthText = year.ToString() + birthMonth + birthDay;
            buffer = TextToBytes(birthText);
            Array.Copy(buffer, BirthDateBytes, 8);
            return ErrorFlags;
        }
        /// <summary>
        /// Reads a '^'-separated track record: the city from byte 2 up to the first '^', then the
        /// name and the address, then a license field that follows lookup entry 1690 and ends at
        /// '='. A second block, found by lookup entry 1706, holds the dates and fixed-position
        /// physical details. The record is accepted only if its first two bytes are 79 and 72 and
        /// entry 1690 occurs.
        /// </summary>
        private static int ParseMagstripeA(byte[] data, string text)
        {
            ErrorFlags = 0;
            int index;
            int shiftIndex = 0;
            int nameStart, addressStart;
            int nameLength = 35;
            byte[] trackBytes = new byte[45];
            byte[] cityBytes = new byte[15];
            byte[] addressBytes = new byte[35];
            byte[] licenseBytes = new byte[15];
            byte[] postalBytes = new byte[6];
            byte[] classBytes = new byte[2];
            byte[] restrictionsBytes = new byte[2];
            byte[] sexBytes = new byte[2];
            byte[] heightBytes = new byte[4];
            byte[] eyeBytes = new byte[4];
            byte[] hairBytes = new byte[4];
            byte[] weightBytes = new byte[4];

            // trimmedText and trimmedLength are overwritten here and again for the license number
            // below.
            trimmedText = BytesToText(data);
            trimmedLength = trimmedText.Length;

            int position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1690));
            if (data[0] == 79 && data[1] == 72 && position != -1)
            {
                Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(340);
                UnitSystem = StringTable.StringLookup.IZnP8hT2NK(814);
            }
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }

            // The first '^' ends the city. A position beyond 15 is clamped to 15, so at most 13
            // city bytes are copied, starting at index 2. Without any '^', bit 8 is set and
            // parsing stops.
            position = text.IndexOf('^');
            if (position > 15)
                position = 15;
            if (position != -1)
            {
                for (index = 2; index < position; index++)
                {
                    if (data[index] != 94)
                        cityBytes[index - 2] = data[index];
                    else
                    {
                        cityBytes[index - 2] = 0;
                        break;
                    }
                }
                City = BytesToText(cityBytes);
            }
            else
            {
                ErrorFlags = ErrorFlags | 8;
                return ErrorFlags;
            }

            // The name starts just after the '^' and runs for up to 35 bytes or until the next
            // '^'. When a '^' stops the loop, index moves past it so the address starts on the
            // next byte; a full 35-byte name is terminated at NameBytes[35] instead.
            nameStart = position;
            nameLength = 35;
            if (data[nameStart] == 94)
            {
                nameStart++;
            }
            for (index = nameStart; index < nameStart + nameLength; index++)
            {
                if (data[index] != 94)
                    NameBytes[index - nameStart] = data[index];
                else
                {
                    NameBytes[index - nameStart] = NullByte;
                    break;
                }
            }
            if (index < nameStart + 35)
                index++;
            else
                NameBytes[index - nameStart] = NullByte;

            // The address runs for up to 34 bytes and ends at '^' or '?'. A '$' inside it becomes
            // a space when the next byte is neither '^' nor a space, and otherwise ends the
            // address; for example, 'AAA$BBB' gives 'AAA BBB'.
            addressStart = index;
            for (index = addressStart; index < addressStart + 34; index++)
            {
                if (data[index] != 94 && data[index] != '$' && data[index] != '?')
                    addressBytes[index - addressStart] = data[index];
                else
                {
                    if (data[index] == 94 || data[index] == '?')
                    {
                        addressBytes[index - addressStart] = NullByte;
                        break;
                    }
                    else if (data[index] == '$' && data[index + 1] != 94 && data[index + 1] != 32 && data[index] != '?')
                        addressBytes[index - addressStart] = 32;
                    else
                    {
                        addressBytes[index - addressStart] = NullByte;
                        break;
                    }
                }
            }
            if (index == addressStart + 34)
                addressBytes[index - addressStart] = NullByte;
            Address = BytesToText(addressBytes);

            // The license value runs from six characters after lookup entry 1690 to the first '='.
            // Its first two digit pairs become letters by adding 64, so '01' gives 'A' (65) and
            // '02' gives 'B', and the remaining characters shift two places left: '0102345'
            // becomes 'AB345'.
            position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1690));
            if (position != -1)
            {
                position = position + 6;
                int separator = text.IndexOf('=');
                CopyField(data, position, licenseBytes, separator - position);
                trimmedText = BytesToText(licenseBytes);
                trimmedLength = trimmedText.Length;
                // trackBytes serves as three-byte scratch space to parse each digit pair.
                trackBytes[0] = licenseBytes[0];
                trackBytes[1] = licenseBytes[1];
                trackBytes[2] = NullByte;
                string firstPair = BytesToText(trackBytes);
                int firstLetter = int.Parse(firstPair);
                firstLetter = firstLetter + 64;
                licenseBytes[0] = (byte)firstLetter;

                trackBytes[0] = licenseBytes[2];
                trackBytes[1] = licenseBytes[3];
                trackBytes[2] = NullByte;
                string secondPair = BytesToText(trackBytes);
                int secondLetter = int.Parse(secondPair);
                secondLetter = secondLetter + 64;
                licenseBytes[1] = (byte)secondLetter;
                shiftIndex = 2;
                shiftIndex = 2;
                for (; shiftIndex < trimmedLength && shiftIndex + 2 < licenseBytes.Length; shiftIndex++)
                {
                    licenseBytes[shiftIndex] = licenseBytes[shiftIndex + 2];
                }
                LicenseNumber = BytesToText(licenseBytes);
            }
            else
                ErrorFlags = ErrorFlags | 1;

            // The 13 bytes at lookup entry 1706 hold the dates. The birth date is built as the
            // ASCII digits '2' and '0' followed by bytes 1-2 and 9-12, and the expiry date is
            // bytes 5-12; each is terminated at index 8. A missing entry sets only bit 512,
            // although the expiry date is lost too.
            position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1706));
            if (position != -1)
            {
                Array.Copy(data, position, trackBytes, 0, 13);
                BirthDateBytes[0] = 50;
                BirthDateBytes[1] = 48;
                BirthDateBytes[2] = trackBytes[1];
                BirthDateBytes[3] = trackBytes[2];
                BirthDateBytes[4] = trackBytes[9];
                BirthDateBytes[5] = trackBytes[10];
                BirthDateBytes[6] = trackBytes[11];
                BirthDateBytes[7] = trackBytes[12];
                BirthDateBytes[8] = 0;
                ExpiryDateBytes[0] = trackBytes[5];
                ExpiryDateBytes[1] = trackBytes[6];
                ExpiryDateBytes[2] = trackBytes[7];
                ExpiryDateBytes[3] = trackBytes[8];
                ExpiryDateBytes[4] = trackBytes[9];
                ExpiryDateBytes[5] = trackBytes[10];
                ExpiryDateBytes[6] = trackBytes[11];
                ExpiryDateBytes[7] = trackBytes[12];
                ExpiryDateBytes[8] = 0;

                // The 42 bytes after those 13 hold fixed-position fields: postal code 2-6, class
                // 13, restrictions 15, sex 29, height 30-32, weight 33-35, hair 36-38 and eye
                // colour 39-41. Sex uses the same byte mapping as the barcode parser.
                position = position + 13;
                Array.Copy(data, position, trackBytes, 0, 42);
                postalBytes[0] = trackBytes[2];
                postalBytes[1] = trackBytes[3];
                postalBytes[2] = trackBytes[4];
                postalBytes[3] = trackBytes[5];
                postalBytes[4] = trackBytes[6];
                postalBytes[5] = 0;
                PostalCode = BytesToText(postalBytes);

                classBytes[0] = trackBytes[13];
                classBytes[1] = 0;
                LicenseClass = BytesToText(classBytes);

                restrictionsBytes[0] = trackBytes[15];
                restrictionsBytes[1] = 0;
                Restrictions = BytesToText(restrictionsBytes);

                sexBytes[0] = trackBytes[29];
                sexBytes[1] = 0;
                if (sexBytes[0] == 49)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 50)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else if (sexBytes[0] == 77)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 70)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else Sex = "";
                heightBytes[0] = trackBytes[30];
                heightBytes[1] = trackBytes[31];
                heightBytes[2] = trackBytes[32];
                heightBytes[3] = 0;
                Height = BytesToText(heightBytes);

                weightBytes[0] = trackBytes[33];
                weightBytes[1] = trackBytes[34];
                weightBytes[2] = trackBytes[35];
                weightBytes[3] = 0;
                Weight = BytesToText(weightBytes);

                hairBytes[0] = trackBytes[36];
                hairBytes[1] = trackBytes[37];
                hairBytes[2] = trackBytes[38];
                hairBytes[3] = 0;
                HairColor = BytesToText(hairBytes);

                eyeBytes[0] = trackBytes[39];
                eyeBytes[1] = trackBytes[40];
                eyeBytes[2] = trackBytes[41];
                eyeBytes[3] = 0;
                EyeColor = BytesToText(eyeBytes);
            }
            else
                ErrorFlags = ErrorFlags | 512;

            return ErrorFlags;
        }
        /// <summary>
        /// Reads the same track layout as ParseMagstripeA, with these differences. Acceptance needs
        /// bytes 1 and 2 to be 66 and 67 and lookup entry 1712 to occur. The city starts at byte 3,
        /// commas are dropped from the name and the license number is copied as is. The detail
        /// block starts 17 bytes after the date block, and the postal code is six bytes.
        /// Jurisdiction and the metric UnitSystem are fixed.
        /// </summary>
        private static int ParseMagstripeB(byte[] data, string text)
        {
            ErrorFlags = 0;
            int index = 0;
            int nameStart, addressStart;
            int nameLength = 35;
            byte[] trackBytes = new byte[45];
            byte[] cityBytes = new byte[15];
            byte[] addressBytes = new byte[35];
            byte[] licenseBytes = new byte[15];
            byte[] postalBytes = new byte[7];
            byte[] classBytes = new byte[2];
            byte[] restrictionsBytes = new byte[2];
            byte[] sexBytes = new byte[2];
            byte[] heightBytes = new byte[4];
            byte[] eyeBytes = new byte[4];
            byte[] weightBytes = new byte[4];
            byte[] hairBytes = new byte[4];

            trimmedText = BytesToText(data);
            trimmedLength = trimmedText.Length;

            int position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1712));
            if (data[1] == 66 && data[2] == 67 && position != -1)
            {
                Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(476);
                UnitSystem = StringTable.StringLookup.IZnP8hT2NK(804);
            }
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }

            position = text.IndexOf('^');
            if (position > 15)
                position = 15;
            if (position != -1)
            {
                // The city runs from byte 3, so at most 12 bytes come before the clamped position
                // 15.
                for (index = 3; index < position; index++)
                {
                    if (data[index] != 94)
                        cityBytes[index - 3] = data[index];
                    else
                    {
                        cityBytes[index - 3] = 0;
                        break;
                    }
                }
                City = BytesToText(cityBytes);
            }
            else
            {
                ErrorFlags = ErrorFlags | 8;
                return ErrorFlags;
            }

            nameStart = position;
            nameLength = 35;
            if (data[nameStart] == 94)
            {
                nameStart++;
            }
            // A comma is not copied, and nameStart moves up by one, so the next byte lands in the
            // comma's slot and 'AA,BB' becomes 'AABB'. The loop bound moves with nameStart, so
            // skipped commas do not shorten the name. A '$' followed by neither '^' nor a space is
            // stored as a space.
            for (index = nameStart; index < nameStart + nameLength; index++)
            {
                if (data[index] != 94 && data[index] != ',')
                    NameBytes[index - nameStart] = data[index];
                if (data[index] == 94)
                {
                    break;
                }
                if (data[index] == '$' && data[index + 1] != 94 && data[index + 1] != 32 && data[index] != '?')
                    NameBytes[index - nameStart] = 32;
                if (data[index] == ',')
                {
                    nameStart++;
                }
            }
            if (index < nameStart + 35)
                index++;
            else
                NameBytes[index - nameStart] = NullByte;

            addressStart = index;
            // The address ends at '$' or '?'. A '^' is skipped without being written, so its slot
            // stays zero and BytesToText stops there, which in effect also ends the address.
            for (index = addressStart; index < addressStart + 34; index++)
            {
                if (data[index] != 94 && data[index] != '$' && data[index] != '?')
                    addressBytes[index - addressStart] = data[index];
                else
                {
                    if (data[index] == '$' || data[index] == '?')
                    {
                        addressBytes[index - addressStart] = NullByte;
                        break;
                    }
                }
            }
            if (index == addressStart + 34)
                addressBytes[index - addressStart] = NullByte;
            Address = BytesToText(addressBytes);

            // The license value is copied as is, from six characters after lookup entry 1712 to
            // the first '='.
            position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1712));
            if (position != -1)
            {
                position = position + 6;
                int separator = text.IndexOf('=');
                CopyField(data, position, licenseBytes, separator - position);
                LicenseNumber = BytesToText(licenseBytes);
            }
            else
                ErrorFlags = ErrorFlags | 1;

            position = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1706));
            if (position != -1)
            {
                Array.Copy(data, position, trackBytes, 0, 13);
                BirthDateBytes[0] = 50;
                BirthDateBytes[1] = 48;
                BirthDateBytes[2] = trackBytes[1];
                BirthDateBytes[3] = trackBytes[2];
                BirthDateBytes[4] = trackBytes[9];
                BirthDateBytes[5] = trackBytes[10];
                BirthDateBytes[6] = trackBytes[11];
                BirthDateBytes[7] = trackBytes[12];
                BirthDateBytes[8] = 0;
                ExpiryDateBytes[0] = trackBytes[5];
                ExpiryDateBytes[1] = trackBytes[6];
                ExpiryDateBytes[2] = trackBytes[7];
                ExpiryDateBytes[3] = trackBytes[8];
                ExpiryDateBytes[4] = trackBytes[9];
                ExpiryDateBytes[5] = trackBytes[10];
                ExpiryDateBytes[6] = trackBytes[11];
                ExpiryDateBytes[7] = trackBytes[12];
                ExpiryDateBytes[8] = 0;

                // Here the detail block starts 17 bytes after the date block, and the postal code
                // takes bytes 2 to 7.
                position = position + 17;
                Array.Copy(data, position, trackBytes, 0, 42);
                postalBytes[0] = trackBytes[2];
                postalBytes[1] = trackBytes[3];
                postalBytes[2] = trackBytes[4];
                postalBytes[3] = trackBytes[5];
                postalBytes[4] = trackBytes[6];
                postalBytes[5] = trackBytes[7];
                postalBytes[6] = 0;
                PostalCode = BytesToText(postalBytes);

                classBytes[0] = trackBytes[13];
                classBytes[1] = 0;
                LicenseClass = BytesToText(classBytes);

                restrictionsBytes[0] = trackBytes[15];
                restrictionsBytes[1] = 0;
                Restrictions = BytesToText(restrictionsBytes);

                sexBytes[0] = trackBytes[29];
                sexBytes[1] = 0;
                if (sexBytes[0] == 49)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 50)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else if (sexBytes[0] == 77)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1020);
                else if (sexBytes[0] == 70)
                    Sex = StringTable.StringLookup.IZnP8hT2NK(1026);
                else Sex = "";
                heightBytes[0] = trackBytes[30];
                heightBytes[1] = trackBytes[31];
                heightBytes[2] = trackBytes[32];
                heightBytes[3] = 0;
                Height = BytesToText(heightBytes);

                weightBytes[0] = trackBytes[33];
                weightBytes[1] = trackBytes[34];
                weightBytes[2] = trackBytes[35];
                weightBytes[3] = 0;
                Weight = BytesToText(weightBytes);

                hairBytes[0] = trackBytes[36];
                hairBytes[1] = trackBytes[37];
                hairBytes[2] = trackBytes[38];
                hairBytes[3] = 0;
                HairColor = BytesToText(hairBytes);

                eyeBytes[0] = trackBytes[39];
                eyeBytes[1] = trackBytes[40];
                eyeBytes[2] = trackBytes[41];
                eyeBytes[3] = 0;
                EyeColor = BytesToText(eyeBytes);
            }
            else
                ErrorFlags = ErrorFlags | 512;

            return ErrorFlags;
        }
        /// <summary>
        /// Reads a fixed-width record: a 10-byte license number at 20, a 28-byte name at 30 copied
        /// into NameBytes, and from 58 an 8-byte expiry date followed at 75 by an 8-byte birth
        /// date. The license number and both dates must each match the pattern from lookup entry
        /// 448, or IsUnknownFormat is set and parsing stops.
        /// </summary>
        private static int ParseFixedFormatC(byte[] data, string text)
        {
            ErrorFlags = 0;
            byte[] dateBytes = new byte[40];
            byte[] licenseBytes = new byte[15];

            // Jurisdiction and UnitSystem are assigned before validation, so they stay set if the
            // record is rejected.
            Jurisdiction = StringTable.StringLookup.IZnP8hT2NK(588);
            UnitSystem = StringTable.StringLookup.IZnP8hT2NK(804);
            int offset = 20;
            Array.Copy(data, offset, licenseBytes, 0, 10);
            string fieldText = BytesToText(licenseBytes);
            if (System.Text.RegularExpressions.Regex.Match(fieldText, StringTable.StringLookup.IZnP8hT2NK(448)).Success)
                IsUnknownFormat = false;
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }
            LicenseNumber = BytesToText(licenseBytes);

            offset = 30;
            int dateOffset = 58;
            // The name goes into NameBytes without a terminator; Parse zeroed the buffer, so the
            // zeros from element 28 onward end it.
            Array.Copy(data, offset, NameBytes, 0, 28);
            Array.Copy(data, dateOffset, dateBytes, 0, 30);
            ExpiryDateBytes[0] = dateBytes[0];
            ExpiryDateBytes[1] = dateBytes[1];
            ExpiryDateBytes[2] = dateBytes[2];
            ExpiryDateBytes[3] = dateBytes[3];
            ExpiryDateBytes[4] = dateBytes[4];
            ExpiryDateBytes[5] = dateBytes[5];
            ExpiryDateBytes[6] = dateBytes[6];
            ExpiryDateBytes[7] = dateBytes[7];
            ExpiryDateBytes[8] = 0;
            fieldText = BytesToText(ExpiryDateBytes);
            if (System.Text.RegularExpressions.Regex.Match(fieldText, StringTable.StringLookup.IZnP8hT2NK(448)).Success)
                IsUnknownFormat = false;
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }
            BirthDateBytes[0] = dateBytes[17];
            BirthDateBytes[1] = dateBytes[18];
            BirthDateBytes[2] = dateBytes[19];
            BirthDateBytes[3] = dateBytes[20];
            BirthDateBytes[4] = dateBytes[21];
            BirthDateBytes[5] = dateBytes[22];
            BirthDateBytes[6] = dateBytes[23];
            BirthDateBytes[7] = dateBytes[24];
            BirthDateBytes[8] = 0;
            fieldText = BytesToText(BirthDateBytes);
            if (System.Text.RegularExpressions.Regex.Match(fieldText, StringTable.StringLookup.IZnP8hT2NK(448)).Success)
                IsUnknownFormat = false;
            else
            {
                IsUnknownFormat = true;
                return ErrorFlags;
            }

            return ErrorFlags;
        }

        /// <summary>
        /// Reads text as a base-32 number, most significant character first, with '0'-'9' worth 0-9
        /// and 'A'-'V' worth 10-31. Any other character returns 0, and empty text also gives 0. For
        /// example, '1A' gives 1 × 32 + 10 = 42. The loop length comes from BytesToText, so it
        /// stops at the first zero byte, and six characters reach at most 32^6 - 1 = 1073741823.
        /// </summary>
        public static UInt64 DecodeBase32(byte[] source)
        {
            double value = 0;
            int index;
            string text = BytesToText(source);
            for (index = 0; index < text.Length; index++)
            {
                if ((source[index] >= 48 && source[index] <= 57) || (source[index] >= 65 && source[index] <= 86))
                {
                    if (source[index] >= 48 && source[index] <= 57)
                        value = value * 32 + (source[index] - 48);
                    else value = value * 32 + (source[index] - 65 + 10);
                }
                else return 0;
            }
            return (UInt64)value;
        }

        /// <summary>
        /// Scans the shared NameBytes for up to 35 bytes or until the first zero, once each for '$'
        /// (36), ',' (44) and '@' (64). A delimiter is chosen only when exactly one of the three
        /// occurs; none or several gives a space. For example, 'A$B' gives '$' and 'A$B,C' gives a
        /// space. The choice is stored in NameDelimiter as well as returned.
        /// </summary>
        public static char DetectNameDelimiter(byte[] source)
        {
            bool hasDollar = false;
            bool hasComma = false;
            bool hasAt = false;
            int index = 0;
            for (index = 0; index < 35; index++)
            {
                if (NameBytes[index] == 36)
                {
                    hasDollar = true;
                    break;
                }
                if (NameBytes[index] == NullByte)
                {
                    break;
                }
            }
            for (index = 0; index < 35; index++)
            {
                if (NameBytes[index] == 44)
                {
                    hasComma = true;
                    break;
                }
                if (NameBytes[index] == NullByte)
                {
                    break;
                }
            }
            for (index = 0; index < 35; index++)
            {
                if (NameBytes[index] == 64)
                {
                    hasAt = true;
                    break;
                }
                if (NameBytes[index] == NullByte)
                {
                    break;
                }
            }
            NameDelimiter = ' ';
            if (hasDollar && !hasComma && !hasAt)
                NameDelimiter = '$';
            else if (!hasDollar & hasComma && !hasAt)
                NameDelimiter = ',';
            else if (!hasDollar && !hasComma & hasAt)
                NameDelimiter = '@';
            return NameDelimiter;
        }

        /// <summary>
        /// Splits source at each delimiter byte into up to four parts of at most 35 bytes, then
        /// assigns them to FirstName, MiddleName, LastName and NameSuffix according to the layout.
        /// It returns 0 after assigning and 1 when the parts do not fit the layout, leaving the
        /// fields unchanged. A part counts as missing when its first byte is zero, so an empty part
        /// between two delimiters acts like an absent one: with layout 2, 'A,,B' fails.
        /// </summary>
        public static int SplitName(byte[] source, int layout, char delimiter)
        {
            byte[] firstPart = new byte[20];
            byte[] middlePart = new byte[20];
            byte[] lastPart = new byte[20];
            byte[] suffixPart = new byte[10];
            byte[,] parts = new byte[4, 35];
            int partIndex, index, partStart;
            int failure = 1;
            int success = 0;
            parts[0, 0] = NullByte;
            parts[1, 0] = NullByte;
            parts[2, 0] = NullByte;
            parts[3, 0] = NullByte;
            // Sources longer than 40 bytes, the size of NameBytes, are refused outright.
            if (source.Length > 40)
                return failure;

            partIndex = 0;
            partStart = 0;
            string sourceText = BytesToText(source);
            index = 0;
            // The loop runs one step past the trimmed text length, so the byte after the last
            // character, normally the zero terminator, is stored in the current part and ends it.
            for (; index <= sourceText.Length; index++)
            {

                if (source[index] != delimiter)
                {
                    parts[partIndex, index - partStart] = source[index];
                }
                else if (source[index] == delimiter)
                {
                    parts[partIndex, index - partStart] = NullByte;
                    partIndex++;
                    if (partIndex >= 4 & (source[index + 1] != delimiter && source[index + 1] != 32 && source[index + 1] != NullByte || source[index] == delimiter))
                    {
                        break;
                    }
                    if (partIndex >= 4)
                        return ErrorFlags;
                    partStart = index + 1;
                }
            }
            // Layout 0: part 0 is the last name. Two parts add a first name, three add first and
            // middle names, and four are read as suffix, first and middle.
            if (layout == 0)
            {
                if (parts[0, 0] == NullByte)
                {
                    lastPart[0] = NullByte;
                    return failure;
                }
                else
                {
                    partIndex = 0;
                    // Parts are copied into 20-byte buffers (10 bytes for the suffix), so a longer
                    // part is cut; BytesToText stops at the buffer end when no zero follows.
                    for (; partIndex < lastPart.Length; partIndex++)
                        lastPart[partIndex] = parts[0, partIndex];
                    if(parts[2, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[1, partIndex];
                            middlePart[0] = NullByte;
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else if(parts[3, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[2, partIndex];
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte && parts[3, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < suffixPart.Length; partIndex++)
                                suffixPart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[2, partIndex];
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[3, partIndex];
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                }
            }
            else if (layout == 1)
            {
                // Layout 1: part 0 is the first name. Two parts add a last name, three add middle
                // and last names, and four add middle name, last name and suffix.
                if (parts[0, 0] == NullByte)
                {
                    firstPart[0] = NullByte;
                    return failure;
                }
                else
                {
                    partIndex = 0;
                    for (; partIndex < firstPart.Length; partIndex++)
                        firstPart[partIndex] = parts[0, partIndex];
                    if (parts[2, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < lastPart.Length; partIndex++)
                                lastPart[partIndex] = parts[1, partIndex];
                            middlePart[0] = NullByte;
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else if (parts[3, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < lastPart.Length; partIndex++)
                                lastPart[partIndex] = parts[2, partIndex];
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte && parts[3, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < lastPart.Length; partIndex++)
                                lastPart[partIndex] = parts[2, partIndex];
                            partIndex = 0;
                            for (; partIndex < suffixPart.Length; partIndex++)
                                suffixPart[partIndex] = parts[3, partIndex];
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                }
            }
            else if (layout == 2)
            {
                // Layout 2: part 0 is the last name. Two parts add a first name, three add first
                // and middle names, and four add first name, middle name and suffix.
                if (parts[0, 0] == NullByte)
                {
                    lastPart[0] = NullByte;
                    return failure;
                }
                else
                {
                    partIndex = 0;
                    for (; partIndex < lastPart.Length; partIndex++)
                        lastPart[partIndex] = parts[0, partIndex];
                    if (parts[2, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[1, partIndex];
                            middlePart[0] = NullByte;
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else if (parts[3, 0] == NullByte)
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[2, partIndex];
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                    else
                    {
                        if (parts[1, 0] != NullByte && parts[2, 0] != NullByte && parts[3, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < firstPart.Length; partIndex++)
                                firstPart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[2, partIndex];
                            partIndex = 0;
                            for (; partIndex < suffixPart.Length; partIndex++)
                                suffixPart[partIndex] = parts[3, partIndex];
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                }
            }
            else if (layout == 3)
            {
                // Layout 3: part 0 is the first name, and part 3 must hold the last name. Part 1,
                // when present, is the middle name and part 2 the suffix, in any combination.
                if (parts[0, 0] == NullByte)
                {
                    firstPart[0] = NullByte;
                    return failure;
                }
                else
                {
                    partIndex = 0;
                    for (; partIndex < firstPart.Length; partIndex++)
                        firstPart[partIndex] = parts[0, partIndex];
                    if (parts[3, 0] == NullByte)
                    {
                        lastPart[0] = NullByte;
                        return failure;
                    }
                    else
                    {
                        partIndex = 0;
                        for (; partIndex < lastPart.Length; partIndex++)
                            lastPart[partIndex] = parts[3, partIndex];
                        if (parts[1, 0] == NullByte && parts[2, 0] == NullByte)
                        {
                            suffixPart[0] = NullByte;
                            middlePart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else if (parts[1, 0] != NullByte && parts[2, 0] == NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[1, partIndex];
                            suffixPart[0] = NullByte;
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else if (parts[1, 0] != NullByte && parts[2, 0] != NullByte)
                        {
                            partIndex = 0;
                            for (; partIndex < middlePart.Length; partIndex++)
                                middlePart[partIndex] = parts[1, partIndex];
                            partIndex = 0;
                            for (; partIndex < suffixPart.Length; partIndex++)
                                suffixPart[partIndex] = parts[2, partIndex];
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else if (parts[1, 0] == NullByte && parts[2, 0] != NullByte)
                        {
                            middlePart[0] = NullByte;
                            partIndex = 0;
                            for (; partIndex < suffixPart.Length; partIndex++)
                                suffixPart[partIndex] = parts[2, partIndex];
                            FirstName = BytesToText(firstPart);
                            MiddleName = BytesToText(middlePart);
                            LastName = BytesToText(lastPart);
                            NameSuffix = BytesToText(suffixPart);
                            return success;
                        }
                        else
                            return failure;
                    }
                }
            }
            else
            {
                // Any other layout value clears all four name fields, since the part buffers are
                // still empty, and reports success.
                FirstName = BytesToText(firstPart);
                MiddleName = BytesToText(middlePart);
                LastName = BytesToText(lastPart);
                NameSuffix = BytesToText(suffixPart);
                return success;
            }
        }

        /// <summary>
        /// Splits a value shaped YYYYMMDD: bytes 0-3 go to year and 4-7 to monthDay, each ending in
        /// a zero at index 4. It returns 0 only when the year starts with ASCII '1' and '9';
        /// otherwise it returns 1, with the split still written. For example, '19AABBCC' gives year
        /// '19AA' and monthDay 'BBCC'.
        /// </summary>
        public static int SplitYearFirstDate(byte[] source, byte[] year, byte[] monthDay)
        {
            int index = 0;
            for (index = 0; index < 4; index++)
            {
                year[index] = source[index];
            }
            // Five bytes (4 to 8) are copied, but the terminator written below overwrites index 4
            // of monthDay.
            for (index = 4; index < 9; index++)
            {
                monthDay[index - 4] = source[index];
            }
            year[4] = NullByte;
            monthDay[4] = NullByte;
            if (year[0] == 49 && year[1] == 57)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Splits a value shaped MM-DD-YYYY by position: the year from bytes 6-9, month and day
        /// from 0-1 and 3-4, skipping the separators at 2 and 5 without checking them. It returns 0
        /// only for a year starting with 19.
        /// </summary>
        public static int SplitDashedDate(byte[] source, byte[] year, byte[] monthDay)
        {
            year[0] = source[6];
            year[1] = source[7];
            year[2] = source[8];
            year[3] = source[9];
            monthDay[0] = source[0];
            monthDay[1] = source[1];
            monthDay[2] = source[3];
            monthDay[3] = source[4];
            year[4] = NullByte;
            monthDay[4] = NullByte;
            if (year[0] == 49 && year[1] == 57)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Splits a value shaped MMDDYYYY: month and day from bytes 0-3 and the year from 4-7. It
        /// returns 0 only for a year starting with 19.
        /// </summary>
        public static int SplitMmddyyyyDate(byte[] source, byte[] year, byte[] monthDay)
        {
            year[0] = source[4];
            year[1] = source[5];
            year[2] = source[6];
            year[3] = source[7];
            monthDay[0] = source[0];
            monthDay[1] = source[1];
            monthDay[2] = source[2];
            monthDay[3] = source[3];
            year[4] = NullByte;
            monthDay[4] = NullByte;
            if (year[0] == 49 && year[1] == 57)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Rewrites MM-DD-YYYY as YYYYMMDD plus a zero terminator. The first 11 source bytes are
        /// copied first because callers pass the same array as source and target, and writing
        /// target[0] would otherwise overwrite byte 0 before it is read. It returns 0 when bytes 2
        /// and 5 are '-' (45) and 1 otherwise, but the reorder happens either way.
        /// </summary>
        public static int ReorderDashedDate(byte[] source, byte[] target)
        {
            int index = 0;
            byte[] copy = new byte[15];
            for (index = 0; index < 11; index++)
            {
                copy[index] = source[index];
            }
            target[0] = copy[6];
            target[1] = copy[7];
            target[2] = copy[8];
            target[3] = copy[9];
            target[4] = copy[0];
            target[5] = copy[1];
            target[6] = copy[3];
            target[7] = copy[4];
            target[8] = NullByte;

            if (copy[2] == 45 && copy[5] == 45)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Rewrites MMDDYYYY as YYYYMMDD in place, working from a 9-byte copy. It returns 0 when
        /// the result starts with 19 or 20 and 1 otherwise; the target is rewritten either way.
        /// </summary>
        public static int ReorderMmddyyyyDate(byte[] source, byte[] target)
        {
            int index = 0;
            byte[] copy = new byte[15];
            for (index = 0; index < 9; index++)
            {
                copy[index] = source[index];
            }
            target[0] = copy[4];
            target[1] = copy[5];
            target[2] = copy[6];
            target[3] = copy[7];
            target[4] = copy[0];
            target[5] = copy[1];
            target[6] = copy[2];
            target[7] = copy[3];
            target[8] = NullByte;

            if ((target[0] == 49 && target[1] == 57) || (target[0] == 50 && target[1] == 48))
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Turns a three-letter uppercase month abbreviation at offset into two ASCII digits in
        /// month[0] and month[1], returning 0 on success and 1 when the letters match no month. The
        /// first letter picks a case, and the second letter, or the third for 'M', tells months
        /// with the same start apart: 'JUL' gives '07', 'JUN' '06', 'MAR' '03' and 'MAY' '05'. A
        /// first letter outside the handled set returns 0 with month[0] set to zero.
        /// </summary>
        public static int ParseMonthName(byte[] source, byte[] month, int offset)
        {
            int result = 0;
            month[0] = NullByte;
            switch (source[offset])
            {
                case 65:
                    if (source[offset + 1] == 80)
                    {
                        month[0] = 48;
                        month[1] = 52;
                    }
                    else if (source[offset + 1] == 85)
                    {
                        month[0] = 48;
                        month[1] = 56;
                    }
                    else result = 1;
                    break;
                case 68:
                    if (source[offset + 1] == 69)
                    {
                        month[0] = 49;
                        month[1] = 50;
                    }
                    else result = 1;
                    break;
                case 70:
                    if (source[offset + 1] == 69)
                    {
                        month[0] = 48;
                        month[1] = 50;
                    }
                    else result = 1;
                    break;
                case 74:
                    if (source[offset + 1] == 65)
                    {
                        month[0] = 48;
                        month[1] = 49;
                    }
                    else if (source[offset + 1] == 85)
                    {
                        if (source[offset + 2] == 76)
                        {
                            month[0] = 48;
                            month[1] = 55;
                        }
                        else if (source[offset + 2] == 78)
                        {
                            month[0] = 48;
                            month[1] = 54;
                        }
                        else result = 1;
                    }
                    else result = 1;
                    break;
                case 77:
                    if (source[offset + 2] == 82)
                    {
                        month[0] = 48;
                        month[1] = 51;
                    }
                    else if (source[offset + 2] == 89)
                    {
                        month[0] = 48;
                        month[1] = 53;
                    }
                    else result = 1;
                    break;
                case 78:
                    if (source[offset + 1] == 79)
                    {
                        month[0] = 49;
                        month[1] = 49;
                    }
                    else result = 1;
                    break;
                case 79:
                    if (source[offset + 1] == 67)
                    {
                        month[0] = 49;
                        month[1] = 48;
                    }
                    else result = 1;
                    break;
                case 83:
                    if (source[offset + 1] == 69)
                    {
                        month[0] = 48;
                        month[1] = 57;
                    }
                    else result = 1;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds year and monthDay from a date that contains a month name, with each part at a
        /// given offset. The year's first byte must be '1' or '2' (49 or 50), and the month name
        /// must be recognised; either failure zeroes element 0 of both outputs and returns 1. On
        /// success monthDay holds the two month digits followed by the two day bytes.
        /// </summary>
        public static int SplitTextMonthDate(byte[] source, byte[] year, byte[] monthDay, int monthOffset, int dayOffset, int yearOffset)
        {
            int result = 0;
            int monthResult = 0;
            year[0] = NullByte;
            monthDay[0] = NullByte;
            year[0] = source[yearOffset];
            year[1] = source[yearOffset + 1];
            year[2] = source[yearOffset + 2];
            year[3] = source[yearOffset + 3];
            year[4] = NullByte;
            if (year[0] != 50 && year[0] != 49)
            {
                result = 1;
                year[0] = NullByte;
                monthDay[0] = NullByte;
                return result;
            }
            else
            {
                monthResult = ParseMonthName(source, monthDay, monthOffset);
                if (monthResult == 1)
                {
                    result = 1;
                    year[0] = NullByte;
                    monthDay[0] = NullByte;
                    return result;
                }
                else
                {
                    monthDay[2] = source[dayOffset];
                    monthDay[3] = source[dayOffset + 1];
                    monthDay[4] = NullByte;
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads the date the same way as SplitTextMonthDate but writes YYYYMMDD plus a terminator
        /// into target. The first 11 source bytes are copied before writing because Parse passes
        /// the same array twice, so yearOffset + 3 and dayOffset + 1 must stay below 11. On
        /// failure, target is left untouched and 1 is returned.
        /// </summary>
        public static int ReorderTextMonthDate(byte[] source, byte[] target, int monthOffset, int dayOffset, int yearOffset)
        {
            int result = 0;
            byte[] copy = new byte[15];
            byte[] month = new byte[10];
            int index = 0;
            if (source[yearOffset] != 50 && source[yearOffset] != 49)
            {
                result = 1;
                return result;
            }
            else
            {
                index = 0;
                for (; index < 11; index++)
                {
                    copy[index] = source[index];

                }
                index = ParseMonthName(source, month, monthOffset);
                if (index == 1)
                {
                    result = 1;
                    return result;
                }
                else
                {
                    target[4] = month[0];
                    target[5] = month[1];
                    target[0] = copy[yearOffset];
                    target[1] = copy[yearOffset + 1];
                    target[2] = copy[yearOffset + 2];
                    target[3] = copy[yearOffset + 3];
                    target[6] = copy[dayOffset];
                    target[7] = copy[dayOffset + 1];
                    target[8] = NullByte;
                    return result;
                }
            }
        }

        /// <summary>
        /// Reverses a byte substitution on the input from the lookup entry 280 marker onward. Bytes
        /// before the marker are copied unchanged. From the marker, up to 200 bytes go through a
        /// 128-row table, the first three of every four through column 0 and the fourth through
        /// column 1. For a 300-byte input with the marker at 50, bytes 0-49 are copied, 50-249
        /// decoded and 250-299 left as zeros in the 2000-byte result.
        /// </summary>
        public static byte[] DecodeSubstitution(byte[] data)
        {
            byte[,] table = new byte[,]{{0, 0}, {13, 1}, {2, 2}, {3, 3}, {4, 4}, {5, 5}, {10, 6}, {7, 7}, {8, 8}, {9, 9},
                {10, 10}, {11, 11}, {12, 12}, {13, 13}, {14, 14}, {15, 15}, {16, 16}, {17, 17}, {18, 18}, {19, 19},
                {20, 20}, {21, 21}, {22, 22}, {23, 23}, {24, 24}, {25, 13}, {26, 26}, {27, 27}, {28, 28}, {29, 29},
                {30, 10}, {31, 31}, {32, 52}, {33, 53}, {34, 54}, {35, 55}, {36, 48}, {37, 49}, {38, 50}, {39, 51},
                {40, 40}, {41, 41}, {42, 42}, {43, 43}, {32, 56}, {45, 57}, {46, 58}, {47, 59}, {60, 36}, {61, 37},
                {62, 38}, {63, 39}, {56, 32}, {57, 33}, {58, 34}, {59, 35}, {52, 51}, {53, 54}, {54, 58}, {55, 59},
                {48, 60}, {49, 61}, {50, 62}, {51, 63}, {76, 84}, {77, 85}, {78, 86}, {79, 87}, {72, 80}, {73, 81},
                {74, 82}, {75, 83}, {68, 72}, {69, 73}, {70, 74}, {71, 75}, {64, 88}, {65, 89}, {66, 90}, {67, 91},
                {80, 68}, {81, 69}, {82, 70}, {83, 71}, {88, 64}, {89, 65}, {90, 66}, {91, 67}, {84, 76}, {85, 77},
                {86, 78}, {87, 79}, {80, 72}, {81, 73}, {82, 74}, {83, 75}, {96, 96}, {97, 97}, {98, 98}, {99, 99},
                {100, 100}, {101, 101}, {102, 102}, {103, 103}, {104, 104}, {105, 105}, {106, 106}, {107, 107},
                {108, 108}, {109, 109}, {110, 110}, {111, 111}, {112, 112}, {113, 113}, {114, 114}, {115, 115},
                {116, 116}, {117, 117}, {118, 118}, {119, 119}, {120, 120}, {121, 121}, {122, 122}, {123, 123},
                {124, 124}, {125, 125}, {126, 126}, {127, 127}};
            byte[] decoded = new byte[300];
            byte[] tail = new byte[200];
            byte[] output = new byte[2000];
            string text = "";
            int index = 0;
            int code = 0;
            text = new System.Text.ASCIIEncoding().GetString(data, 0, data.Length);
            object item, mapped;
            int tailStart = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(280));
            int tailLength = data.Length - tailStart;
            if (tailLength > tail.Length)
                tailLength = tail.Length;
            Array.Copy(data, tailStart, tail, 0, tailLength);
            Array.Copy(data, 0, output, 0, tailStart);
            // The full 200-byte tail buffer is processed in 50 passes of four bytes, including the
            // zero padding past tailLength, but only tailLength decoded bytes are copied out.
            while (index <= tail.Length - 2)
            {
                item = tail.GetValue(index);
                // GetHashCode of a boxed byte is its value, so each byte value serves directly as
                // the table row.
                code = item.GetHashCode();
                mapped = table.GetValue(code, 0); decoded.SetValue(mapped, index); index++;
                item = tail.GetValue(index);
                code = item.GetHashCode();
                mapped = table.GetValue(code, 0); decoded.SetValue(mapped, index); index++;
                item = tail.GetValue(index);
                code = item.GetHashCode();
                mapped = table.GetValue(code, 0); decoded.SetValue(mapped, index); index++;
                item = tail.GetValue(index);
                code = item.GetHashCode();
                mapped = table.GetValue(code, 1); decoded.SetValue(mapped, index); index++;
            }
            Array.Copy(decoded, 0, output, tailStart, tailLength);
            byte lineFeed = 10;
            // A line feed replaces the byte just before the birth-date tag. The position comes
            // from the undecoded text; it lines up with output because both halves keep their
            // original offsets.
            int birthMarker = text.IndexOf(StringTable.StringLookup.IZnP8hT2NK(1032));
            if (birthMarker != -1)
            {
                birthMarker = birthMarker - 1;
                output.SetValue(lineFeed, birthMarker);
            }
            return output;
        }
        /// <summary>
        /// Deciphers the input with DES in ECB mode with zero padding, using the fixed key below.
        /// Only whole 8-byte blocks are used, so a 45-byte input gives 40 bytes and its last 5 are
        /// dropped. On success the plaintext goes at the start of a new 2000-byte array; on any
        /// exception, IsUnknownFormat is set and null is returned.
        /// </summary>
        public static byte[] DecryptDes(byte[] data)
        {
            // ECB mode does not use an initialisation vector; this zero array only fills the IV
            // property.
            byte[] iv = new byte[8];
            // placeholder key
            byte[] key = new byte[] {
                0x46, 0x2B, 0x73, 0x34, 0x64, 0x11, 0x0E, 0x79
            };
            int blockLength = data.Length / 8 * 8;
            byte[] blocks = new byte[blockLength];
            Array.Copy(data, blocks, blockLength);
            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(blocks);
                System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create();
                des.Mode = System.Security.Cryptography.CipherMode.ECB;
                des.Padding = System.Security.Cryptography.PaddingMode.Zeros;
                des.IV = iv;
                des.Key = key;
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read);
                cryptoStream.Read(blocks, 0, blocks.Length);
                byte[] decrypted = stream.ToArray();
                byte[] result = new byte[2000];
                // The plaintext goes at the front of a 2000-byte array so it can replace
                // DataBuffer without changing its size; the rest stays zero.
                Array.Copy(decrypted, result, decrypted.Length);
                stream.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                IsUnknownFormat = true;
                return null;
            }
        }
        /// <summary>
        /// Converts bytes up to the first zero or the end of the array into text and trims both
        /// ends. Any byte below 32 is replaced by a space in the source array itself, so calling it
        /// changes the caller's buffer: bytes 'A', 13, 'B', 0 give 'A B' and leave 32 where 13 was.
        /// </summary>
        private static string BytesToText(byte[] source)
        {
            string text = "";
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == 0)
                {
                    break;
                }
                if (source[i] < 32)
                    source[i] = 32;
                text = text + (char)source[i];
            }
            text = text.Trim();
            return text;
        }

        /// <summary>
        /// Like BytesToText, but it stops at a zero byte or after length bytes, keeps control
        /// bytes, does not trim and does not modify the source.
        /// </summary>
        private static string BytesToRawText(byte[] source, int length)
        {
            string text = "";
            for (int i = 0; i < length; i++)
            {
                if (source[i] == 0)
                {
                    break;
                }
                text = text + (char)source[i];
            }
            return text;
        }

        /// <summary>
        /// Copies up to length bytes from sourceIndex into the start of target, cutting the count
        /// to the size of target and to what remains of source. An out-of-range start, or a count
        /// that ends up zero or negative, copies nothing and leaves target unchanged; that is how
        /// callers can pass end - start when no end marker was found. Example: with a 2000-byte
        /// source, sourceIndex 1995, length 10 and a 20-byte target, 5 bytes are copied.
        /// </summary>
        private static void CopyField(byte[] source, int sourceIndex, byte[] target, int length)
        {
            if (sourceIndex < 0 || sourceIndex >= source.Length)
                return;
            if (length > target.Length)
                length = target.Length;
            if (length > source.Length - sourceIndex)
                length = source.Length - sourceIndex;
            if (length <= 0)
                return;
            Array.Copy(source, sourceIndex, target, 0, length);
        }

        /// <summary>
        /// Produces one byte per character; ASCIIEncoding turns any non-ASCII character into '?'.
        /// </summary>
        private static byte[] TextToBytes(string text)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding(); return encoding.GetBytes(text);
        }

        /// <summary>
        /// Like BytesToText, but it stops at the first byte below 32 instead of turning it into a
        /// space, and leaves the source unchanged: 'A', 13, 'B' gives 'A'.
        /// </summary>
        private static string BytesToTextUntilControl(byte[] source)
        {
            string text = "";
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == 0 || source[i] < 32)
                {
                    break;
                }
                text = text + (char)source[i];
            }
            text = text.Trim();
            return text;
        }

    }
}
