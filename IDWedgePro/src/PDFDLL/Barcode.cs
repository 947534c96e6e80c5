/*
 * Turns the decoded text of an identity-card barcode into a set of public static strings such as
 * name, address, birth and expiry dates, and physical traits. Parse417 is the entry point. It runs
 * Parse417Fields, which clears every result and undoes one of two recognized scramblings when the
 * input starts with their marker. It then hands the buffer to a card-specific parser chosen by its
 * leading characters. Each card parser fills the shared byte buffers and strings directly and
 * returns BarcodeProblem flags; Parse417Fields then splits the raw dates into year and month-day,
 * splits a combined name by per-state rules, and replaces commas with spaces. Because all state is
 * static, each call overwrites the previous results, and the helper conversions work on those same
 * shared buffers.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace PDFDLL
{
    /// <summary>
    /// Has only static members; a caller runs Parse417 and then reads the public *_DL strings
    /// together with the returned flag mask.
    /// </summary>
    class Barcode
    {
        public static string Version = "4.0";


        /// <summary>
        /// Zero byte used as the end marker in the fixed-size byte buffers. A test such as
        /// DOB_YYYYMMDD[0] != NULL means a card parser wrote something into that buffer during the
        /// current call. That only works because Parse417Fields clears the buffers before
        /// dispatching.
        /// </summary>
        public static byte NULL = 0x00;

        /// <summary>
        /// Bit mask of BarcodeProblem values for the current card. Each card parser sets it to 0
        /// and ORs in flags for fields it could not find. Parse417Fields then ORs in date and name
        /// flags, and clears some of them again with XOR when a fallback succeeds. In the
        /// unknown-card paths it is overwritten with UNKNOWN_CARD alone rather than OR'ed.
        /// </summary>
        public static int Problem = 0;

        /// <summary>
        /// ASCII text of buf1_B over the length of the input (shortened for the scrambled format),
        /// set after any descrambling and before the card parsers run.
        /// </summary>
        public static string PDF_String = "";
        /// <summary>
        /// String copy of the input used for all IndexOf searches. Positions found in it are used
        /// as offsets into the byte buffer, so it must keep one char per byte; the descramble paths
        /// replace it with the decoded text. ParseBC_Card reads this field directly rather than its
        /// bufS parameter, which the dispatcher passes as this same string.
        /// </summary>
        public static string buf1_S = "";
        /// <summary>
        /// Working byte buffer handed to the card parsers. It starts at 2000 bytes, is replaced
        /// with a larger array when the plain input is longer, and is replaced outright by the
        /// arrays DecryptIL and DecryptNC return. Since it is at least 2000 bytes and cleared
        /// before each parse, fixed-offset reads past the end of a short input see zeros.
        /// </summary>
        public static Byte[] buf1_B = new Byte[2000];

        /// <summary>
        /// Raw combined name for cards that do not give separate name fields, kept zero-terminated
        /// in 40 bytes. After the card parser runs, Parse417Fields splits it into First_DL, Mid_DL,
        /// Last_DL and Title_DL. Parse417NameFields refuses anything longer than 40 bytes, which is
        /// why the rebuilt versions are resized back to 40.
        /// </summary>
        public static byte[] fullname = new byte[40];

        /// <summary>
        /// Birth date bytes as the card stores them. The byte order differs between card types
        /// (YYYYMMDD, MMDDYYYY, MM-DD-YYYY or DD MMM YYYY), and Parse417Fields chooses the split by
        /// state and by the first two characters. Fifteen bytes leave room for the dashed and
        /// spaced forms plus a terminator.
        /// </summary>
        public static byte[] DOB_YYYYMMDD = new byte[15];

        /// <summary>
        /// Expiry date bytes as read; Parse417Fields rewrites them in place to YYYYMMDD and then
        /// copies them into Exp_DL.
        /// </summary>
        public static byte[] expP_DL = new byte[15];

        /// <summary>
        /// Outputs of the birth-date split: four characters plus a zero terminator each, later
        /// trimmed into DobYear_DL and DobMMDD_DL.
        /// </summary>
        public static byte[] dobyearP_DL = new byte[5];
        public static byte[] dobMMDDP_DL = new byte[5];
        /// <summary>
        /// Result strings. Parse417Fields resets all of them to empty at the start of each call,
        /// and card parsers assign the ones they find. RemoveCommas calls Replace on most of them
        /// at the end, which is why none may be left null.
        /// </summary>
        public static string State_DL;
        public static string City_DL;
        public static string Addr_DL;
        public static string First_DL;
        public static string Last_DL;
        public static string Mid_DL;
        public static string Title_DL;
        public static string Dl_DL;
        public static string Exp_DL;
        public static string Zip_DL;
        public static string Height_DL;
        public static string Eye_DL;
        public static string Sex_DL;
        public static string SSN_DL;
        public static string Rank_DL;
        public static string Class_DL;
        public static string Hair_DL;
        public static string Wt_DL;
        public static string Endr_DL;
        public static string Rest_DL;
        public static string DocIssDate_DL;
        public static string DobYear_DL;
        public static string DobMMDD_DL;
        public static string Country_DL;
        public static string Addr2_DL;
        public static string RealID_DL;

        /// <summary>
        /// Values for Country_DL; ParseAAMVA keeps a country code read from the card only when it
        /// equals one of these two.
        /// </summary>
        public const string USA = "USA";
        public const string CAN = "CAN";
        public static string Race_DL;

        /// <summary>
        /// Separator chosen by get_delimeters for the combined-name split in Parse417Fields.
        /// ParseAAMVA declares a local of the same name, so its element separator does not touch
        /// this field.
        /// </summary>
        public static char delim;
        /// <summary>
        /// Set true before dispatch and false by each parser that claims the buffer. Several
        /// parsers set it back to true to reject input that does not fit their layout, and
        /// Parse417Fields then reports UNKNOWN_CARD.
        /// </summary>
        public static bool Unknown;

        /// <summary>
        /// Scratch string and its length shared by several methods; in the shown code each use
        /// assigns them just before reading them, so no value carries meaning from one method to
        /// the next.
        /// </summary>
        static string TstString;

        static int TstStrLen = 0;

        /// <summary>
        /// Public entry point. Parse417Fields can throw when a card's layout does not match the
        /// offsets or lengths its parser expects. These four exception types are turned into an
        /// UNKNOWN_CARD result with the working buffers reset, and any other exception type reaches
        /// the caller. Result strings set before the throw are left as they were.
        /// </summary>
        public static int Parse417(byte[] buf1_b)
        {
            try
            {
                return Parse417Fields(buf1_b);
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is ArgumentException
                                       || ex is NullReferenceException || ex is FormatException)
            {
                Unknown = true;
                Problem = (int)(BarcodeProblem.UNKNOWN_CARD);
                buf1_B = new Byte[2000];
                buf1_S = "";
                return Problem;
            }
        }

        /// <summary>
        /// Returns the accumulated Problem mask, which also stays in the static Problem field for
        /// the caller to read.
        /// </summary>
        private static int Parse417Fields(byte[] buf1_b)
        {
            // Reset each result string so a field the new card lacks does not keep the previous
            // card's value, and so RemoveCommas at the end never calls Replace on null.
            State_DL = "";
            City_DL = "";
            Addr_DL = "";
            First_DL = "";
            Last_DL = "";
            Mid_DL = "";
            Title_DL = "";
            Dl_DL = "";
            Exp_DL = "";
            DobYear_DL = "";
            DobMMDD_DL = "";
            Zip_DL = "";
            Height_DL = "";
            Eye_DL = "";
            Sex_DL = "";
            SSN_DL = "";
            Rank_DL = "";
            Rest_DL = "";
            Endr_DL = "";
            Class_DL = "";
            Hair_DL = "";
            Wt_DL = "";
            DocIssDate_DL = "";
            Country_DL = "";
            Addr2_DL = "";
            Race_DL = "";
            RealID_DL = "";


            // Clear the shared byte buffers: later steps decide whether a date or name was found
            // by testing the first byte for zero, and the fixed-offset parsers write only some
            // positions.
            Array.Clear(buf1_B, 0, buf1_B.Length);

            Array.Clear(fullname, 0, fullname.Length);
            Array.Clear(DOB_YYYYMMDD, 0, DOB_YYYYMMDD.Length);
            Array.Clear(expP_DL, 0, expP_DL.Length);
            Array.Clear(dobMMDDP_DL, 0, dobMMDDP_DL.Length);
            Array.Clear(dobyearP_DL, 0, dobyearP_DL.Length);



            int i = 0;
            buf1_S = "";

            Problem = 0;
            // Stays true unless a dispatched parser claims the buffer.
            Unknown = true;
            // ASCII decoding turns each byte into exactly one char, with bytes above 0x7F becoming
            // '?'. An index found in buf1_S is therefore the same index in the byte array, which
            // every parser relies on when it copies bytes at positions it found by string search.
            buf1_S = Encoding.ASCII.GetString(buf1_b, 0, buf1_b.Length);

            // Marker prefix for the block-cipher format handled by DecryptNC. It is turned into a
            // string the same way as the input, so StartsWith compares both after the same
            // byte-to-char mapping.
            Byte[] encryptedVersionIndicator = new Byte[] { 0xE7, 0x4A, 0x6C, 0x57, 0x1F, 0x55, 0x65, 0xDE };
            string encryptedVersionIndicatorStr = Encoding.ASCII.GetString(encryptedVersionIndicator, 0, encryptedVersionIndicator.Length);

            // Marker prefix for the format handled by DecryptIL; on its own it is not enough, see
            // the HMK check below.
            Byte[] versionIndicator = new Byte[] { 0x40, 0x0A, 0x1C, 0x0D, 0x41, 0x4E, 0x53, 0x49, 0x20, 0x36, 0x33, 0x36, 0x30, 0x33, 0x35 };
            string versionIndicatorStr = Encoding.ASCII.GetString(versionIndicator, 0, versionIndicator.Length);

            bool ILEncrytped = buf1_S.StartsWith(encryptedVersionIndicatorStr);
            bool ILNotEncrypted = buf1_S.StartsWith(versionIndicatorStr);

            // DecryptIL locates the scrambled tail by the text HMK; without it there is no
            // starting offset, so the input is treated as plain.
            if (ILNotEncrypted)
            {
                if (buf1_S.IndexOf("HMK") == -1)
                {
                    ILNotEncrypted = false;
                }
            }

            if (ILNotEncrypted)
            {
                // To_ASCII_Str stops at the first zero byte, and the resize cuts buf1_b to that
                // length, so DecryptIL and the later length-based conversions do not see trailing
                // zero padding.
                buf1_S = To_ASCII_Str(buf1_b);
                int len = buf1_S.Length;
                Array.Resize(ref buf1_b, len);

                // DecryptIL returns a 2000-byte array; To_ASCII_Str_Lng reads only the first
                // buf1_b.Length bytes of it, stopping earlier at a zero byte.
                buf1_B = DecryptIL(buf1_b);
                buf1_S = To_ASCII_Str_Lng(buf1_B, buf1_b.Length);
            }
            if (ILEncrytped)
            {
                // When decryption fails DecryptNC returns null, and the next line then throws
                // NullReferenceException, which Parse417 reports as UNKNOWN_CARD.
                buf1_B = DecryptNC(buf1_b);
                buf1_S = To_ASCII_Str_Lng(buf1_B, buf1_b.Length);
            }
            // Plain input: copy into buf1_B, growing it first when the input is longer than the
            // buffer, so the card parsers can index the whole input.
            if (!ILEncrytped && !ILNotEncrypted)
            {
                if (buf1_B.Length < buf1_b.Length)
                {
                    buf1_B = new Byte[buf1_b.Length];
                }
                for (i = 0; i < buf1_b.Length; i++)
                {
                    buf1_B[i] = buf1_b[i];
                    // Zero bytes become spaces so that To_ASCII_Trim and the copy helpers, which
                    // stop at the first zero, do not end a field early on an embedded zero. buf1_S
                    // still holds the original chars; only the byte copy changes, and positions
                    // still match one to one.
                    if (buf1_B[i] == NULL)
                    {
                        buf1_B[i] = 0x20;
                    }
                }
            }

            // Uses buf1_b.Length rather than buf1_B.Length, so for the descramble paths only the
            // bytes corresponding to the input are converted, not the whole 2000-byte buffer.
            PDF_String = Encoding.ASCII.GetString(buf1_B, 0, buf1_b.Length);

            // Dispatch by leading text. The tests are separate ifs, not else-if, so a buffer can
            // match more than one. Text starting with "@ON" is parsed by ParseAAMVA first and then
            // by ParseON_Card, and text starting with "117ANSI 6360620" goes through ParseCAC_Card
            // before ParseVI_Card. The last matching parser decides Problem and Unknown.
            if (buf1_S.StartsWith("IDUS") || buf1_S.StartsWith("IDCV"))
            {
                Unknown = false;
                Problem = ParseMIL_ID(buf1_B);

            }
            // Any text starting with "1" or "N" reaches ParseCAC_Card. That parser sets Unknown
            // back to true when its two name slots do not match one or more capitals followed by
            // lower-case letters, which is how unrelated input with the same first character falls
            // through to UNKNOWN_CARD.
            if ((buf1_S.StartsWith("1") || buf1_S.StartsWith("N")))
            {
                Unknown = false;
                Problem = ParseCAC_Card(buf1_B);

            }
            if (buf1_S.StartsWith("LName"))
            {
                Unknown = false;
                Problem = ParseHI_IDCard(buf1_B, buf1_S);
            }
            if (buf1_S.StartsWith("OH"))
            {
                Unknown = false;
                Problem = ParseOH_Card(buf1_B, buf1_S);
            }
            if (buf1_S.StartsWith("%BC"))
            {
                Unknown = false;
                Problem = ParseBC_Card(buf1_B, buf1_S);
            }
            if (buf1_S.StartsWith("@"))
            {
                Unknown = false;
                Problem = ParseAAMVA(buf1_B, buf1_S);
            }
            if (buf1_S.StartsWith("@ON"))
            {
                Unknown = false;
                Problem = ParseON_Card(buf1_B, buf1_S);
            }

            if (buf1_S.StartsWith("117ANSI 6360620"))
            {
                Unknown = false;
                Problem = ParseVI_Card(buf1_B, buf1_S);
            }

            // No parser claimed the buffer, or the last one rejected it: report UNKNOWN_CARD
            // alone, wipe buf1_B and buf1_S, and skip the date and name steps. Result strings
            // already set by a rejecting parser stay as they are.
            if (Unknown)
            {
                Problem = (int)(BarcodeProblem.UNKNOWN_CARD);
                Array.Clear(buf1_B, 0, buf1_B.Length);
                buf1_S = "";
                return Problem;
            }





            // Birth date split. It runs only when a parser wrote a first byte. Dashed NC and AL
            // dates use parse_NC_BirthDate, and AB dates whose trimmed length is not 8 are read as
            // DD MMM YYYY. Other dates, WA included, are read as YYYYMMDD when they start with 19
            // or 20 and as MMDDYYYY otherwise. A nonzero return from the chosen splitter sets
            // BAD_DOB_DT.
            if (DOB_YYYYMMDD[0] != NULL)
            {

                // TstStrLen is read only by the AB test in this chain.
                TstString = To_ASCII_Trim(DOB_YYYYMMDD);
                TstStrLen = TstString.Length;
                // Example: 12-34-1956 gives year 1956 and month-day 1234; the dash at index 2 is
                // what marks this layout.
                if ((State_DL.Equals("NC")) && (DOB_YYYYMMDD[2] == '-'))
                {
                    if (parse_NC_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                    }
                }
                else if (State_DL.Equals("AL") && (DOB_YYYYMMDD[2] == '-'))
                {
                    if (parse_NC_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                    }
                }
                else if (State_DL.Equals("WA"))
                {
                    // Same two-way test as the final else branch below: a leading 19 or 20 means
                    // the bytes are already in YYYYMMDD order.
                    if (((DOB_YYYYMMDD[0] == '1')
                            && (DOB_YYYYMMDD[1] == '9')
                        )
                        ||
                        ((DOB_YYYYMMDD[0] == '2')
                            && (DOB_YYYYMMDD[1] == '0')
                        )
                       )
                    {
                        if (parse_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                        }
                    }
                    else
                    {
                        // Example: 12341956 gives year 1956 and month-day 1234. The return is
                        // nonzero when the year part does not start with 19 or 20.
                        if (parse_MMDDYYYY_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                        }
                    }




                }
                else if (State_DL.Equals("AB") && (TstStrLen != 8))
                {
                    // Month letters at index 3, day at 0, year at 7. For 34 MAR 1956 this gives
                    // year 1956 and month-day 0334; an unknown month or a year not starting with 1
                    // or 2 returns 1.
                    if (Convert_DD_MMM_YYYY_2_YYYYandMMDD(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL, 3, 0, 7) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                    }
                }
                else
                {
                    // Default layout test: a 19 or 20 in the first two bytes selects YYYYMMDD,
                    // anything else MMDDYYYY.
                    if (((DOB_YYYYMMDD[0] == '1')
                            && (DOB_YYYYMMDD[1] == '9')
                        )
                        ||
                        ((DOB_YYYYMMDD[0] == '2')
                            && (DOB_YYYYMMDD[1] == '0')
                        )
                       )
                    {
                        if (parse_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                        }
                    }
                    else
                    {
                        if (parse_MMDDYYYY_BirthDate(DOB_YYYYMMDD, dobyearP_DL, dobMMDDP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                        }
                    }

                }
            }
            // When no birth date was found these buffers are still all zeros, so both strings come
            // out empty.
            DobYear_DL = To_ASCII_Trim(dobyearP_DL);
            DobMMDD_DL = To_ASCII_Trim(dobMMDDP_DL);
            // Expiry is rewritten in place inside expP_DL. The converters first copy the source
            // into a temporary array, so passing the same buffer as source and destination does
            // not read bytes already overwritten. Apart from the NC/AL dashed form and the AB
            // spelled-month form, bytes that already start with 19 or 20 are left as they are.
            if (expP_DL[0] != NULL)
            {
                TstString = To_ASCII_Trim(expP_DL);
                TstStrLen = TstString.Length;
                if ((State_DL.Equals("NC")) && (expP_DL[2] == '-'))
                {
                    // Example: 12-34-2056 becomes 20561234. A nonzero return means the dashes were
                    // not at indexes 2 and 5; the reordered bytes are written anyway.
                    if (Format_NC_Expiration(expP_DL, expP_DL) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                    }
                }
                else if (State_DL.Equals("AL") && (expP_DL[2] == '-'))
                {
                    if (Format_NC_Expiration(expP_DL, expP_DL) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                    }
                }
                else if (State_DL.Equals("WA"))
                {
                    // For WA the choice is keyed on the leading digits of the birth date bytes,
                    // not the expiry bytes. When the birth date starts with 19 or 20 the expiry is
                    // left as read; otherwise it is reordered from MMDDYYYY.
                    if (((DOB_YYYYMMDD[0] == '1')
                            && (DOB_YYYYMMDD[1] == '9')
                        )
                        ||
                        ((DOB_YYYYMMDD[0] == '2')
                            && (DOB_YYYYMMDD[1] == '0')
                        )
                       )
                    {
                        //do nothing
                    }
                    else
                    {
                        if (MMDDYYYY_Expiration(expP_DL, expP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                        }
                    }




                }
                else if (State_DL.Equals("HI"))
                {
                    // An HI expiry that starts with 19 or 20 is kept as read; otherwise it is
                    // reordered from MMDDYYYY, so 12342056 becomes 20561234.
                    if (((expP_DL[0] == '1')
                            && (expP_DL[1] == '9')
                        )
                        ||
                        ((expP_DL[0] == '2')
                            && (expP_DL[1] == '0')
                        )
                       )
                    {
                        //do nothing
                    }
                    else
                    {
                        if (MMDDYYYY_Expiration(expP_DL, expP_DL) != 0)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                        }
                    }
                }
                else if (State_DL.Equals("AB") && (TstStrLen != 8))
                {
                    // Writes YYYYMMDD over the same buffer it reads; the converter reads all
                    // source bytes before writing. For 34 MAR 2056 the result is 20560334.
                    if (Convert_DD_MMM_YYYY_2_YYYYMMDD(expP_DL, expP_DL, 3, 0, 7) != 0)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                    }
                }
                else
                {
                    // Default: reorder only when the bytes start with neither 19 nor 20, treating
                    // them as MMDDYYYY; for example 12342056 becomes 20561234.
                    if ((expP_DL[0] != '1') || (expP_DL[1] != '9'))
                    {
                        if ((expP_DL[0] != '2') || (expP_DL[1] != '0'))
                        {
                            if (MMDDYYYY_Expiration(expP_DL, expP_DL) != 0)
                            {
                                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                            }
                        }
                    }
                }
            }
            // The digit-only check below drops any expiry that still has dashes, letters or spaces
            // after conversion. An empty string passes the pattern and stays empty.
            Exp_DL = To_ASCII_Trim(expP_DL);
            if (!System.Text.RegularExpressions.Regex.Match(Exp_DL, "^[0-9]*$").Success)
            {
                Exp_DL = "";
            }

            // An AB card without a licence number gets one built from the expiry, birth year and
            // birth month-day. For example 20561234, 1956 and 1234 give 2056123419561234.
            if ((State_DL.Equals("AB")) & (Dl_DL.Length == 0))
            {
                Dl_DL = Exp_DL + DobYear_DL + DobMMDD_DL;
            }

            // The name split runs only when a card parser wrote a combined name into fullname and
            // a state is known; the state selects the field order passed to Parse417NameFields.
            if ((fullname[0] != 0) && (State_DL.Length != 0))
            {
                int fieldOrder = 0;
                // get_delimeters returns '$', ',' or '@' when exactly one of them appears in the
                // name, otherwise a space.
                delim = get_delimeters(fullname);
                if (delim == ' ')
                {
                    //replace multiple spaces with one space.
                    string fn = To_ASCII_Trim(fullname);
                    // Only the first double space matters; once one is found, the whole name is
                    // rebuilt from the trimmed text in fn.
                    for (i = 0; i < fullname.Length; i++)
                    {
                        if ((fullname[i] == ' ') && (fullname[i + 1] == ' '))
                        {
                            // Runs of whitespace collapse to one space because Parse417NameFields
                            // treats each delimiter as a field boundary. Without this, "LAST
                            // FIRST" would yield an empty middle field and fail every order.
                            // Resize pads the shorter result back to 40 bytes with zero
                            // terminators.
                            fullname = StrToByteArray(System.Text.RegularExpressions.Regex.Replace(fn, @"\s+", " ").Trim());
                            Array.Resize(ref fullname, 40);
                            break;
                        }
                    }
                }
                if (delim == ',')
                {
                    //F-5340 let's see if there are two or more commas together
                    string fn = To_ASCII_Trim(fullname);
                    // Same pattern for commas: two commas in a row trigger the rebuild.
                    for (i = 0; i < fullname.Length; i++)
                    {
                        if ((fullname[i] == ',') && (fullname[i + 1] == ','))
                        {
                            // Example: LAST,,FIRST becomes LAST,FIRST and then LAST FIRST, and
                            // delim switches to a space so the split below uses spaces. Every
                            // comma is turned into a space here, not just the doubled ones.
                            fn = System.Text.RegularExpressions.Regex.Replace(fn, @",+", ",");
                            fn = fn.Replace(delim, ' ');
                            fn = fn.Trim();
                            delim = ' ';
                            fullname = StrToByteArray(fn);
                            Array.Resize(ref fullname, 40);
                            break;
                        }
                    }
                }
                // The first pass always uses order 0 (last name first). The state blocks below run
                // a second pass with their own order. A successful pass overwrites the four name
                // strings, while a failing pass returns without touching them, so the previous
                // values stay. Each failing pass ORs in BAD_NAME.
                int retval = Parse417NameFields(fullname, fieldOrder, delim);
                if (retval == 1)
                {
                    Problem |= (int)(BarcodeProblem.BAD_NAME);
                }

                // Field orders used below: 0 = last, first, middle (or last, title, first, middle
                // with four fields); 1 = first, middle, last, title; 2 = last, first, middle,
                // title; 3 = first, middle, title, last.
                if (State_DL.Equals("AZ"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                // AL picks its order from the separator: comma-separated names are read as first,
                // middle, title, last, and others as last, first, middle.
                if (State_DL.Equals("AL"))
                {
                    if (delim == ',')
                    {
                        fieldOrder = 3;
                        retval = Parse417NameFields(fullname, fieldOrder, delim);
                        if (retval == 1)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_NAME);
                        }
                    }
                    else
                    {
                        fieldOrder = 2;
                        retval = Parse417NameFields(fullname, fieldOrder, delim);
                        if (retval == 1)
                        {
                            Problem |= (int)(BarcodeProblem.BAD_NAME);
                        }
                    }
                }
                if (State_DL.Equals("BC"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("CO"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("CT"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("DC"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("HI"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("IL"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("IN"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("KY"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                // LA: when the separator sits after the third character, the first space starting
                // two characters past it becomes another separator. LAST,FIRST MID therefore
                // becomes LAST,FIRST,MID before the order-2 split, giving a middle name of MID.
                if (State_DL.Equals("LA"))
                {
                    string fn = To_ASCII_Trim(fullname);
                    int j = fn.IndexOf(delim);
                    if (j > 2)  //making sure it's not the first or second letter
                    {
                        int k = j + 2;  //this is the posistion where a sapce may be found
                        int b = fn.IndexOf(' ', k);
                        if (b != -1)
                        {
                            fullname.SetValue((byte)delim, b);

                        }
                    }
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("MS"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("MT"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("MD"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("MN"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("NY"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("NE"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("PA"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("ON"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                // OR and VA: this applies only when a space directly follows the separator. The
                // search then starts two past that space, skipping the first character after it,
                // and the next space becomes a separator. For example LAST, FIRST MID becomes
                // LAST, FIRST,MID; the leading space of the first-name field is later removed by
                // To_ASCII_Trim.
                if (State_DL.Equals("OR"))
                {
                    string fn = To_ASCII_Trim(fullname);
                    int j = fn.IndexOf(delim);
                    if (j > 2)  //making sure it's not the first or second letter
                    {
                        int k = fn.IndexOf(' ');  //we want the first space after last name
                        if (k == j + 1)   //if the space is right after the comma
                        {
                            k = k + 2; // this is the posistion where a space should be found, since the next character is another space.
                            int b = fn.IndexOf(' ', k); //search for a space, starting at index k. we expect a letter like A, B, C etc.
                            if (b != -1)
                            {
                                fullname.SetValue((byte)delim, b);
                            }
                        }
                    }
                    // OR then splits as last, first, middle (order 0), while VA below uses order
                    // 2.
                    fieldOrder = 0;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("TN"))
                {
                    fieldOrder = 1;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("US"))
                {
                    fieldOrder = 0;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("VA"))
                {
                    string fn = To_ASCII_Trim(fullname);
                    int j = fn.IndexOf(delim);
                    if (j > 2)  //making sure it's not the first or second letter
                    {
                        int k = fn.IndexOf(' ');  //we want the first space after last name
                        if (k == j + 1)   //if the space is right after the comma
                        {
                            k = k + 2; // this is the posistion where a space should be found, since the next character is another space.
                            int b = fn.IndexOf(' ', k); //search for a space, starting at index k. we expect a letter like A, B, C etc.
                            if (b != -1)
                            {
                                fullname.SetValue((byte)delim, b);

                            }
                        }
                    }
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);

                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if (State_DL.Equals("WA"))
                {
                    fieldOrder = 2;
                    retval = Parse417NameFields(fullname, fieldOrder, delim);
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                // WI: a space-separated name is read first-name first, any other separator
                // last-name first.
                if (State_DL.Equals("WI"))
                {
                    if (delim == ' ')
                    {
                        fieldOrder = 1;
                        retval = Parse417NameFields(fullname, fieldOrder, delim);
                    }
                    else
                    {
                        fieldOrder = 2;
                        retval = Parse417NameFields(fullname, fieldOrder, delim);
                    }
                    if (retval == 1)
                    {
                        Problem |= (int)(BarcodeProblem.BAD_NAME);
                    }
                }
                if ((Problem & (int)BarcodeProblem.BAD_NAME) == (int)BarcodeProblem.BAD_NAME)
                {
                    // failed, but ennough info to construct first and last name
                    if (!string.IsNullOrEmpty(First_DL) && !string.IsNullOrEmpty(Last_DL))
                    {
                        // XOR clears BAD_NAME here because the test above proved it set; both
                        // names present counts as a usable name even if one of the passes failed.
                        Problem ^= (int)BarcodeProblem.BAD_NAME;
                    }
                    if (string.IsNullOrEmpty(First_DL) && string.IsNullOrEmpty(Last_DL))
                    {
                        // To_ASCII_Fix stops at the first control byte instead of turning it into
                        // a space, so anything after a stray control character is ignored here.
                        // When only one of First_DL and Last_DL is set, neither block runs and
                        // BAD_NAME stays.
                        string fn = To_ASCII_Fix(fullname);
                        // Fallback split at the first double space: text before it is the last
                        // name, text after it the first name. With no double space the whole name
                        // is the last name.
                        int i1 = fn.IndexOf("  ");
                        if (i1 == -1)
                        {
                            i1 = fn.Length;
                        }
                        Last_DL = fn.Substring(0, i1);
                        First_DL = fn.Substring(i1, fn.Length - i1);
                        First_DL = First_DL.TrimStart();
                    }
                }
            }
            // No state known: one pass with order 1 (first name first) and none of the spacing,
            // comma or per-state clean-up above.
            if ((fullname[0] != 0) && (State_DL.Length == 0))
            {
                int fieldOrder = 1;
                delim = get_delimeters(fullname);
                int retval = Parse417NameFields(fullname, fieldOrder, delim);
                if (retval == 1)
                {
                    Problem |= (int)(BarcodeProblem.BAD_NAME);
                }
            }

            //Removing the comma
            RemoveCommas();

            return Problem;
        }

        /// <summary>
        /// Replaces commas with spaces rather than deleting them, so "A,B" becomes "A B".
        /// Country_DL and RealID_DL are not included.
        /// </summary>
        private static void RemoveCommas()
        {
            Title_DL = Title_DL.Replace(',', ' ');
            First_DL = First_DL.Replace(',', ' ');
            Mid_DL = Mid_DL.Replace(',', ' ');
            Last_DL = Last_DL.Replace(',', ' ');
            Addr_DL = Addr_DL.Replace(',', ' ');
            Addr2_DL = Addr2_DL.Replace(',', ' ');
            City_DL = City_DL.Replace(',', ' ');
            State_DL = State_DL.Replace(',', ' ');
            Zip_DL = Zip_DL.Replace(',', ' ');
            Dl_DL = Dl_DL.Replace(',', ' ');
            Exp_DL = Exp_DL.Replace(',', ' ');
            DobYear_DL = DobYear_DL.Replace(',', ' ');
            DobMMDD_DL = DobMMDD_DL.Replace(',', ' ');
            Class_DL = Class_DL.Replace(',', ' ');
            Rest_DL = Rest_DL.Replace(',', ' ');
            Endr_DL = Endr_DL.Replace(',', ' ');
            Sex_DL = Sex_DL.Replace(',', ' ');
            Height_DL = Height_DL.Replace(',', ' ');
            Wt_DL = Wt_DL.Replace(',', ' ');
            Hair_DL = Hair_DL.Replace(',', ' ');
            Eye_DL = Eye_DL.Replace(',', ' ');
            Race_DL = Race_DL.Replace(',', ' ');
            Rank_DL = Rank_DL.Replace(',', ' ');
            SSN_DL = SSN_DL.Replace(',', ' ');
            DocIssDate_DL = DocIssDate_DL.Replace(',', ' ');
        }

        /// <summary>
        /// Masks the result strings in place: most pass through Scramble, the birth year and
        /// month-day are replaced with fixed values, and Exp_DL and RealID_DL are left as they are.
        /// </summary>
        private static void DemoScramble()
        {
            Title_DL = Scramble(Title_DL);
            First_DL = Scramble(First_DL);
            Mid_DL = Scramble(Mid_DL);
            Last_DL = Scramble(Last_DL);
            Addr_DL = Scramble(Addr_DL);
            Addr2_DL = Scramble(Addr2_DL);
            City_DL = Scramble(City_DL);
            State_DL = Scramble(State_DL);
            Country_DL = Scramble(Country_DL);
            Zip_DL = Scramble(Zip_DL);
            Dl_DL = Scramble(Dl_DL);
            DobYear_DL = "1991";
            DobMMDD_DL = "0101";
            DocIssDate_DL = Scramble(DocIssDate_DL);
            Class_DL = Scramble(Class_DL);
            Rest_DL = Scramble(Rest_DL);
            Endr_DL = Scramble(Endr_DL);
            Sex_DL = Scramble(Sex_DL);
            Height_DL = Scramble(Height_DL);
            Wt_DL = Scramble(Wt_DL);
            Hair_DL = Scramble(Hair_DL);
            Eye_DL = Scramble(Eye_DL);
            Race_DL = Scramble(Race_DL);
            Rank_DL = Scramble(Rank_DL);
            SSN_DL = Scramble(SSN_DL);
        }

        /// <summary>
        /// Replaces the characters at indexes 0, 3, 6 and so on with '*', keeping the length;
        /// "ABCDE" becomes "*BC*E". Null or empty input is returned as is.
        /// </summary>
        private static string Scramble(string input)
        {
            if (string.IsNullOrEmpty(input)) { return input; }
            var characters = input.ToCharArray();
            var length = characters.Length;
            // Steps by three from index 0, so a one- or two-character string gets only its first
            // character masked.
            for (int i = 0; i < length; i += 3)
            {
                characters[i] = '*';
            }
            return new string(characters);
        }

        /// <summary>
        /// Parses AAMVA-style data: each element is a three-letter code followed by its value and
        /// ended by the separator byte at index 1. Fields are found by IndexOf in bufS and copied
        /// out of bufP at the same positions into fixed-size byte buffers, so a value longer than
        /// its buffer is cut off. Most elements are searched as separator plus code, which avoids
        /// matching the code inside another value; several, such as DAQ, DBA, DBB, DCS and DCT, are
        /// searched bare and match the first occurrence anywhere.
        /// </summary>
        static int ParseAAMVA(byte[] bufP, string bufS)
        {
            Problem = 0;
            int i, k, c;
            // The separator is whatever byte follows the leading '@'; it is a local, separate from
            // the static delim field.
            char delim = (char)bufP[1];
            // A State_DL in this list sets Country_DL to CAN and selects the Canadian weight table
            // for DCE.
            string[] canada_provinces = new string[] { "AB", "BC", "MB", "NB", "NL", "NT", "NS", "NU", "ON", "PE", "QC", "SK", "YT" };
            // Suffixes recognized at the end of a name; each is matched only after a space, e.g. "
            // JR".
            string[] suffixes = new string[] { "JR", "SR", "3RD", "4TH", "5TH", "6TH", "I", "II", "III", "IV", "V", "VI" };
            string TitleTmp = "";
            // Set by a CAN country code or a Canadian province; chooses between the two DCE weight
            // tables.
            bool canadianFormat = false;

            //Format 05/2000
            byte[] Dln = new byte[25];
            // Pattern used for each element below: move i past the code, find the next separator
            // from there, and take c = k - i bytes, capped at the buffer length. Nothing is copied
            // when no separator follows (k is -1) or the value is empty. Example: code at 10 and
            // separator at 21 gives i = 13 and c = 8.
            i = bufS.IndexOf("DAQ");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);  //changed 1 to delim  02/14/2001
                c = k - i;
                // The cap keeps Array.Copy inside Dln; a longer number is truncated to 25 bytes.
                if (c > Dln.Length)
                {
                    c = Dln.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Dln, 0, c);
                    Dl_DL = To_ASCII_Trim(Dln);
                }
            }
            else
            {
                // Only a missing DAQ sets BAD_DL; a DAQ with an empty value leaves Dl_DL empty
                // without a flag.
                Problem |= (int)(BarcodeProblem.BAD_DL);
            }

            byte[] DAG = new byte[80];
            // Searches that include the separator move 4 characters to reach the value: one for
            // the separator, three for the code.
            i = bufS.IndexOf(delim + "DAG");   //I think WI has DAG but not DAL so we do DAG first
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAG.Length)
                {
                    c = DAG.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAG, 0, c);
                    Addr_DL = To_ASCII_Trim(DAG);
                }
            }
            // DAL is tried only when DAG gave no address, and it copies into the same DAG buffer.
            if (string.IsNullOrEmpty(Addr_DL))
            {
                i = bufS.IndexOf(delim + "DAL");
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAG.Length)
                    {
                        c = DAG.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAG, 0, c);
                        Addr_DL = To_ASCII_Trim(DAG);
                    }
                }
            }
            if (string.IsNullOrEmpty(Addr_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_ADDR_HOME);
            }

            // Second address line; no flag when absent.
            byte[] DAH = new byte[40];
            i = bufS.IndexOf(delim + "DAH");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAH.Length)
                {
                    c = DAH.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAH, 0, c);
                    Addr2_DL = To_ASCII_Trim(DAH);
                }
            }

            byte[] DAI = new byte[25];
            i = bufS.IndexOf(delim + "DAI");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAI.Length)
                {
                    c = DAI.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAI, 0, c);
                    City_DL = To_ASCII_Trim(DAI);
                }
            }
            // Same fallback pattern for city: DAN is read only when DAI gave nothing.
            if (string.IsNullOrEmpty(City_DL))
            {
                i = bufS.IndexOf(delim + "DAN");
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAI.Length)
                    {
                        c = DAI.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAI, 0, c);
                        City_DL = To_ASCII_Trim(DAI);
                    }
                }
            }
            if (string.IsNullOrEmpty(City_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_CITY_HOME);
            }




            // Five bytes hold a two-letter state with room to spare; DAO is the fallback.
            byte[] DAJ = new byte[5];
            i = bufS.IndexOf(delim + "DAJ");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAJ.Length)
                {
                    c = DAJ.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAJ, 0, c);
                    State_DL = To_ASCII_Trim(DAJ);
                }
            }
            if (string.IsNullOrEmpty(State_DL))
            {
                i = bufS.IndexOf(delim + "DAO");
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAJ.Length)
                    {
                        c = DAJ.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAJ, 0, c);
                        State_DL = To_ASCII_Trim(DAJ);
                    }
                }
            }
            if (string.IsNullOrEmpty(State_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_STATE_HOME);
            }

            // Country code, 4 bytes. If no separator follows, a carriage return (13) is accepted
            // as the end of the value, for data where this element ends a line.
            byte[] DCG = new byte[4];
            i = bufS.IndexOf(delim + "DCG");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                if (k == -1)
                {
                    k = bufS.IndexOf((char)13, i);
                }
                c = k - i;
                if (c > DCG.Length)
                {
                    c = DCG.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DCG, 0, c);
                    Country_DL = To_ASCII_Trim(DCG);
                    // Only USA and CAN are kept. A CAN code also marks the card as Canadian even
                    // if the state below is not in the province list.
                    if (Country_DL == CAN)
                    {
                        canadianFormat = true;
                    }
                    if ((Country_DL != CAN) && (Country_DL != USA))
                    {
                        Country_DL = "";
                    }
                }
            }

            //Let's assign a country from the State
            if (!string.IsNullOrEmpty(State_DL))
            {
                // When a state is known, Country_DL is replaced from it: a province in the list,
                // or an earlier CAN code, gives CAN, and anything else gives USA. Example: State
                // ON gives CAN and State TX gives USA.
                for (int j = 0; j < canada_provinces.Length; j++)
                {
                    if (canada_provinces[j] == State_DL)
                    {
                        canadianFormat = true;
                    }
                }
                if (canadianFormat)
                {
                    Country_DL = CAN;
                }
                else
                {
                    Country_DL = USA;
                }
            }


            // Postal code, 12 bytes, with DAP as fallback.
            byte[] DAK = new byte[12];
            i = bufS.IndexOf(delim + "DAK");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAK.Length)
                {
                    c = DAK.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAK, 0, c);
                    Zip_DL = To_ASCII_Trim(DAK);
                }
            }
            if (string.IsNullOrEmpty(Zip_DL))
            {
                i = bufS.IndexOf(delim + "DAP");
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAK.Length)
                    {
                        c = DAK.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAK, 0, c);
                        Zip_DL = To_ASCII_Trim(DAK);
                    }
                }
            }
            if (string.IsNullOrEmpty(Zip_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_ZIP_HOME);
            }


            // Height, 6 bytes, with DAV as fallback.
            byte[] DAU = new byte[6];
            i = bufS.IndexOf(delim + "DAU");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAU.Length)
                {
                    c = DAU.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAU, 0, c);
                    Height_DL = To_ASCII_Trim(DAU);
                }
            }
            if (string.IsNullOrEmpty(Height_DL))
            {
                i = bufS.IndexOf(delim + "DAV");
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAU.Length)
                    {
                        c = DAU.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAU, 0, c);
                        Height_DL = To_ASCII_Trim(DAU);
                    }
                }
            }
            if (string.IsNullOrEmpty(Height_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_HEIGHT);
            }

            // Issue date, searched bare. A value containing a dash is taken as MM-DD-YYYY and
            // reformatted in the byte buffer; the string is updated only when both dashes were in
            // place. Example: 12-34-2056 becomes 20561234.
            byte[] DocIssDate = new byte[12];
            i = bufS.IndexOf("DBD");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                if (k == -1)   //for ON cards
                {
                    k = bufS.IndexOf((char)13, i);
                }
                c = k - i;
                if (c > DocIssDate.Length)
                {
                    c = DocIssDate.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DocIssDate, 0, c);
                    DocIssDate_DL = To_ASCII_Trim(DocIssDate);
                }
                if (DocIssDate_DL.Contains("-"))
                {
                    if (Format_NC_Expiration(DocIssDate, DocIssDate) == 0)
                    {
                        DocIssDate_DL = To_ASCII_Trim(DocIssDate);
                    }
                }
                // Only 8-digit issue dates are kept. If the first four digits start with neither 20
                // nor 19, the halves are swapped from MMDDYYYY to YYYYMMDD. For
                // example, "03182015" becomes "20150318".
                if (DocIssDate_DL.Length > 8)
                {
                    DocIssDate_DL = DocIssDate_DL.Substring(0, 8);
                }
                if (DocIssDate_DL.Length == 8)
                {
                    // Let's make sure we have YYYYMMDD and not MMDDYYYY
                    string StrTmp1 = DocIssDate_DL.Substring(0, 4);
                    string StrTmp2 = DocIssDate_DL.Substring(4, 4);
                    if (!(StrTmp1.StartsWith("20") || StrTmp1.StartsWith("19")))
                    {
                        DocIssDate_DL = StrTmp2 + StrTmp1;
                    }
                }
                else
                {
                    DocIssDate_DL = "";
                }

            }

            // These elements skip the k and c checks. A missing separator makes c negative, which
            // is replaced by the full buffer length, so a fixed-size chunk is copied; if that
            // chunk runs past the end of bufP, Array.Copy throws and Parse417 reports an unknown
            // card. A zero c copies nothing and leaves the string empty.
            byte[] Hair = new byte[12];
            i = bufS.IndexOf(delim + "DAZ");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Hair.Length || c < 0)
                {
                    c = Hair.Length;
                }

                Array.Copy(bufP, i, Hair, 0, c);
                Hair_DL = To_ASCII_Trim(Hair);
            }

            // DAS restrictions; a bare DCB element, when present, overwrites them.
            byte[] Rest = new byte[8];
            i = bufS.IndexOf(delim + "DAS");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Rest.Length || c < 0)
                {
                    c = Rest.Length;
                }

                Array.Copy(bufP, i, Rest, 0, c);
                Rest_DL = To_ASCII_Trim(Rest);
            }

            byte[] Rest1 = new byte[8];
            // The DCB copy length is capped by Rest.Length, which equals Rest1.Length (8).
            i = bufS.IndexOf("DCB");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Rest.Length || c < 0)
                {
                    c = Rest.Length;
                }
                Array.Copy(bufP, i, Rest1, 0, c);
                Rest_DL = To_ASCII_Trim(Rest1);
            }

            // DAT endorsements; DCD, when present, overwrites them.
            byte[] Endr = new byte[8];
            i = bufS.IndexOf(delim + "DAT");
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Endr.Length || c < 0)
                {
                    c = Endr.Length;
                }

                Array.Copy(bufP, i, Endr, 0, c);
                Endr_DL = To_ASCII_Trim(Endr);
            }

            byte[] Endr1 = new byte[8];
            i = bufS.IndexOf("DCD");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Endr.Length || c < 0)
                {
                    c = Endr.Length;
                }
                Array.Copy(bufP, i, Endr1, 0, c);
                Endr_DL = To_ASCII_Trim(Endr1);
            }

            // DAR class; DCA, when present, overwrites it.
            byte[] Class = new byte[8];
            i = bufS.IndexOf(delim + "DAR");
            if (i != -1)    //I think WA has Class in DCA and includes "Class " with it
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Class.Length || c < 0)
                {
                    c = Class.Length;
                }

                Array.Copy(bufP, i, Class, 0, c);
                Class_DL = To_ASCII_Trim(Class);
            }   
            
            byte[] Class1 = new byte[8];
            i = bufS.IndexOf("DCA");
            if (i != -1)    //I think ON, WY, MD, MA has Class in DCA 
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Class.Length || c < 0)
                {
                    c = Class.Length;
                }

                Array.Copy(bufP, i, Class1, 0, c);
                Class_DL = To_ASCII_Trim(Class1);
            }

            byte[] DAW = new byte[6];
            int DAW_val = 0;
            int DAW_val_new = 0;
            
            // DCE holds a single-digit weight code. It is turned into a number from one of two
            // fixed tables, and a DAW or DAX value further down overwrites the result when
            // present.
            i = bufS.IndexOf("DCE");   //WA,  WY give us Weight here
            if (i != -1)
            {
                i += 3;
                byte TmpDAW = bufP[i];
                // Accepts '0' through '9' (byte values above '/' and below ':'); the digit's value
                // indexes the table below.
                if ((TmpDAW > '/')
                    &&
                    (TmpDAW < ':') //1 - 9
                   )
                {
                    DAW_val = (int)(TmpDAW - '0');
                    // Canadian table: for example digit 3 gives 65 and digit 9 gives 146.
                    if (canadianFormat)
                    {
                        if (DAW_val == 0)
                        {
                            DAW_val_new = 31;
                        }
                        if (DAW_val == 1)
                        {
                            DAW_val_new = 38;
                        }
                        if (DAW_val == 2)
                        {
                            DAW_val_new = 52;
                        }
                        if (DAW_val == 3)
                        {
                            DAW_val_new = 65;
                        }
                        if (DAW_val == 4)
                        {
                            DAW_val_new = 78;
                        }
                        if (DAW_val == 5)
                        {
                            DAW_val_new = 93;
                        }
                        if (DAW_val == 6)
                        {
                            DAW_val_new = 107;
                        }
                        if (DAW_val == 7)
                        {
                            DAW_val_new = 120;
                        }
                        if (DAW_val == 8)
                        {
                            DAW_val_new = 136;
                        }
                        if (DAW_val == 9)
                        {
                            DAW_val_new = 146;
                        }
                        Wt_DL = (DAW_val_new.ToString());
                    }
                    else
                    {

                        // US table: for example digit 3 gives 145 and digit 0 gives 70.
                        if (DAW_val == 0)
                        {
                            DAW_val_new = 70;
                        }
                        if (DAW_val == 1)
                        {
                            DAW_val_new = 85;
                        }
                        if (DAW_val == 2)
                        {
                            DAW_val_new = 115;
                        }
                        if (DAW_val == 3)
                        {
                            DAW_val_new = 145;
                        }
                        if (DAW_val == 4)
                        {
                            DAW_val_new = 175;
                        }
                        if (DAW_val == 5)
                        {
                            DAW_val_new = 205;
                        }
                        if (DAW_val == 6)
                        {
                            DAW_val_new = 235;
                        }
                        if (DAW_val == 7)
                        {
                            DAW_val_new = 265;
                        }
                        if (DAW_val == 8)
                        {
                            DAW_val_new = 300;
                        }
                        if (DAW_val == 9)
                        {
                            DAW_val_new = 321; //Assuming 320lbs
                        }
                        Wt_DL = (DAW_val_new.ToString());

                    }
                }
                else
                {
                    // A non-digit DCE value clears the weight.
                    Wt_DL = "";
                }
            }

            //Weight may come as DAX instead of DAW, so looking for both.
            i = bufS.IndexOf(delim + "DAW");
            if (i == -1)
            {
                i = bufS.IndexOf(delim + "DAX");
            }
            // DAX is searched only when DAW is absent; whichever is found replaces any DCE-derived
            // weight when it has a non-empty value.
            if (i != -1)    //NC *ok, WA *ok, FL *ok, IN *ok, 
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAW.Length)
                {
                    c = DAW.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, DAW, 0, c);
                    Wt_DL = To_ASCII_Trim(DAW);
                }
            }

            byte[] Race = new byte[6];
            // Race, bare DCL, 6 bytes, with the same unchecked copy as the hair block.
            i = bufS.IndexOf("DCL");   //WA, WY give us Race here
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Race.Length || c < 0)
                {
                    c = Race.Length;
                }

                Array.Copy(bufP, i, Race, 0, c);
                Race_DL = To_ASCII_Trim(Race);
            }



            byte[] DAY = new byte[12];
            i = bufS.IndexOf(delim + "DAY"); //WA provides Eye Color here
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > DAY.Length || c < 0)
                {
                    c = DAY.Length;
                }

                Array.Copy(bufP, i, DAY, 0, c);
                // To_ASCII_Fix ends the eye color at the first control byte instead of converting
                // it to a space.
                Eye_DL = To_ASCII_Fix(DAY);

            }

            //NL 1.4.1 Special to overwrite DAY with another field if DAY is unknown.
            if (State_DL == "NL")
            {
                // An empty value or one starting with "un" or "no" in any case, such as UNK or
                // NONE, is replaced by the ZND element when present.
                if ((Eye_DL.Length == 0) || (
                    (Eye_DL.StartsWith("un", StringComparison.OrdinalIgnoreCase))
                    || (Eye_DL.StartsWith("NO", StringComparison.OrdinalIgnoreCase))
                ))         //F-3695 NL following AAMVA standard
                {
                    i = bufS.IndexOf("ZND");
                    if (i != -1)
                    {
                        i += 3;
                        k = bufS.IndexOf(delim, i);
                        c = k - i;
                        if (c > DAY.Length || c < 0)
                        {
                            c = DAY.Length;
                        }

                        // Clear first: the ZND value may be shorter than the DAY value already in
                        // the buffer, and To_ASCII_Trim reads up to the first zero.
                        Array.Clear(DAY, 0, DAY.Length);
                        Array.Copy(bufP, i, DAY, 0, c);
                        Eye_DL = To_ASCII_Trim(DAY);

                    }
                }
            }

            //PE 1.4.1 Special to overwrite DAY with another field if DAY is unknown.
            if (State_DL == "PE")
            {
                // Same rule for PE, using ZPD.
                if ((Eye_DL.Length == 0) || (
                    (Eye_DL.StartsWith("un", StringComparison.OrdinalIgnoreCase))
                    || (Eye_DL.StartsWith("NO", StringComparison.OrdinalIgnoreCase))
                ))         //F-3753
                {
                    i = bufS.IndexOf("ZPD");
                    if (i != -1)
                    {
                        i += 3;
                        k = bufS.IndexOf(delim, i);
                        c = k - i;
                        if (c > DAY.Length || c < 0)
                        {
                            c = DAY.Length;
                        }

                        Array.Clear(DAY, 0, DAY.Length);
                        Array.Copy(bufP, i, DAY, 0, c);
                        Eye_DL = To_ASCII_Trim(DAY);

                    }
                }
            }


            // BAD_EYE is set only when the eye color is still empty after the province fallbacks.
            if (string.IsNullOrEmpty(Eye_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_EYE);
            }


            byte[] Sex = new byte[2];
            // Sex, bare DBC. Only the first byte decides: the digit codes 1, 2 and 9 and the
            // letters M, F and X map to M, F and X; anything else gives an empty string without a
            // flag.
            i = bufS.IndexOf("DBC");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Sex.Length)
                {
                    c = Sex.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Sex, 0, c);
                    if (Sex[0] == 0x31)
                    {
                        Sex_DL = "M";
                    }
                    else if (Sex[0] == 0x32)
                    {
                        Sex_DL = "F";
                    }
                    else if (Sex[0] == 0x39)  //9
                    {
                        Sex_DL = "X";
                    }
                    else if (Sex[0] == 0x4D)   //M  for Virginia
                    {
                        Sex_DL = "M";
                    }
                    else if (Sex[0] == 0x46)   //F  for Virginia
                    {
                        Sex_DL = "F";
                    }
                    else if (Sex[0] == 0x58)   //X  for Virginia
                    {
                        Sex_DL = "X";
                    }
                    else
                    {
                        Sex_DL = "";
                    }
                }
            }
            else
            {
                // The flag is set only when DBC is absent altogether.
                Problem |= (int)(BarcodeProblem.BAD_SEX);
            }


            // Expiry goes straight into the static expP_DL so Parse417Fields can reformat it
            // later; the Exp_DL set here is recomputed there.
            i = bufS.IndexOf("DBA");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);  //changed 1 to delim  02/14/2001
                c = k - i;
                if (c > expP_DL.Length)
                {
                    c = expP_DL.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, expP_DL, 0, c);
                    Exp_DL = To_ASCII_Trim(expP_DL);
                }

                // A value that is not all digits, such as a dashed date, triggers a second search
                // for DBA starting after the first match. When a later DBA exists, its bytes are
                // copied over the first. An empty Exp_DL passes this test and triggers no search.
                if (!System.Text.RegularExpressions.Regex.Match(Exp_DL, "^[0-9]*$").Success)
                {
                    i = bufS.IndexOf("DBA", i);
                    if (i != -1)
                    {
                        i += 3;
                        k = bufS.IndexOf(delim, i);  //changed 1 to delim  02/14/2001
                        c = k - i;
                        if (c > expP_DL.Length)
                        {
                            c = expP_DL.Length;
                        }
                        if ((k != -1) && (c != 0))
                        {
                            Array.Copy(bufP, i, expP_DL, 0, c);
                            Exp_DL = To_ASCII_Trim(expP_DL);
                        }
                    }
                }


            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
            }

            // Raw birth date into the static DOB_YYYYMMDD, format untouched, for Parse417Fields to
            // split. A carriage return is accepted as the end when no separator follows.
            i = bufS.IndexOf("DBB");
            if (i != -1)
            {
                i += 3;
                k = bufS.IndexOf(delim, i);   //changed ( to delim 02/14/2001
                if (k == -1)
                {
                    k = bufS.IndexOf((char)13, i); //we can have 0D after the birthday on an ON licenses.
                }
                c = k - i;
                if (c > DOB_YYYYMMDD.Length)
                {
                    c = DOB_YYYYMMDD.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    // Only c bytes are written; the rest of DOB_YYYYMMDD stays zero from the clear
                    // at the start of the parse.
                    Array.Copy(bufP, i, DOB_YYYYMMDD, 0, c);
                }
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
            }



            // Name buffers cap first, middle and last names at 20 bytes and the title at 5; longer
            // values are truncated.
            byte[] Last = new byte[20];       //Last
            byte[] Addme = new byte[80];     //Common Name
            byte[] First = new byte[20];     //First
            byte[] Mid = new byte[20];      //Middle
            byte[] Title = new byte[5];


            // DAC first, DAD middle, DAE suffix; none of them sets a flag when missing.
            i = bufS.IndexOf(delim + "DAC");  // First
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > First.Length)
                {
                    c = First.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, First, 0, c);
                    First_DL = To_ASCII_Trim(First);
                }
            }

            i = bufS.IndexOf(delim + "DAD");  // Mid
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Mid.Length)
                {
                    c = Mid.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Mid, 0, c);
                    Mid_DL = To_ASCII_Trim(Mid);
                }
            }

            i = bufS.IndexOf(delim + "DAE");  // Title
            if (i != -1)
            {
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Title.Length)
                {
                    c = Title.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Title, 0, c);
                    Title_DL = To_ASCII_Trim(Title);
                }
            }
            // DCU, searched bare, supplies the suffix only when DAE gave none.
            if (string.IsNullOrEmpty(Title_DL))
            {
                i = bufS.IndexOf("DCU");  // Title     could be on HI's that have bends on them
                if (i != -1)
                {
                    i += 3;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > Title.Length)
                    {
                        c = Title.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, Title, 0, c);
                        Title_DL = To_ASCII_Trim(Title);
                    }
                }
            }


            // Last  sometimes can be DCS on some PAs
            // ON has DCS for last name but they use ^ instead of $
            if (bufS.IndexOf(delim + "DAB") != -1)
            {
                // DAB last name. It checks only that a separator follows, so an empty DAB copies
                // nothing and the bare-code search below is tried.
                i = bufS.IndexOf(delim + "DAB");
                i += 4;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Last.Length)
                {
                    c = Last.Length;
                }
                if (k != -1)
                {
                    Array.Copy(bufP, i, Last, 0, c);
                    Last_DL = To_ASCII_Trim(Last);
                }
            }
            // Fallback to a bare DAB, found anywhere, when the separator form gave no last name.
            if (string.IsNullOrEmpty(Last_DL) && bufS.IndexOf("DAB") != -1)
            {
                i = bufS.IndexOf("DAB");
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Last.Length)
                {
                    c = Last.Length;
                }
                if (k != -1)
                {
                    Array.Copy(bufP, i, Last, 0, c);
                    Last_DL = To_ASCII_Trim(Last);
                }
            }



            // DCS, when present and not empty, replaces the DAB last name.
            if (bufS.IndexOf("DCS") != -1)
            {
                i = bufS.IndexOf("DCS");
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Last.Length)
                {
                    c = Last.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Last, 0, c);
                    Last_DL = To_ASCII_Trim(Last);
                }
                //This is a bandage for parsing Last Name and Suffix

                //Split space
                //If there is a space then the first portion is the last name
                //The last portion is compared to the list of possible suffixes
                //If there is a match then it is logged as a suffix

                //If no space found there will be no suffix

                int spaceIndex = Last_DL.IndexOf(' ');
                // A space in the last name may mean a trailing suffix. The raw DCS text is checked
                // against the suffix list, and on a match Title_DL gets the suffix and Last_DL is
                // cut at the first space. Example: "LAST JR" gives Last_DL "LAST" and Title_DL
                // "JR". This runs only when no DAE or DCU suffix was found.
                if (spaceIndex != -1)
                {
                    // TitleTmp keeps the untrimmed DCS text and is reused by the suffix check
                    // after the DCT block. When no separator followed, c is negative and the
                    // helper returns an empty string.
                    TitleTmp = To_ASCII_Str_Lng(Last, c);
                    if ((Title_DL.Length == 0) && (TitleTmp.Length != 0))
                    {
                        TitleTmp = TitleTmp.Trim();
                        for (int x = 0; x < suffixes.Length; x++)
                        {
                            string suffixCheck = suffixes[x];
                            // Matching needs a space before the suffix, so "LASTJR" is not split.
                            // At most one listed suffix can match a given string, so the loop
                            // running on after a match does not change the result.
                            if (TitleTmp.EndsWith(" " + suffixCheck))
                            {
                                Title_DL = suffixCheck;
                                Title_DL = Title_DL.Trim();
                                Last_DL = Last_DL.Substring(0, spaceIndex);
                            }
                        }
                    }
                }
            }

            // DCT holds the given names: the first word goes to First_DL and the second to Mid_DL,
            // replacing values from DAC and DAD.
            if (bufS.IndexOf("DCT") != -1)  //common name
            {
                i = bufS.IndexOf("DCT");
                i += 3;
                k = bufS.IndexOf(delim, i);
                c = k - i;
                if (c > Addme.Length)
                {
                    c = Addme.Length;
                }
                if ((k != -1) && (c != 0))
                {
                    Array.Copy(bufP, i, Addme, 0, c);
                }
                else
                {
                    // A DCT with no separator after it, or with an empty value, ends the whole
                    // parse here. XOR sets BAD_NAME, since nothing earlier in this method sets it,
                    // and the DAA, OR address, DDA and state fallbacks below are skipped.
                    return (Problem = (Problem ^ (int)(BarcodeProblem.BAD_NAME)));
                }
                TitleTmp = To_ASCII_Str_Lng(Addme, c);
                // Commas become spaces so "FIRST,MID" splits into two words. Example: "FIRST MID"
                // gives First_DL "FIRST" and Mid_DL "MID"; a single word leaves Mid_DL as it was.
                TitleTmp = TitleTmp.Replace(',', ' ');
                string st_array_p = @"\s+";
                string[] string_array = System.Text.RegularExpressions.Regex.Split(TitleTmp, st_array_p);
                int ct_array = string_array.Length;
                if (ct_array == 1)
                {
                    First_DL = string_array[0];
                    First_DL = First_DL.Trim();
                }
                if (ct_array >= 2)
                {
                    First_DL = string_array[0];
                    First_DL = First_DL.Trim();
                    //F-5206
                    if (!string.IsNullOrEmpty(string_array[1]))
                    {
                        Mid_DL = string_array[1];
                        Mid_DL = Mid_DL.Trim();
                    }
                }

            }
            //This is a bandage for parsing Last Name and Suffix only on last and first name are filled.
            if ((Title_DL.Length == 0) && (TitleTmp.Length != 0))
            {
                // Second suffix check on TitleTmp, which holds the DCT text when DCT was read and
                // otherwise whatever the DCS step left. It only sets Title_DL and does not shorten
                // any name; DCT "FIRST MID JR" gives Title_DL "JR".
                TitleTmp = TitleTmp.Trim();
                for (int x = 0; x < suffixes.Length; x++)
                {
                    string suffixCheck = suffixes[x];
                    if (TitleTmp.EndsWith(" " + suffixCheck))
                    {
                        Title_DL = suffixCheck;
                        Title_DL = Title_DL.Trim();
                    }
                }
            }
            //F-5219
            if (string.IsNullOrEmpty(First_DL) && string.IsNullOrEmpty(Last_DL))
            {
                // Combined name, read only when neither first nor last name was found. It goes raw
                // into fullname, up to 40 bytes, for Parse417Fields to split by state rules.
                i = bufS.IndexOf("DAA");  // FullName
                if (i != -1)
                {
                    i += 3;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > fullname.Length)
                    {
                        c = fullname.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, fullname, 0, c);
                    }
                }
                else
                {
                    // BAD_NAME is set only when DAA is absent as well.
                    Problem |= (int)(BarcodeProblem.BAD_NAME);
                }
            }
            // OR replaces the address chosen above: DAG is the home address, and DAL becomes
            // Addr2_DL when DAG has a value or Addr_DL when it does not.
            if (State_DL.Equals("OR"))
            {
                Addr_DL = string.Empty;
                i = bufS.IndexOf(delim + "DAG");   //This is home address on OR and I think LA also. 
                if (i != -1)
                {
                    i += 4;
                    k = bufS.IndexOf(delim, i);
                    c = k - i;
                    if (c > DAG.Length)
                    {
                        c = DAG.Length;
                    }
                    if ((k != -1) && (c != 0))
                    {
                        Array.Copy(bufP, i, DAG, 0, c);
                        Addr_DL = To_ASCII_Trim(DAG);
                    }
                }

                if (!string.IsNullOrEmpty(Addr_DL))   // LA cards when perso'd 01/22/2013 uses this on DAG 
                {
                    i = bufS.IndexOf(delim + "DAL"); //Across the US this is mail to address for people whoalso have co address.
                    if (i != -1)
                    {
                        i += 4;
                        k = bufS.IndexOf(delim, i);
                        c = k - i;
                        if (c > DAG.Length)
                        {
                            c = DAG.Length;
                        }
                        if ((k != -1) && (c != 0))
                        {
                            // The DAG buffer is cleared before reuse because the DAL value may be
                            // shorter than the DAG text already in it.
                            Array.Clear(DAG, 0, DAG.Length);
                            Array.Copy(bufP, i, DAG, 0, c);
                            Addr2_DL = To_ASCII_Trim(DAG);
                        }
                    }
                }

                else
                {
                    i = bufS.IndexOf(delim + "DAL"); //Across the US this is mail to address for people whoalso have co address.
                    if (i != -1)
                    {
                        i += 4;
                        k = bufS.IndexOf(delim, i);
                        c = k - i;
                        if (c > DAG.Length)
                        {
                            c = DAG.Length;
                        }
                        if ((k != -1) && (c != 0))
                        {
                            Array.Copy(bufP, i, DAG, 0, c);
                            Addr_DL = To_ASCII_Trim(DAG);
                        }
                    }

                }


            }


            byte[] RealID = new byte[3];
            // Takes exactly one byte after DDA, so RealID_DL is at most one character; a control
            // byte there becomes a space and is trimmed away.
            i = bufS.IndexOf(delim + "DDA");
            if (i != -1)
            {
                i += 4;
                c = 1;

                Array.Copy(bufP, i, RealID, 0, c);
                RealID_DL = To_ASCII_Trim(RealID);
            }

            // F-3592  Let's fix states.
            if (string.IsNullOrEmpty(State_DL))
            {
                // With no state element, the issuer number in the header decides MN or HI. These
                // checks run in order, so a later match overwrites an earlier one.
                i = bufS.IndexOf("AAMVA360381");
                if (i != -1)
                {
                    State_DL = "MN";
                    Country_DL = USA;
                }
                i = bufS.IndexOf("ANSI 636038");
                if (i != -1)
                {
                    State_DL = "MN";
                    Country_DL = USA;
                }
                i = bufS.IndexOf("ANSI 636047");
                if (i != -1)
                {
                    State_DL = "HI";
                    Country_DL = USA;
                }

                // XOR clears BAD_STATE_HOME only after confirming it is set, so a state found here
                // removes the earlier flag.
                if (!String.IsNullOrEmpty(State_DL))  // restore problem from this patch state.
                {
                    if ((Problem & (int)(BarcodeProblem.BAD_STATE_HOME)) == (int)(BarcodeProblem.BAD_STATE_HOME))
                    {
                        Problem ^= (int)(BarcodeProblem.BAD_STATE_HOME);
                    }
                }
            }

            return Problem;
        }

        /// <summary>
        /// Parses data whose element codes appear in a fixed order (DCA, DCB, DCD, DBA, DCS, DCT,
        /// DCU, DBD, DBB, DBC, DAU, DCE, DAG, DAI, DAJ, DAK, DAQ, DCF). Each value runs from just
        /// after one code to the start of the next, and each search starts one past the previous
        /// code's position, so a missing element resets the start to 0. The span includes the
        /// separator byte; To_ASCII_Trim turns it into a space and trims it off. A span longer than
        /// its buffer makes Array.Copy throw, which Parse417 reports as an unknown card.
        /// </summary>
        static int ParseVI_Card(byte[] bufP, string bufS)
        {
            Problem = 0;
            int i, j, ii, jj, q, x, y, q1, w, w1, x1, y1, h1, r1, s1;
            byte[] City = new byte[20];
            byte[] Street = new byte[35];
            byte[] DL = new byte[15];
            byte[] Zip = new byte[10];

            byte[] Class = new byte[20];
            byte[] Restriction = new byte[20];
            byte[] Endorsement = new byte[20];
            byte[] Sex = new byte[15];
            byte[] Height = new byte[5];

            byte[] Weight = new byte[5];

            byte[] Mname = new byte[20];
            byte[] Lname = new byte[35];
            byte[] Fname = new byte[15];


            State_DL = "VI";
            Country_DL = USA;


            // With no DCA, i stays 0 and the class span is taken from index 3.
            ii = bufS.IndexOf("DCA"); // Set Start point for getting Class Codes
            i = 0;
            if (ii != -1)
            {
                i = ii;
            }
            ii = bufS.IndexOf("DCB", i + 1); // Set end point for getting Class , Take advantage of ending Delimiter
            j = 0;
            if (ii != -1)
            {
                j = ii;

                Array.Copy(bufP, i + 3, Class, 0, j - (i + 3));
                Class_DL = To_ASCII_Trim(Class);
            }

            ii = bufS.IndexOf("DCD", j + 1); // Set end point for getting Restrictions, Take advantage of ending Delimiter
            jj = 0;
            if (ii != -1)
            {
                jj = ii;

                Array.Copy(bufP, j + 3, Restriction, 0, jj - (j + 3));
                Rest_DL = To_ASCII_Trim(Restriction);
            }

            ii = bufS.IndexOf("DBA", jj + 1); // Set end point for getting endorsements, Take advantage of ending Delimiter
            q = 0;
            if (ii != -1)
            {
                q = ii;

                Array.Copy(bufP, jj + 3, Endorsement, 0, q - (jj + 3));
                Endr_DL = To_ASCII_Trim(Endorsement);
            }

            // Expiry bytes between DBA and DCS go straight into expP_DL for Parse417Fields to
            // reformat.
            ii = bufS.IndexOf("DCS", q + 1); // Set end point for getting Expiration Date, Take advantage of ending Delimiter
            x = 0;
            if (ii != -1)
            {
                x = ii;

                Array.Copy(bufP, q + 3, expP_DL, 0, x - (q + 3));
            }

            // The DCS to DCT span becomes Last_DL.
            ii = bufS.IndexOf("DCT", x + 1); // Set end point for getting last name, Take advantage of ending Delimiter
            y = 0;
            if (ii != -1)
            {
                y = ii;

                Array.Copy(bufP, x + 3, Lname, 0, y - (x + 3));
                Last_DL = To_ASCII_Trim(Lname);
            }

            // The DCT to DCU span becomes First_DL, copied through the Mname buffer.
            ii = bufS.IndexOf("DCU", y + 1); // Set end point for getting first name, Take advantage of ending Delimiter
            q1 = 0;
            if (ii != -1)
            {
                q1 = ii;

                Array.Copy(bufP, y + 3, Mname, 0, q1 - (y + 3));
                First_DL = To_ASCII_Trim(Mname);
            }


            // The DCU to DBD span becomes Title_DL.
            ii = bufS.IndexOf("DBD", q1 + 1); // Set end point for getting suffix, Take advantage of ending Delimiter
            w = 0;
            if (ii != -1)
            {
                w = ii;

                Array.Copy(bufP, q1 + 3, Fname, 0, w - (q1 + 3));
                Title_DL = To_ASCII_Trim(Fname);
            }

            // The DBD to DBB span is not stored; DBB's position only marks where the birth date
            // starts.
            ii = bufS.IndexOf("DBB", w + 1); // Set end point for getting Date of Birth, Take advantage of ending Delimiter
            w1 = 0;
            if (ii != -1)
            {
                w1 = ii;
            }
            ii = bufS.IndexOf("DBC", w1 + 1); // Set end point for getting Date of Birth, Take advantage of ending Delimiter
            x1 = 0;
            if (ii != -1)
            {
                x1 = ii;

                Array.Copy(bufP, w1 + 3, DOB_YYYYMMDD, 0, x1 - (w1 + 3));

                // The returned string is discarded; the call still rewrites control bytes in
                // DOB_YYYYMMDD as spaces, which the date split later reads.
                To_ASCII_Trim(DOB_YYYYMMDD);
            }

            ii = bufS.IndexOf("DAU", x1 + 1); // Set end point for getting Sex, Take advantage of ending Delimiter
            y1 = 0;
            if (ii != -1)
            {
                y1 = ii;

                Array.Copy(bufP, x1 + 3, Sex, 0, y1 - (x1 + 3));
                Sex_DL = To_ASCII_Trim(Sex);
                // The digit codes 1 and 2 become M and F; any other text is kept as read.
                if (Sex_DL.StartsWith("1"))
                {
                    Sex_DL = "M";
                }
                if (Sex_DL.StartsWith("2"))
                {
                    Sex_DL = "F";
                }
            }

            ii = bufS.IndexOf("DCE", y1 + 1); // Set end point for getting Height, Take advantage of ending Delimiter
            h1 = 0;
            if (ii != -1)
            {
                h1 = ii;

                Array.Copy(bufP, y1 + 3, Height, 0, h1 - (y1 + 3));
                Height_DL = To_ASCII_Trim(Height);
            }

            ii = bufS.IndexOf("DAG", h1 + 1); // Set end point for getting Weight, Take advantage of ending Delimiter
            r1 = 0;
            if (ii != -1)
            {
                r1 = ii;

                Array.Copy(bufP, h1 + 3, Weight, 0, r1 - (h1 + 3));
                Wt_DL = To_ASCII_Trim(Weight);
                // Weight is a single-digit code mapped to a range label, e.g. 4 gives "131-160LB";
                // other values stay as read.
                if (Wt_DL == "1")
                {
                    Wt_DL = "0-70LB";
                }
                if (Wt_DL == "2")
                {
                    Wt_DL = "71-100LB";
                }
                if (Wt_DL == "3")
                {
                    Wt_DL = "101-130LB";
                }
                if (Wt_DL == "4")
                {
                    Wt_DL = "131-160LB";
                }
                if (Wt_DL == "5")
                {
                    Wt_DL = "161-190LB";
                }
                if (Wt_DL == "6")
                {
                    Wt_DL = "191-220LB";
                }
                if (Wt_DL == "7")
                {
                    Wt_DL = "221-250LB";
                }
                if (Wt_DL == "8")
                {
                    Wt_DL = "251-280LB";
                }
                if (Wt_DL == "9")
                {
                    Wt_DL = "280+LB";
                }
            }

            ii = bufS.IndexOf("DAI", r1 + 1); // Set end point for getting street Address, Take advantage of ending Delimiter
            s1 = 0;
            if (ii != -1)
            {
                s1 = ii;

                Array.Copy(bufP, r1 + 3, Street, 0, s1 - (r1 + 3));
                Addr_DL = To_ASCII_Trim(Street);
            }
            ii = bufS.IndexOf("DAJ", s1 + 1); // Set end point for getting city , Take advantage of ending Delimiter
            q = 0;
            if (ii != -1)
            {
                q = ii;

                Array.Copy(bufP, s1 + 3, City, 0, q - (s1 + 3));
                City_DL = To_ASCII_Trim(City);
            }

            // The DAJ to DAK span is skipped since State_DL is fixed to VI; DAK's position starts
            // the postal code span, which runs to DAQ.
            ii = bufS.IndexOf("DAK", q + 1); // Set end point for getting Country, Take advantage of ending Delimiter
            x = 0;
            if (ii != -1)
            {
                x = ii;
            }
            ii = bufS.IndexOf("DAQ", x + 1); // Set end point for getting Zip, Take advantage of ending Delimiter
            y = 0;
            if (ii != -1)
            {
                y = ii;

                Array.Copy(bufP, x + 3, Zip, 0, y - (x + 3));
                Zip_DL = To_ASCII_Trim(Zip);
            }


            // The DAQ to DCF span becomes the licence number.
            ii = bufS.IndexOf("DCF", y + 1); // Set end point for getting dl, Take advantage of ending Delimiter
            w = 0;
            if (ii != -1)
            {
                w = ii;

                Array.Copy(bufP, y + 3, DL, 0, w - (y + 3));
                Dl_DL = To_ASCII_Trim(DL);
            }

            return Problem;
        }

        /// <summary>
        /// Parses "Label:value" records separated by carriage returns (0x0D), claimed by a leading
        /// "LName". Each value runs from its label to the next carriage return and is copied into a
        /// fixed-size buffer. A missing carriage return or an over-long value makes Array.Copy
        /// throw, which Parse417 turns into UNKNOWN_CARD. Dates arrive as MM-DD-YYYY, possibly
        /// after one space, and are rewritten to YYYYMMDD.
        /// </summary>
        public static int ParseHI_IDCard(byte[] bufP, string bufS)
        {
            Problem = 0;

            int i, k;

            char delims = (char)0x0D;
            byte[] DLast = new byte[20];
            byte[] DFirst = new byte[15];

            State_DL = "HI";
            Country_DL = USA;


            if (bufS.IndexOf("LName:") != -1)
            {
                i = bufS.IndexOf("LName:");
                i += "LName:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, DLast, 0, k - i);
                Last_DL = To_ASCII_Trim(DLast);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_NAME);
            }

            if (bufS.IndexOf("FName:") != -1)
            {
                i = bufS.IndexOf("FName:");
                i += "FName:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, DFirst, 0, k - i);
                First_DL = To_ASCII_Trim(DFirst);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_NAME);
            }

            byte[] DHeight = new byte[10];
            i = bufS.IndexOf("Ht:");
            if (i != -1)
            {
                i += "Ht:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, DHeight, 0, k - i);
                Height_DL = To_ASCII_Trim(DHeight);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_HEIGHT);
            }


            byte[] Eyes = new byte[10];
            i = bufS.IndexOf("Eye:");
            if (i != -1)
            {
                i += "Eye:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, Eyes, 0, k - i);
                Eye_DL = To_ASCII_Trim(Eyes);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_EYE);
            }


            byte[] Sex = new byte[3];
            i = bufS.IndexOf("Sex:");
            if (i != -1)
            {
                i += "Sex:".Length;
                // Three bytes are taken after the label so that one leading space can be skipped;
                // lower-case m and f are upper-cased before mapping, and 1 and 2 are also
                // accepted.
                Array.Copy(bufP, i, Sex, 0, 3);
                if (Sex[0] == 0x20)
                {
                    Sex[0] = Sex[1];
                }
                if (Sex[0] == 0x66)  //f
                {
                    Sex[0] = 0x46;
                }
                if (Sex[0] == 0x6D)  //m
                {
                    Sex[0] = 0x4D;
                }
                if (Sex[0] == 0x31)
                {
                    Sex_DL = "M";
                }
                else if (Sex[0] == 0x32)
                {
                    Sex_DL = "F";
                }
                else if (Sex[0] == 0x4D)  //M
                {
                    Sex_DL = "M";
                }
                else if (Sex[0] == 0x46)   //F
                {
                    Sex_DL = "F";
                }
                else
                {
                    Sex_DL = "";
                }
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_SEX);
            }


            i = bufS.IndexOf("EDate:");
            if (i != -1)
            {
                i += "EDate:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, expP_DL, 0, k - i);
                // A leading space is removed by shifting the first eleven bytes left by one and
                // ending the text at index 10.
                if (expP_DL[0] == 0x20)
                {
                    expP_DL[0] = expP_DL[1];
                    expP_DL[1] = expP_DL[2];
                    expP_DL[2] = expP_DL[3];
                    expP_DL[3] = expP_DL[4];
                    expP_DL[4] = expP_DL[5];
                    expP_DL[5] = expP_DL[6];
                    expP_DL[6] = expP_DL[7];
                    expP_DL[7] = expP_DL[8];
                    expP_DL[8] = expP_DL[9];
                    expP_DL[9] = expP_DL[10];
                    expP_DL[10] = 0x00;
                    Exp_DL = To_ASCII_Trim(expP_DL);
                }

                // The return value is not checked: the MM-DD-YYYY text is rewritten in place as
                // YYYYMMDD whether or not the dashes matched. Example: 12-34-2056 becomes
                // 20561234, which the HI branch in Parse417Fields keeps because it starts with 20.
                Format_NC_Expiration(expP_DL, expP_DL);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
            }


            i = bufS.IndexOf("DOB:");
            if (i != -1)
            {
                i += "DOB:".Length;
                k = bufS.IndexOf(delims, i);
                Array.Copy(bufP, i, DOB_YYYYMMDD, 0, k - i);
                if (DOB_YYYYMMDD[0] == 0x20)
                {
                    DOB_YYYYMMDD[0] = DOB_YYYYMMDD[1];
                    DOB_YYYYMMDD[1] = DOB_YYYYMMDD[2];
                    DOB_YYYYMMDD[2] = DOB_YYYYMMDD[3];
                    DOB_YYYYMMDD[3] = DOB_YYYYMMDD[4];
                    DOB_YYYYMMDD[4] = DOB_YYYYMMDD[5];
                    DOB_YYYYMMDD[5] = DOB_YYYYMMDD[6];
                    DOB_YYYYMMDD[6] = DOB_YYYYMMDD[7];
                    DOB_YYYYMMDD[7] = DOB_YYYYMMDD[8];
                    DOB_YYYYMMDD[8] = DOB_YYYYMMDD[9];
                    DOB_YYYYMMDD[9] = DOB_YYYYMMDD[10];
                    DOB_YYYYMMDD[10] = 0x00;

                }

                // The birth date is reformatted the same way, so Parse417Fields sees YYYYMMDD and
                // splits it with parse_BirthDate.
                Format_NC_Expiration(DOB_YYYYMMDD, DOB_YYYYMMDD);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
            }
            byte[] IDate = new byte[25];

            i = bufS.IndexOf("IDate:");
            if (i != -1)
            {
                i += "IDate:".Length;
                k = bufS.IndexOf(delims, i);
                // The issue date gets the same leading-space shift and reformat.
                Array.Copy(bufP, i, IDate, 0, k - i);
                if (IDate[0] == 0x20)
                {
                    IDate[0] = IDate[1];
                    IDate[1] = IDate[2];
                    IDate[2] = IDate[3];
                    IDate[3] = IDate[4];
                    IDate[4] = IDate[5];
                    IDate[5] = IDate[6];
                    IDate[6] = IDate[7];
                    IDate[7] = IDate[8];
                    IDate[8] = IDate[9];
                    IDate[9] = IDate[10];
                }

                Format_NC_Expiration(IDate, IDate);



                // The licence number is built, not read: the issue date as YYYYMMDD followed by
                // the birth month-day from bytes 4-7 of the already reformatted birth date.
                // Example: issue 20561299 and birth 19567788 give 205612997788.
                IDate[8] = DOB_YYYYMMDD[4];
                IDate[9] = DOB_YYYYMMDD[5];
                IDate[10] = DOB_YYYYMMDD[6];
                IDate[11] = DOB_YYYYMMDD[7];
                IDate[12] = 0x00;
                Dl_DL = To_ASCII_Trim(IDate);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_DL);
            }

            return Problem;
        }

        /// <summary>
        /// Parses a fixed-offset layout claimed by a leading IDUS or IDCV. Name, number, height,
        /// eye color and dates sit at set byte positions; the state is fixed to US and the address
        /// to a label. Months are spelled with three letters and converted by Convert_MMM_2_MM.
        /// </summary>
        public static int ParseMIL_ID(byte[] bufP)
        {

            Problem = 0;

            byte[] Dln = new byte[25];
            int ii, m;
            int mm;

            State_DL = "US";

            Addr_DL = "Uniformed Services ID";
            Country_DL = USA;

            // Bytes 10 to 36 (27 bytes) are the name, zero-terminated at index 27.
            for (mm = 10; mm < 37; mm++)
            {
                fullname[mm - 10] = bufP[mm];
            }

            fullname[(mm - 10)] = 0x00;
            string fn = To_ASCII_Trim(fullname);
            // The second word gap becomes a comma: find the first space, then the next space
            // starting two characters later, and replace it unless it is the last character.
            // Example: "AAA B CCC" becomes "AAA B,CCC", so get_delimeters later picks the comma.
            ii = fn.IndexOf(' ');
            if (ii != -1)
            {
                m = fn.IndexOf(' ', (ii + 2));
                if (m != -1)
                {
                    if (m < fn.Length - 1)
                    {
                        fullname[m] = (byte)',';
                    }
                }
            }
            // Bytes 37 to 46 are the ten-character number stored in Dl_DL.
            for (mm = 37; mm < 47; mm++)
            {
                Dln[mm - 37] = bufP[mm];
            }

            Dln[(mm - 37)] = 0x00;
            Dl_DL = To_ASCII_Trim(Dln);

            // Dln is reused as a small scratch buffer: two bytes plus a terminator for height
            // (58-59) and eye color (65-66), then the two-digit month.
            Dln[0] = bufP[58];
            Dln[1] = bufP[59];
            Dln[2] = 0x00;
            Height_DL = To_ASCII_Trim(Dln);

            Dln[0] = bufP[65];
            Dln[1] = bufP[66];
            Dln[2] = 0x00;
            Eye_DL = To_ASCII_Trim(Dln);

            // Birth date: year at 67-70, three-letter month at 71-73, day at 74-75. Example:
            // 1956MAR34 gives 19560334.
            DOB_YYYYMMDD[0] = bufP[67];
            DOB_YYYYMMDD[1] = bufP[68];
            DOB_YYYYMMDD[2] = bufP[69];
            DOB_YYYYMMDD[3] = bufP[70];

            ii = Convert_MMM_2_MM(bufP, Dln, 71);
            if (ii == 1)
            {
                Problem |= (int)(BarcodeProblem.BAD_DOB_DT);
                // Zeroing the first byte makes Parse417Fields skip the birth-date split.
                DOB_YYYYMMDD[0] = 0x00;
            }
            else
            {

                DOB_YYYYMMDD[4] = Dln[0];
                DOB_YYYYMMDD[5] = Dln[1];
            }



            DOB_YYYYMMDD[6] = bufP[74];             //DD
            DOB_YYYYMMDD[7] = bufP[75];
            DOB_YYYYMMDD[8] = 0x00;




            // Expiry: year at 114-117, month letters at 118-120, day at 121-122, built into
            // expP_DL the same way.
            expP_DL[0] = bufP[114];             //YYYY
            expP_DL[1] = bufP[115];
            expP_DL[2] = bufP[116];
            expP_DL[3] = bufP[117];

            ii = Convert_MMM_2_MM(bufP, Dln, 118);
            if (ii == 1)
            {
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                expP_DL[0] = 0x00;
            }
            else
            {
                expP_DL[4] = Dln[0];            //MM
                expP_DL[5] = Dln[1];
            }


            expP_DL[6] = bufP[121];             //DD
            expP_DL[7] = bufP[122];
            expP_DL[8] = 0x00;


            TstString = To_ASCII_Trim(expP_DL);

            // An expiry not starting with 19 or 20 is flagged and its first nine bytes are
            // cleared, so Exp_DL ends up empty.
            if (!TstString.StartsWith("19") && !TstString.StartsWith("20"))
            {
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);
                for (ii = 0; ii < 9; ii++)
                {
                    expP_DL[ii] = 0;
                }

            }
            return Problem;
        }

        /// <summary>
        /// Parses a fixed-offset layout with base-32 encoded numbers, reached for any text starting
        /// with "1" or "N". Both name slots must match one or more capitals followed by lower-case
        /// letters, or the parser sets Unknown and stops. The number at bytes 1-6 is decoded by
        /// intB32toBin into SSN_DL, and the two dates are base-32 values turned into YYYYMMDD
        /// through DateTime.FromOADate.
        /// </summary>
        public static int ParseCAC_Card(byte[] bufP)
        {

            Problem = 0;

            int pp;
            double MsSinceBDay;
            byte[] TmpBytes = new byte[25];

            byte[] fn = new byte[25];
            byte[] mn = new byte[30];
            byte[] DL = new byte[10];
            byte[] Edipi = new byte[25];
            byte[] RankId = new byte[6];

            State_DL = "US";

            Addr_DL = "Military CAC ID";
            Country_DL = USA;

            // First name from bytes 15 to 34, last name from 35 to 60; each buffer is
            // zero-terminated right after its slot.
            for (pp = 15; pp < 35; pp++)
            {
                fn[pp - 15] = bufP[pp];
            }

            fn[(pp - 15)] = 0x00;
            TstString = To_ASCII_Trim(fn);

            for (pp = 35; pp < 61; pp++)
            {
                mn[pp - 35] = bufP[pp];
            }


            mn[(pp - 35)] = 0x00;

            string s = To_ASCII_Trim(mn);
            string t = To_ASCII_Trim(fn);

            // A trimmed name with an inner space, a digit or punctuation fails the pattern, as
            // does an empty one.
            if (System.Text.RegularExpressions.Regex.Match(t, "^[A-Z]+[a-z]*$").Success)
            {
                First_DL = To_ASCII_Trim(fn);
            }
            else
            {
                // Returns with Problem 0 but Unknown true; Parse417Fields then reports
                // UNKNOWN_CARD unless a later matching parser claims the buffer.
                Unknown = true;

                return Problem;
            }

            if (System.Text.RegularExpressions.Regex.Match(s, "^[A-Z]+[a-z]*$").Success)
            {
                Last_DL = To_ASCII_Trim(mn);
            }
            else
            {
                Unknown = true;

                return Problem;
            }

            // Bytes 8 to 14 hold a seven-character number stored in Dl_DL.
            for (pp = 8; pp < 15; pp++)
            {
                DL[pp - 8] = bufP[pp];
            }


            DL[(pp - 8)] = 0x00;
            Dl_DL = To_ASCII_Trim(DL);

            for (pp = 1; pp < 7; pp++)
            {
                Edipi[pp - 1] = bufP[pp];
            }


            Edipi[(pp - 1)] = 0x00;

            // Six base-32 digits decode to a decimal number, left-padded with zeros to nine digits
            // when it has six to eight; shorter or longer results stay as they are. Example:
            // 123456 becomes 000123456.
            ulong EdipiInt = intB32toBin(Edipi);
            SSN_DL = EdipiInt.ToString();
            if (SSN_DL.Length == 6)
            {
                SSN_DL = "000" + SSN_DL;
            }
            if (SSN_DL.Length == 7)
            {
                SSN_DL = "00" + SSN_DL;
            }
            if (SSN_DL.Length == 8)
            {
                SSN_DL = "0" + SSN_DL;
            }

            for (pp = 69; pp < 75; pp++)
            {
                RankId[pp - 69] = bufP[pp];
            }



            // Trailing spaces of the six-byte slot (bytes 69-74) become zeros, walking down to
            // index 2, so the first two bytes are not cleared here.
            for (pp = RankId.Length - 1; pp > 1; pp--)
            {
                if (RankId[pp] != 0x20)
                {
                    break;
                }
                else
                {
                    RankId[pp] = 0x00;
                }
            }


            Rank_DL = To_ASCII_Trim(RankId);

            //Let's do the DOB first.

            DOB_YYYYMMDD[0] = 0x00;     //YYYY
            // Four base-32 digits at bytes 61-64 give a number; 328716 is subtracted and the
            // result is passed to FromOADate, which reads it as a day count in OLE Automation date
            // form. A value FromOADate cannot represent makes it throw ArgumentException, which
            // Parse417 handles.
            Edipi[0] = bufP[61];
            Edipi[1] = bufP[62];
            Edipi[2] = bufP[63];
            Edipi[3] = bufP[64];
            Edipi[4] = 0x00;
            MsSinceBDay = (Double)(intB32toBin(Edipi) - 328716);

            DateTime MyDate = DateTime.FromOADate(MsSinceBDay);


            int j = MyDate.Year;
            int Mon1 = MyDate.Month;
            int Day1 = MyDate.Day;
            // Month and day are padded to two digits so the string is exactly eight characters for
            // a four-digit year, matching the eight bytes copied below.
            string tM = Mon1.ToString();
            string tD = Day1.ToString();
            if (tM.Length < 2)
            {
                tM = "0" + tM;
            }
            if (tD.Length < 2)
            {
                tD = "0" + tD;
            }
            TmpBytes = StrToByteArray(j + tM + tD);
            Array.Copy(TmpBytes, DOB_YYYYMMDD, 8);


            //Let's do the EXPIRATION now.

            expP_DL[0] = 0x00;     //YYYY
            // Expiry: the same decoding from bytes 83-86.
            Edipi[0] = bufP[83];
            Edipi[1] = bufP[84];
            Edipi[2] = bufP[85];
            Edipi[3] = bufP[86];
            Edipi[4] = 0x00;
            MsSinceBDay = (Double)(intB32toBin(Edipi) - 328716);

            MyDate = DateTime.FromOADate(MsSinceBDay);


            j = MyDate.Year;
            int Mon2 = MyDate.Month;
            int Day2 = MyDate.Day;
            string tM2 = Mon2.ToString();
            string tD2 = Day2.ToString();
            if (tM2.Length < 2)
            {
                tM2 = "0" + tM2;
            }
            if (tD2.Length < 2)
            {
                tD2 = "0" + tD2;
            }
            TmpBytes = StrToByteArray(j + tM2 + tD2);
            Array.Copy(TmpBytes, expP_DL, 8);



            return Problem;
        }

        /// <summary>
        /// Parses a '^'-separated layout that must start with OH and contain 636023. City, name and
        /// street come from the first '^'-separated parts. The licence number lies between 636023
        /// and '=', and fixed offsets after '=' give the dates and physical details. fullname is
        /// split later by Parse417Fields.
        /// </summary>
        static int ParseOH_Card(byte[] bufP, string bufS)
        {
            Problem = 0;
            int i;
            int p = 0;
            int jj;
            int k;
            int c = 35;
            byte[] DLast = new byte[45];  //Last name and first name is here, with comma
            byte[] DCity = new byte[15];  //Padding is first and street is up after

            byte[] DStreet = new byte[35];
            byte[] DL = new byte[15];
            byte[] DCountry = new byte[6];
            byte[] DSex = new byte[2];
            byte[] DRestriction = new byte[2];
            byte[] DClass = new byte[2];     //F-5097
            byte[] DHeight = new byte[4];
            byte[] DWeight = new byte[4];
            byte[] DHair = new byte[4];
            byte[] DEye = new byte[4];



            TstString = To_ASCII_Trim(bufP);
            TstStrLen = TstString.Length;

            i = bufS.IndexOf("636023", 0); //5052

            if (bufP[0] == 'O' && bufP[1] == 'H' && i != -1)
            {
                State_DL = "OH";
                Country_DL = USA;
            }
            else
            {
                Unknown = true;
                return Problem;
            }





            // The city runs from index 2 up to the first '^', with the end capped at 15, so at
            // most 13 bytes go into the 15-byte DCity. With no '^' at all, i stays -1 and the name
            // step below reads index -1 and throws, which Parse417 handles.
            i = bufS.IndexOf('^');
            if (i > 15)
            {
                i = 15;
            }
            if (i != -1)
            {
                for (p = 2; p < i; p++)
                {
                    if (bufP[p] != '^')          //05052
                    {
                        DCity[(p - 2)] = bufP[p];
                    }
                    else
                    {
                        DCity[(p - 2)] = 0x00;
                        break;
                    }
                }
                City_DL = To_ASCII_Trim(DCity);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_CITY_HOME);
            }


            // The name starts at the '^' that ended the city, stepping over it; when the city was
            // capped, the byte at 15 is read as part of the name unless it is a '^'.
            jj = i;
            c = 35;

            if (bufP[jj] == '^')  //coma condition
            {
                jj++;
            }
            // Copies up to 35 bytes into fullname, ending at the next '^', which is written as a
            // zero terminator.
            for (p = jj; p < (jj + c); p++)
            {
                if (bufP[p] != '^')
                {
                    fullname[p - jj] = bufP[p];
                }
                else
                {
                    fullname[p - jj] = 0x00;
                    break;
                }
            }


            // After an early '^', p steps past it to the street; a full 35-byte name is terminated
            // at index 35 instead.
            if (p < (jj + 35))
            {
                p++;
            }
            else
            {
                fullname[p - jj] = 0x00;
            }

            k = p;


            p = k;

            // Street: up to 34 bytes, ending at '^' or '?'. A '$' becomes a space when followed by
            // something other than '^' or a space, and ends the street otherwise.
            for (; p < (k + 34); p++)
            {
                if (((bufP[p] != '^') & (bufP[p] != '$') & bufP[p] != '?'))
                {
                    DStreet[p - k] = bufP[p];
                }
                else
                {
                    if ((bufP[p] == '^') || (bufP[p] == '?'))
                    {
                        DStreet[p - k] = 0x00;
                        break;
                    }

                    if (bufP[p] == '$' & (bufP[p + 1] != '^' && bufP[p + 1] != 0x20 && bufP[p] != '?'))
                    {
                        DStreet[p - k] = 0x20;
                    }
                    else
                    {
                        DStreet[p - k] = 0x00;
                        break;
                    }
                }
            }
            // A street that filled all 34 bytes is terminated at index 34.
            if (p == (k + 34))
            {
                DStreet[p - k] = 0x00;
            }

            Addr_DL = To_ASCII_Trim(DStreet);

            // The licence number in digits lies between 636023 and '='. The first two digit pairs
            // each become one letter by adding 0x40 (for example 08 becomes 0x48, 'H'), and the
            // rest shifts left by two. Example: 0801234567 becomes HA234567.
            i = bufS.IndexOf("636023");
            if (i != -1)
            {
                i += "636023".Length;
                int t = bufS.IndexOf('=');
                Array.Copy(bufP, i, DL, 0, (t - i));
                TstString = To_ASCII_Trim(DL);
                TstStrLen = TstString.Length;





                //do a convert from 0x40 base to int value after the PIV ID

                DLast[0] = DL[0]; //take first 2 chars

                DLast[1] = DL[1];
                DLast[2] = 0x00;

                int P;

                // int.Parse throws FormatException on non-digits, which Parse417 turns into
                // UNKNOWN_CARD.
                P = int.Parse(To_ASCII_Trim(DLast));
                P += 0x40;        //watch for < 0x40, meaning it was ascii orignally whic is > 64
                DL[0] = (byte)P;

                DLast[0] = DL[2];
                DLast[1] = DL[3];
                DLast[2] = 0x00;

                P = int.Parse(To_ASCII_Trim(DLast));
                P += 0x40;        //watch for < 0x40, meaning it was ascii orignally which is < 0x40
                DL[1] = (byte)P;

                for (p = 2; p < TstStrLen; p++)
                {
                    DL[p] = DL[p + 2];   //remove the first 4 bytes which where RIAP and swapped PIV
                }










                Dl_DL = To_ASCII_Trim(DL);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_DL);
            }

            i = bufS.IndexOf("=");
            if (i != -1)
            {
                // Thirteen bytes from '=': bytes 1-2 are the last two digits of the expiry year,
                // 5-8 the birth year, and 9-12 the birth month and day. Example: "=56xx19561234"
                // gives expiry 20561234 and birth date 19561234. The expiry reuses the birth month
                // and day, and bytes 3-4 are not read.
                Array.Copy(bufP, i, DLast, 0, 13);
                expP_DL[0] = 0x32; //2
                expP_DL[1] = 0x30; //0
                expP_DL[2] = DLast[1];
                expP_DL[3] = DLast[2];
                expP_DL[4] = DLast[9];
                expP_DL[5] = DLast[10];
                expP_DL[6] = DLast[11];
                expP_DL[7] = DLast[12];
                expP_DL[8] = 0;                //watch for REAL

                DOB_YYYYMMDD[0] = DLast[5];
                DOB_YYYYMMDD[1] = DLast[6];
                DOB_YYYYMMDD[2] = DLast[7];
                DOB_YYYYMMDD[3] = DLast[8];
                DOB_YYYYMMDD[4] = DLast[9];
                DOB_YYYYMMDD[5] = DLast[10];
                DOB_YYYYMMDD[6] = DLast[11];
                DOB_YYYYMMDD[7] = DLast[12];
                DOB_YYYYMMDD[8] = 0;

                i += 13;
                // The 42 bytes right after those 13 hold the rest at fixed positions: postal code
                // 2-6, class 13, restriction 15, sex 29, height 30-32, weight 33-35, hair 36-38,
                // eye 39-41.
                Array.Copy(bufP, i, DLast, 0, 42);
                //fix Zip Code

                DCountry[0] = DLast[2];
                DCountry[1] = DLast[3];
                DCountry[2] = DLast[4];
                DCountry[3] = DLast[5];
                DCountry[4] = DLast[6];
                DCountry[5] = 0;
                Zip_DL = To_ASCII_Trim(DCountry);

                DClass[0] = DLast[13];  // Class   F-5097
                DClass[1] = 0;
                Class_DL = To_ASCII_Trim(DClass);

                DRestriction[0] = DLast[15]; // Rest 
                DRestriction[1] = 0;
                Rest_DL = To_ASCII_Trim(DRestriction);

                // Sex accepts the digit codes 1, 2 and 9 and the letters M and F; anything else
                // gives an empty string.
                DSex[0] = DLast[29];     //Sex
                DSex[1] = 0;
                if (DSex[0] == '1')
                {
                    Sex_DL = "M";
                }
                else if (DSex[0] == '2')
                {
                    Sex_DL = "F";
                }
                else if (DSex[0] == 'M')
                {
                    Sex_DL = "M";
                }
                else if (DSex[0] == 'F')
                {
                    Sex_DL = "F";
                }
                else if (DSex[0] == '9')
                {
                    Sex_DL = "X";
                }
                else
                {
                    Sex_DL = String.Empty;
                }


                DHeight[0] = DLast[30];  //Height
                DHeight[1] = DLast[31];
                DHeight[2] = DLast[32];
                DHeight[3] = 0;
                Height_DL = To_ASCII_Trim(DHeight);

                DWeight[0] = DLast[33];  //Weight
                DWeight[1] = DLast[34];
                DWeight[2] = DLast[35];
                DWeight[3] = 0;
                Wt_DL = To_ASCII_Trim(DWeight);

                DHair[0] = DLast[36];  //Hair
                DHair[1] = DLast[37];
                DHair[2] = DLast[38];
                DHair[3] = 0;
                Hair_DL = To_ASCII_Trim(DHair);

                DEye[0] = DLast[39];  // Eye
                DEye[1] = DLast[40];
                DEye[2] = DLast[41];
                DEye[3] = 0;
                Eye_DL = To_ASCII_Trim(DEye);

            }

            else
            {
                // Without '=', no dates or details are read and only BAD_EXP_DT is set.
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);

            }

            return Problem;
        }

        /// <summary>
        /// Parses a '^'-separated layout starting with %BC and containing 636028. It follows
        /// ParseOH_Card, but the fields start one byte further on, commas are dropped from the
        /// name, and there is room for a second address line. Details after '=' are read from 17
        /// bytes past it instead of 13.
        /// </summary>
        static int ParseBC_Card(byte[] bufP, string bufS)
        {
            Problem = 0;
            int i;
            int p = 0;
            int ii;
            int jj;
            int c = 35;
            byte[] DLast = new byte[45];  //Last name and first name is here, with comma
            byte[] DCity = new byte[15];  //Padding is first and street is up after

            byte[] DStreet = new byte[35];
            byte[] DStreet2 = new byte[25];
            byte[] DL = new byte[15];
            byte[] DClass = new byte[2];
            byte[] DSex = new byte[2];
            byte[] DRestriction = new byte[2];
            byte[] DHeight = new byte[4];
            byte[] DWeight = new byte[4];
            byte[] DHair = new byte[4];
            byte[] DEye = new byte[4];


            int p1 = 0;

            TstString = To_ASCII_Trim(bufP);
            TstStrLen = TstString.Length;


            // Requires B and C at indexes 1 and 2 and the issuer number somewhere; otherwise
            // Unknown is set and nothing else is read.
            i = bufS.IndexOf("636028", 0);

            if (bufP[1] == 'B' && bufP[2] == 'C' && i != -1)
            {
                State_DL = "BC";
                Country_DL = CAN;

            }
            else
            {
                Unknown = true;
                return Problem;
            }






            // The city runs from index 3 up to the first '^', with the end capped at 16.
            i = bufS.IndexOf('^');
            if (i > 15)
            {
                i = 16;
            }
            if (i != -1)
            {
                for (p = 3; p < i; p++)
                {
                    if (bufP[p] != '^')
                    {
                        DCity[(p - 3)] = bufP[p];
                    }
                    else
                    {
                        DCity[(p - 3)] = 0x00;
                        break;
                    }
                }
                City_DL = To_ASCII_Trim(DCity);
            }

            // When the first '^' lies past index 15, the city is read again from buf1_S. The new
            // text runs from the first occurrence of the partial city at index 17 or later up to
            // the next "BC" (or '?' when there is none), and is used only when that span is longer
            // than 13 characters.
            if (i == 16)
            {
                int sp = bufS.IndexOf(City_DL, (i + 1));
                int ep = bufS.IndexOf("BC", (i + 1));
                if (ep == -1) //F-5003
                {
                    ep = bufS.IndexOf("?", (i + 1));
                }
                if ((sp != -1) & (ep != -1))  //start point found and end pont found
                {
                    if ((ep - sp) > 13)
                    {
                        City_DL = buf1_S.Substring(sp, (ep - sp));
                    }
                }
            }

            if (string.IsNullOrEmpty(City_DL))
            {
                Problem |= (int)(BarcodeProblem.BAD_CITY_HOME);
            }

            // The name starts at the '^' ending the city. Commas are dropped by not writing them
            // and moving jj forward, so the next byte takes their slot, and a '$' followed by
            // something other than '^' or a space is written as a space. Example: "LAST,$FIRST^"
            // becomes "LAST FIRST".
            jj = i;            //jj contains the position where the Name should start
            c = 35;

            if (bufP[jj] == '^')  //coma condition
            {
                jj++;
            }
            for (p = jj; p < (jj + c); p++)
            {
                if ((bufP[p] != '^') && (bufP[p] != ','))
                {
                    fullname[p - jj] = bufP[p];
                }
                if (bufP[p] == '^')
                {
                    break;
                }
                if (bufP[p] == '$' & (bufP[p + 1] != '^' && bufP[p + 1] != 0x20 && bufP[p] != '?'))
                {
                    fullname[p - jj] = 0x20;
                }
                if (bufP[p] == ',')
                {
                    jj++;
                }
            }
            if (p < (jj + 35))
            {
                p++;
            }
            else
            {
                fullname[p - jj] = 0x00;
            }
            int jj2 = p;

            int Locations = 0;
            int i_for_delim2 = 0;
            p1 = 0;

            // Counts '$' in the next 34 bytes to tell one address line from two; with none or more
            // than two, no address is read.
            for (p1 = jj2; p1 < (jj2 + 34); p1++)
            {
                if (bufP[p1] == '$')
                {
                    Locations++;
                }
            }
            // One '$': the street runs to the first '$' or '?'. A '^' before that is not written,
            // leaving a zero byte that ends the text there.
            if (Locations == 1)                //Locations  
            {

                for (p1 = jj2; p1 < (jj2 + 34); p1++)
                {
                    if (bufP[p1] != '^' && bufP[p1] != '$' && bufP[p1] != '?')
                    {
                        DStreet[(p1 - jj2)] = bufP[p1];
                    }
                    else
                    {
                        if ((bufP[p1] == '$') || (bufP[p1] == '?'))
                        {
                            DStreet[(p1 - jj2)] = 0x00;
                            break;
                        }
                    }

                }
                if (p1 == (jj2 + 34))
                {
                    DStreet[(p1 - jj2)] = 0x00;
                }
                Addr_DL = To_ASCII_Trim(DStreet);
            }                                 //if location 1
            // Two '$': the first line runs to the first '$' and the second line is up to 24 bytes
            // after it. In the second line, '^' and '$' are left unwritten and '?' writes a zero,
            // so To_ASCII_Trim ends the text at the first such byte.
            if (Locations == 2)
            {
                for (p1 = jj2; p1 < (jj2 + 34); p1++)
                {
                    if (((bufP[p1] != '^') & (bufP[p1] != '$') & (bufP[p1] != '?')))
                    {
                        DStreet[(p1 - jj2)] = bufP[p1];
                    }
                    else
                    {
                        if ((bufP[p1] == '$') || (bufP[p1] == '?'))
                        {
                            DStreet[(p1 - jj2)] = 0x00;
                            i_for_delim2 = p1 + 1;
                            break;
                        }
                    }
                }
                p1 = i_for_delim2;
                for (; p1 < (i_for_delim2 + 24); p1++)
                {
                    if (bufP[p1] != '^' && bufP[p1] != '$' && bufP[p1] != '?')
                    {
                        DStreet2[(p1 - i_for_delim2)] = bufP[p1];
                    }
                    else
                    {
                        if (bufP[p1] == '?') //00130728
                        {
                            DStreet2[(p1 - i_for_delim2)] = 0x00;
                        }
                    }
                }
                if (p1 == (i_for_delim2 + 24))
                {
                    DStreet2[(p1 - i_for_delim2)] = 0x00;
                }
                Addr_DL = To_ASCII_Trim(DStreet);
                Addr2_DL = To_ASCII_Trim(DStreet2);
            }  // end if location 2

            // Licence number: the bytes between 636028 and '=', taken as they are without the
            // letter conversion ParseOH_Card applies.
            i = bufS.IndexOf("636028");
            if (i != -1)
            {
                i += "636028".Length;
                ii = bufS.IndexOf('=');

                Array.Copy(bufP, i, DL, 0, (ii - i));
                Dl_DL = To_ASCII_Trim(DL);
            }
            else
            {
                Problem |= (int)(BarcodeProblem.BAD_DL);
            }

            i = bufS.IndexOf("=");
            if (i != -1)
            {
                // Same 13-byte date layout after '=' as in ParseOH_Card.
                Array.Copy(bufP, i, DLast, 0, 13);
                expP_DL[0] = 0x32; //2
                expP_DL[1] = 0x30; //0
                expP_DL[2] = DLast[1];
                expP_DL[3] = DLast[2];
                expP_DL[4] = DLast[9];
                expP_DL[5] = DLast[10];
                expP_DL[6] = DLast[11];
                expP_DL[7] = DLast[12];
                expP_DL[8] = 0;                //watch for REAL

                DOB_YYYYMMDD[0] = DLast[5];
                DOB_YYYYMMDD[1] = DLast[6];
                DOB_YYYYMMDD[2] = DLast[7];
                DOB_YYYYMMDD[3] = DLast[8];
                DOB_YYYYMMDD[4] = DLast[9];
                DOB_YYYYMMDD[5] = DLast[10];
                DOB_YYYYMMDD[6] = DLast[11];
                DOB_YYYYMMDD[7] = DLast[12];
                DOB_YYYYMMDD[8] = 0;

                // Details start 17 bytes past '=' here, and the postal code is six bytes (2-7);
                // the other offsets match ParseOH_Card. DL is reused as the postal code buffer
                // after Dl_DL was set.
                i += 17;
                Array.Copy(bufP, i, DLast, 0, 42);
                //fix Zip Code

                DL[0] = DLast[2];
                DL[1] = DLast[3];
                DL[2] = DLast[4];
                DL[3] = DLast[5];
                DL[4] = DLast[6];
                DL[5] = DLast[7];
                DL[6] = 0;
                Zip_DL = To_ASCII_Trim(DL);

                DClass[0] = DLast[13];
                DClass[1] = 0;
                Class_DL = To_ASCII_Trim(DClass);

                DRestriction[0] = DLast[15];
                DRestriction[1] = 0;
                Rest_DL = To_ASCII_Trim(DRestriction);

                DSex[0] = DLast[29];
                DSex[1] = 0;
                // Unlike ParseOH_Card, the digit 9 is not mapped to X here.
                if (DSex[0] == '1')
                {
                    Sex_DL = "M";
                }
                else if (DSex[0] == '2')
                {
                    Sex_DL = "F";
                }
                else if (DSex[0] == 'M')
                {
                    Sex_DL = "M";
                }
                else if (DSex[0] == 'F')
                {
                    Sex_DL = "F";
                }
                else
                {
                    Sex_DL = string.Empty;
                }


                DHeight[0] = DLast[30];  //Height
                DHeight[1] = DLast[31];
                DHeight[2] = DLast[32];
                DHeight[3] = 0;
                Height_DL = To_ASCII_Trim(DHeight);

                DWeight[0] = DLast[33];  //Weight
                DWeight[1] = DLast[34];
                DWeight[2] = DLast[35];
                DWeight[3] = 0;
                Wt_DL = To_ASCII_Trim(DWeight);

                DHair[0] = DLast[36];  //Hair
                DHair[1] = DLast[37];
                DHair[2] = DLast[38];
                DHair[3] = 0;
                Hair_DL = To_ASCII_Trim(DHair);

                DEye[0] = DLast[39];  // Eye
                DEye[1] = DLast[40];
                DEye[2] = DLast[41];
                DEye[3] = 0;
                Eye_DL = To_ASCII_Trim(DEye);

            }

            else
            {
                Problem |= (int)(BarcodeProblem.BAD_EXP_DT);

            }

            return Problem;
        }

        static int ParseON_Card(byte[] bufP, string bufS)
        {
            Problem = 0;
            byte[] d = new byte[40];        //DLast  //last name + first name with comma
            byte[] DL = new byte[15];  //Master License (DL)

            State_DL = "ON";
            Country_DL = CAN;

            int p = 20;                        //possition for DL
            Array.Copy(bufP, p, DL, 0, 10);
            TstString = To_ASCII_Trim(DL);
            if (System.Text.RegularExpressions.Regex.Match(TstString, "^[0-9]*$").Success)      //F-5099
            {
                Unknown = false;
            }
            else
            {
                Unknown = true;
                return Problem;
            }
            Dl_DL = To_ASCII_Trim(DL);

            p = 30;
            int pp = 58;

            // fullname receives 28 raw bytes; Parse417Fields splits it with ON's field order,
            // first name first.
            Array.Copy(bufP, p, fullname, 0, 28);

            Array.Copy(bufP, pp, d, 0, 30);


            // The first eight bytes of d are the birth date and bytes 17-24 the expiry, each
            // zero-terminated for the digit check.
            DOB_YYYYMMDD[0] = d[0];
            DOB_YYYYMMDD[1] = d[1];
            DOB_YYYYMMDD[2] = d[2];
            DOB_YYYYMMDD[3] = d[3];
            DOB_YYYYMMDD[4] = d[4];
            DOB_YYYYMMDD[5] = d[5];
            DOB_YYYYMMDD[6] = d[6];
            DOB_YYYYMMDD[7] = d[7];
            DOB_YYYYMMDD[8] = 0;
            TstString = To_ASCII_Trim(DOB_YYYYMMDD);      //F-5098
            if (System.Text.RegularExpressions.Regex.Match(TstString, "^[0-9]*$").Success)  //F-5099
            {
                Unknown = false;
            }
            else
            {
                Unknown = true;
                return Problem;
            }




            expP_DL[0] = d[17];
            expP_DL[1] = d[18];
            expP_DL[2] = d[19];
            expP_DL[3] = d[20];
            expP_DL[4] = d[21];
            expP_DL[5] = d[22];
            expP_DL[6] = d[23];
            expP_DL[7] = d[24];
            expP_DL[8] = 0;
            TstString = To_ASCII_Trim(expP_DL);           //F-5098

            if (System.Text.RegularExpressions.Regex.Match(TstString, "^[0-9]*$").Success)  //F-5099
            {
                Unknown = false;
            }
            else
            {
                Unknown = true;
                return Problem;
            }


            return Problem;
        }

        /// <summary>
        /// Decodes base-32 text using digits 0-9 and letters A-V (A = 10, V = 31), most significant
        /// digit first. Example: "1V" gives 1 * 32 + 31 = 63. Any other character, lower case
        /// included, makes the result 0.
        /// </summary>
        public static ulong intB32toBin(byte[] DOB_Base32_String)
        {
            double retVal = 0;
            int k;
            TstString = To_ASCII_Trim(DOB_Base32_String);
            // The length comes from the text up to the first zero byte with outer spaces trimmed;
            // the callers write a zero right after the digits.
            for (k = 0; k < TstString.Length; k++)
            {
                if (((DOB_Base32_String[k] >= 0x30 && DOB_Base32_String[k] <= 0x39) || (DOB_Base32_String[k] >= 0x41 && DOB_Base32_String[k] <= 0x56)))
                {
                    if ((DOB_Base32_String[k] >= 0x30 && DOB_Base32_String[k] <= 0x39))
                        retVal = retVal * 32 + (DOB_Base32_String[k] - 0x30);
                    else
                        retVal = retVal * 32 + ((DOB_Base32_String[k] - 0x41) + 10);
                }
                else
                {
                    return 0;
                }
            }

            // A double holds the running value; six base-32 digits reach at most 32^6 - 1 =
            // 1073741823, well within its exact range.
            return (ulong)retVal;
        }

        /// <summary>
        /// Chooses the name separator from the first 35 bytes, up to a zero byte: '$', ',' or '@'
        /// when exactly one of the three appears, else a space. Example: "LAST,FIRST" gives ',';
        /// "LAST$FIRST,MID" has two kinds and gives a space. The scans read the static fullname
        /// field rather than fname; both calls in Parse417Fields pass fullname, so they are the
        /// same array.
        /// </summary>
        public static char get_delimeters(byte[] fname)
        {
            bool indol = false;
            bool incom = false;
            bool inat = false;
            int i = 0;

            for (i = 0; i < 35; i++)
            {
                if (fullname[i] == 0x24)           //DOLLAR
                {
                    indol = true;
                    break;
                }
                else
                {
                    if (fullname[i] == 0x00)
                    {
                        break;
                    }
                }
            }
            for (i = 0; i < 35; i++)
            {
                if (fullname[i] == ',')           //comma
                {
                    incom = true;
                    break;
                }
                else
                {
                    if (fullname[i] == 0x00)
                    {
                        break;
                    }
                }
            }
            for (i = 0; i < 35; i++)
            {
                if (fullname[i] == '@')           //At
                {
                    inat = true;
                    break;
                }
                else
                {
                    if (fullname[i] == 0x00)
                    {
                        break;
                    }
                }
            }


            byte delim = 0x20;    //space
            if (indol == true && incom == false && inat == false)  //Dollar $
            {
                delim = 0x24;
            }
            else if (indol == false && incom == true && inat == false) //Comma
            {
                delim = 0x2C;
            }
            else if (indol == false && incom == false && inat == true) //At sign
            {
                delim = 0x40;
            }
            return (char)delim;
        }


        /// <summary>
        /// Splits a zero-terminated name into up to four fields at DelimChar, then assigns them to
        /// Last_DL, First_DL, Mid_DL and Title_DL according to FieldOrder. It returns 0 when the
        /// fields fit the order. It returns 1 without touching the four strings when a required
        /// field is empty or the buffer is over 40 bytes. Each field is cut to 20 bytes, 10 for the
        /// title, when copied out. A FieldOrder outside 0 to 3 sets all four strings empty and
        /// returns 0.
        /// </summary>
        public static int Parse417NameFields(byte[] workbuff, int FieldOrder, char DelimChar)
        {
            byte[] First = new byte[20];
            byte[] Last = new byte[20];
            byte[] Mid = new byte[20];
            byte[] Title = new byte[10];
            // Four rows of 35 bytes, one per field; a zero at the start of a row means that field
            // is empty.
            byte[,] FieldArray = new byte[4, 35];
            int i;
            int size;
            int nF;
            int Fret = 1;


            int goodname = 0;
            int cutstart = 0;




            FieldArray[0, 0] = 0x00; //L
            FieldArray[1, 0] = 0x00; //F
            FieldArray[2, 0] = 0x00; //M
            FieldArray[3, 0] = 0x00; //T

            if (workbuff.Length > 40)  //F46 prevent from over flows
            {

                return Fret;
            }


            nF = 0;

            cutstart = 0;
            string tmpstring = To_ASCII_Trim(workbuff);
            // Runs through the terminating byte as well (i <= length), so the zero after the last
            // character is copied into the current field and ends it.
            for (i = 0; i <= tmpstring.Length; i++)
            {
                if (workbuff[i] != DelimChar)
                {
                    FieldArray[nF, i - cutstart] = workbuff[i];
                }
                else
                {
                    if (workbuff[i] == DelimChar)
                    {
                        FieldArray[nF, (i - cutstart)] = 0x00;
                        // On the fourth separator the loop stops, because the test below is then
                        // true whatever follows; text after it is dropped and no fifth row is
                        // written.
                        nF++;
                        //if there are less than 4 delimeters AND all but the first one in the name field is empty 
                        //then there were less than 4 delimeters and the first is the last name, so ignore the rest

                        if (nF >= 4 & (workbuff[i + 1] == DelimChar || workbuff[i + 1] == 0x20 || workbuff[i + 1] == 0x00 || workbuff[i] == DelimChar))
                        {
                            break;
                        }
                        else
                        {
                            if (nF >= 4)   //F46 prevent from over flow bug
                            {

                                return Problem;  //we don't want to fix a 5 field name argh!
                            }
                            // The next field starts right after the separator, and i - cutstart is
                            // the position within it. Example: "LAST,FIRST" puts LAST in row 0
                            // and, with cutstart 5, FIRST in row 1.
                            cutstart = i + 1;
                        }
                    }
                }
            }

            // Order 0: two fields are last and first, three add the middle, and four are last,
            // title, first, middle. Example: LAST,SFX,FIRST,MID gives Title_DL SFX.
            if ((FieldOrder == 0))
            {


                if (FieldArray[0, 0] != NULL) //Last Name must exist
                {
                    for (size = 0; size < Last.Length; size++)
                    {
                        Last[size] = FieldArray[0, size];
                    }

                    if (FieldArray[2, 0] == NULL) //No third delim, firstname may be there
                    {
                        if (FieldArray[1, 0] != NULL)  //First name is there for sure
                        {
                            for (size = 0; size < First.Length; size++)
                            {
                                First[size] = FieldArray[1, size];
                            }
                            Mid[0] = NULL;
                            Title[0] = NULL;
                            First_DL = To_ASCII_Trim(First);
                            Mid_DL = To_ASCII_Trim(Mid);
                            Last_DL = To_ASCII_Trim(Last);
                            Title_DL = To_ASCII_Trim(Title);
                            goodname = 0;
                        }
                        else
                        {
                            return Fret;
                        }
                    }
                    else
                    {
                        if (FieldArray[3, 0] == NULL)
                        {
                            if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL))  //Second name is there for sure
                            {
                                for (size = 0; size < First.Length; size++)
                                {
                                    First[size] = FieldArray[1, size];
                                }
                                for (size = 0; size < Mid.Length; size++)
                                {
                                    Mid[size] = FieldArray[2, size];
                                }
                                Title[0] = NULL;
                                First_DL = To_ASCII_Trim(First);
                                Mid_DL = To_ASCII_Trim(Mid);
                                Last_DL = To_ASCII_Trim(Last);
                                Title_DL = To_ASCII_Trim(Title);
                                goodname = 0;
                            }
                            else
                            {
                                return Fret;
                            }
                        }
                        else
                        {

                            if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL) && (FieldArray[3, 0] != NULL))  //Third name is there for sure
                            {
                                for (size = 0; size < Title.Length; size++)
                                {
                                    Title[size] = FieldArray[1, size];
                                }
                                for (size = 0; size < First.Length; size++)
                                {
                                    First[size] = FieldArray[2, size];
                                }
                                for (size = 0; size < Mid.Length; size++)
                                {
                                    Mid[size] = FieldArray[3, size];
                                }
                                First_DL = To_ASCII_Trim(First);
                                Mid_DL = To_ASCII_Trim(Mid);
                                Last_DL = To_ASCII_Trim(Last);
                                Title_DL = To_ASCII_Trim(Title);
                                goodname = 0;
                            }
                            else
                            {
                                return Fret;
                            }

                        }
                    }
                }
                else
                {

                    return Fret;
                }

            } //Fieldorder [last, first, [mid]
            else
            {
                // Order 1: first name first; with three fields the middle precedes the last, and
                // with four the title comes last.
                if (FieldOrder == 1) //[first, [mid], last]
                {
                    if (FieldArray[0, 0] != NULL) //First Name must exist
                    {
                        for (size = 0; size < First.Length; size++)
                        {
                            First[size] = FieldArray[0, size];
                        }
                        if (FieldArray[2, 0] == NULL) //No third delim, firstname may be there
                        {
                            if (FieldArray[1, 0] != NULL)  //Last name is there for sure
                            {
                                for (size = 0; size < Last.Length; size++)
                                {
                                    Last[size] = FieldArray[1, size];
                                }
                                Mid[0] = NULL;
                                Title[0] = NULL;
                                First_DL = To_ASCII_Trim(First);
                                Mid_DL = To_ASCII_Trim(Mid);
                                Last_DL = To_ASCII_Trim(Last);
                                Title_DL = To_ASCII_Trim(Title);
                                goodname = 0;
                            }
                            else
                            {
                                return Fret;
                            }
                        }
                        else
                        {
                            if (FieldArray[3, 0] == NULL)
                            {
                                if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL))  //Second name is there for sure
                                {
                                    for (size = 0; size < Mid.Length; size++)
                                    {
                                        Mid[size] = FieldArray[1, size];
                                    }
                                    for (size = 0; size < Last.Length; size++)
                                    {
                                        Last[size] = FieldArray[2, size];
                                    }
                                    Title[0] = NULL;
                                    First_DL = To_ASCII_Trim(First);
                                    Mid_DL = To_ASCII_Trim(Mid);
                                    Last_DL = To_ASCII_Trim(Last);
                                    Title_DL = To_ASCII_Trim(Title);
                                    goodname = 0;
                                }
                                else
                                {
                                    return Fret;
                                }
                            }
                            else
                            {

                                if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL) && (FieldArray[3, 0] != NULL))  //Third name is there for sure
                                {
                                    for (size = 0; size < Mid.Length; size++)
                                    {
                                        Mid[size] = FieldArray[1, size];
                                    }
                                    for (size = 0; size < Last.Length; size++)
                                    {
                                        Last[size] = FieldArray[2, size];
                                    }
                                    for (size = 0; size < Title.Length; size++)
                                    {
                                        Title[size] = FieldArray[3, size];
                                    }
                                    First_DL = To_ASCII_Trim(First);
                                    Mid_DL = To_ASCII_Trim(Mid);
                                    Last_DL = To_ASCII_Trim(Last);
                                    Title_DL = To_ASCII_Trim(Title);
                                    goodname = 0;
                                }
                                else
                                {
                                    return Fret;
                                }

                            }
                        }
                    }
                    else
                    {

                        First[0] = NULL;
                        return Fret;
                    }
                }//Fieldorder [first, [middle], last]
                else
                {
                    // Order 2: last, first, middle and title in that order, with trailing fields
                    // optional.
                    if (FieldOrder == 2) //[Last, Firstname, [Middlename]]
                    {
                        if (FieldArray[0, 0] != NULL) //Last Name must exist
                        {
                            for (size = 0; size < Last.Length; size++)
                            {
                                Last[size] = FieldArray[0, size];
                            }
                            if (FieldArray[2, 0] == NULL) //No third delim, firstname may be there
                            {
                                if (FieldArray[1, 0] != NULL)  //First name is there for sure
                                {
                                    for (size = 0; size < First.Length; size++)
                                    {
                                        First[size] = FieldArray[1, size];
                                    }
                                    Mid[0] = NULL;
                                    Title[0] = NULL;
                                    First_DL = To_ASCII_Trim(First);
                                    Mid_DL = To_ASCII_Trim(Mid);
                                    Last_DL = To_ASCII_Trim(Last);
                                    Title_DL = To_ASCII_Trim(Title);
                                    goodname = 0;
                                }
                                else
                                {
                                    return Fret;
                                }
                            }
                            else
                            {
                                if (FieldArray[3, 0] == NULL)
                                {
                                    if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL))  //Second name is there for sure
                                    {
                                        for (size = 0; size < First.Length; size++)
                                        {
                                            First[size] = FieldArray[1, size];
                                        }
                                        for (size = 0; size < Mid.Length; size++)
                                        {
                                            Mid[size] = FieldArray[2, size];
                                        }
                                        Title[0] = NULL;
                                        First_DL = To_ASCII_Trim(First);
                                        Mid_DL = To_ASCII_Trim(Mid);
                                        Last_DL = To_ASCII_Trim(Last);
                                        Title_DL = To_ASCII_Trim(Title);
                                        goodname = 0;
                                    }
                                    else
                                    {
                                        return Fret;
                                    }
                                }
                                else
                                {

                                    if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL) && (FieldArray[3, 0] != NULL))  //Third name is there for sure
                                    {
                                        for (size = 0; size < First.Length; size++)
                                        {
                                            First[size] = FieldArray[1, size];
                                        }
                                        for (size = 0; size < Mid.Length; size++)
                                        {
                                            Mid[size] = FieldArray[2, size];
                                        }
                                        for (size = 0; size < Title.Length; size++)
                                        {
                                            Title[size] = FieldArray[3, size];
                                        }
                                        First_DL = To_ASCII_Trim(First);
                                        Mid_DL = To_ASCII_Trim(Mid);
                                        Last_DL = To_ASCII_Trim(Last);
                                        Title_DL = To_ASCII_Trim(Title);
                                        goodname = 0;
                                    }
                                    else
                                    {
                                        return Fret;
                                    }

                                }
                            }
                        }
                        else
                        {

                            Last[0] = NULL;
                            return Fret;
                        }
                    }//Fieldorder 2

                    else
                    {
                        // Order 3 needs the fourth field (last name) and the first; the middle and
                        // title may be empty. Example: FIRST,,,LAST gives no middle and no title,
                        // and FIRST,,SFX,LAST gives only a title.
                        if (FieldOrder == 3) //[first, [mid], [title], last]
                        {
                            if (FieldArray[0, 0] != NULL) //First Name must exist
                            {
                                for (size = 0; size < First.Length; size++)
                                {
                                    First[size] = FieldArray[0, size];
                                }
                                if (FieldArray[3, 0] == NULL) //No fourth field, something may be missing
                                {
                                    Last[0] = NULL;
                                    return Fret;
                                }
                                else
                                {
                                    for (size = 0; size < Last.Length; size++)
                                    {
                                        Last[size] = FieldArray[3, size];
                                    }
                                }
                                if ((FieldArray[1, 0] == NULL) && (FieldArray[2, 0] == NULL)) //No middle name and no title
                                {
                                    Title[0] = NULL;
                                    Mid[0] = NULL;
                                    First_DL = To_ASCII_Trim(First);
                                    Mid_DL = To_ASCII_Trim(Mid);
                                    Last_DL = To_ASCII_Trim(Last);
                                    Title_DL = To_ASCII_Trim(Title);
                                    goodname = 0;
                                }
                                else
                                {
                                    if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] == NULL)) //No third delim, Midname is there
                                    {
                                        for (size = 0; size < Mid.Length; size++)
                                        {
                                            Mid[size] = FieldArray[1, size];
                                        }

                                        Title[0] = NULL;
                                        First_DL = To_ASCII_Trim(First);
                                        Mid_DL = To_ASCII_Trim(Mid);
                                        Last_DL = To_ASCII_Trim(Last);
                                        Title_DL = To_ASCII_Trim(Title);
                                        goodname = 0;
                                    }
                                    else
                                    {
                                        if ((FieldArray[1, 0] != NULL) && (FieldArray[2, 0] != NULL))  //Second name is there for sure
                                        {
                                            for (size = 0; size < Mid.Length; size++)
                                            {
                                                Mid[size] = FieldArray[1, size];
                                            }
                                            for (size = 0; size < Title.Length; size++)
                                            {
                                                Title[size] = FieldArray[2, size];
                                            }
                                            First_DL = To_ASCII_Trim(First);
                                            Mid_DL = To_ASCII_Trim(Mid);
                                            Last_DL = To_ASCII_Trim(Last);
                                            Title_DL = To_ASCII_Trim(Title);
                                            goodname = 0;
                                        }
                                        else
                                        {
                                            if ((FieldArray[1, 0] == NULL) && (FieldArray[2, 0] != NULL))
                                            {
                                                Mid[0] = NULL;
                                                for (size = 0; size < Title.Length; size++)
                                                {
                                                    Title[size] = FieldArray[2, size];
                                                }
                                                First_DL = To_ASCII_Trim(First);
                                                Mid_DL = To_ASCII_Trim(Mid);
                                                Last_DL = To_ASCII_Trim(Last);
                                                Title_DL = To_ASCII_Trim(Title);
                                                goodname = 0;
                                            }
                                            else
                                            {
                                                return Fret;
                                            }
                                        }
                                    }
                                }
                            }

                            else
                            {

                                First[0] = NULL;
                                return Fret;
                            }
                        }//Fieldorder 3
                        else
                        {
                            // Unknown order: four empty buffers, so all four strings become empty.
                            First_DL = To_ASCII_Trim(First);
                            Mid_DL = To_ASCII_Trim(Mid);
                            Last_DL = To_ASCII_Trim(Last);
                            Title_DL = To_ASCII_Trim(Title);
                        }
                    }
                }
            }
            // goodname is 0 on every success path.
            return goodname;
        }

        /// <summary>
        /// Splits YYYYMMDD into a four-character year and a four-character month-day, each
        /// zero-terminated. Returns 0 when the year starts with 19 or 20. Example: 19561234 gives
        /// 1956 and 1234.
        /// </summary>
        public static int parse_BirthDate(byte[] fullDate, byte[] YYYY, byte[] MMDD)
        {
            int i;
            for (i = 0; i < 4; i++)
                YYYY[i] = fullDate[i];
            // Copies five bytes (4-8) into MMDD; byte 4 of MMDD is then forced to zero regardless.
            for (i = 4; i < 9; i++)
                MMDD[i - 4] = fullDate[i];

            YYYY[4] = 0;
            MMDD[4] = 0;
            if ((YYYY[0] == '1') && (YYYY[1] == '9') || (YYYY[0] == '2') && (YYYY[1] == '0'))
                return 0;
            return 1;
        }

        /// <summary>
        /// Splits MM-DD-YYYY, skipping the bytes at 2 and 5 without checking them. Example:
        /// 12-34-1956 gives 1956 and 1234.
        /// </summary>
        public static int parse_NC_BirthDate(byte[] fullDate, byte[] YYYY, byte[] MMDD)
        {
            YYYY[0] = fullDate[6]; YYYY[1] = fullDate[7]; YYYY[2] = fullDate[8]; YYYY[3] = fullDate[9];
            MMDD[0] = fullDate[0]; MMDD[1] = fullDate[1]; MMDD[2] = fullDate[3]; MMDD[3] = fullDate[4];
            YYYY[4] = 0;
            MMDD[4] = 0;

            if ((YYYY[0] == '1') && (YYYY[1] == '9') || (YYYY[0] == '2') && (YYYY[1] == '0'))
                return 0;
            return 1;
        }
        /// <summary>
        /// Splits MMDDYYYY. Example: 12341956 gives 1956 and 1234.
        /// </summary>
        public static int parse_MMDDYYYY_BirthDate(byte[] fullDate, byte[] YYYY, byte[] MMDD)
        {
            YYYY[0] = fullDate[4]; YYYY[1] = fullDate[5]; YYYY[2] = fullDate[6]; YYYY[3] = fullDate[7];
            MMDD[0] = fullDate[0]; MMDD[1] = fullDate[1]; MMDD[2] = fullDate[2]; MMDD[3] = fullDate[3];
            YYYY[4] = 0;
            MMDD[4] = 0;
            if ((YYYY[0] == '1') && (YYYY[1] == '9') || (YYYY[0] == '2') && (YYYY[1] == '0'))
                return 0;
            return 1;
        }

        /// <summary>
        /// Rewrites MM-DD-YYYY as YYYYMMDD with a zero at index 8. The source is copied to temp
        /// first, so the same array may be passed as both arguments. It returns 0 only when dashes
        /// sit at indexes 2 and 5, but writes the output either way. Example: 12-34-2056 becomes
        /// 20561234. The source needs at least 11 bytes and the output 9.
        /// </summary>
        public static int Format_NC_Expiration(byte[] MM_DD_YYYY, byte[] YYYYMMDD)
        {
            int i = 0;
            byte[] temp = new byte[15];

            for (i = 0; i < 11; i++)
            {
                temp[i] = MM_DD_YYYY[i];
            }
            YYYYMMDD[0] = temp[6];
            YYYYMMDD[1] = temp[7];
            YYYYMMDD[2] = temp[8];
            YYYYMMDD[3] = temp[9];
            YYYYMMDD[4] = temp[0];
            YYYYMMDD[5] = temp[1];
            YYYYMMDD[6] = temp[3];
            YYYYMMDD[7] = temp[4];
            YYYYMMDD[8] = NULL;

            if ((temp[2] == '-') && (temp[5] == '-'))
                return 0;
            return 1;
        }

        /// <summary>
        /// Rewrites MMDDYYYY as YYYYMMDD through a temporary copy, so in-place use works. Returns 0
        /// when the result starts with 19 or 20. Example: 12342056 becomes 20561234.
        /// </summary>
        public static int MMDDYYYY_Expiration(byte[] MMDDYYYY, byte[] YYYYMMDD)
        {
            int i = 0;
            byte[] temp = new byte[15];
            for (i = 0; i < 9; i++)
            {
                temp[i] = MMDDYYYY[i];
            }
            YYYYMMDD[0] = temp[4];
            YYYYMMDD[1] = temp[5];
            YYYYMMDD[2] = temp[6];
            YYYYMMDD[3] = temp[7];
            YYYYMMDD[4] = temp[0];
            YYYYMMDD[5] = temp[1];
            YYYYMMDD[6] = temp[2];
            YYYYMMDD[7] = temp[3];
            YYYYMMDD[8] = NULL;

            if (((YYYYMMDD[0] == '1') && (YYYYMMDD[1] == '9')) || ((YYYYMMDD[0] == '2') && (YYYYMMDD[1] == '0')))
                return 0;
            return 1;
        }


        /// <summary>
        /// Writes the two-digit month for a three-letter name starting at MonthIndex into
        /// MMDD[0..1]. Most months are told apart by the first two letters; J also uses the third
        /// for JUL and JUN, and M uses only the third (MAR, MAY). A known first letter with an
        /// unknown follow-up returns 1. A first letter outside the switch returns 0 with MMDD[0]
        /// left as zero. Example: "AUG" gives 08.
        /// </summary>
        public static int Convert_MMM_2_MM(byte[] ID_Buffer, byte[] MMDD, int MonthIndex)
        {
            int ret_val = 0;

            MMDD[0] = NULL;
            switch (ID_Buffer[MonthIndex])
            {
                case (byte)'A':
                    if (ID_Buffer[MonthIndex + 1] == 'P')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'4';
                    }
                    else if (ID_Buffer[MonthIndex + 1] == 'U')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'8';
                    }
                    else
                        ret_val = 1;
                    break;
                case (byte)'D':
                    if (ID_Buffer[MonthIndex + 1] == 'E')
                    {
                        MMDD[0] = (byte)'1';
                        MMDD[1] = (byte)'2';
                    }
                    else
                        ret_val = 1;
                    break;
                case (byte)'F':
                    if (ID_Buffer[MonthIndex + 1] == 'E')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'2';
                    }
                    else
                        ret_val = 1;
                    break;

                case (byte)'J':
                    if (ID_Buffer[MonthIndex + 1] == 'A')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'1';
                    }
                    else if (((ID_Buffer[MonthIndex + 1] == 'U')) && (ID_Buffer[MonthIndex + 2] == 'L'))
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'7';
                    }
                    else if (((ID_Buffer[MonthIndex + 1] == 'U')) && (ID_Buffer[MonthIndex + 2] == 'N'))
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'6';
                    }
                    else
                        ret_val = 1;
                    break;

                case (byte)'M':

                    if (ID_Buffer[MonthIndex + 2] == 'R')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'3';
                    }
                    else if (ID_Buffer[MonthIndex + 2] == 'Y')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'5';
                    }
                    else
                        ret_val = 1;
                    break;

                case (byte)'N':
                    if (ID_Buffer[MonthIndex + 1] == 'O')
                    {
                        MMDD[0] = (byte)'1';
                        MMDD[1] = (byte)'1';
                    }
                    else
                        ret_val = 1;
                    break;

                case (byte)'O':
                    if (ID_Buffer[MonthIndex + 1] == 'C')
                    {
                        MMDD[0] = (byte)'1';
                        MMDD[1] = (byte)'0';
                    }
                    else
                        ret_val = 1;
                    break;

                case (byte)'S':
                    if (ID_Buffer[MonthIndex + 1] == 'E')
                    {
                        MMDD[0] = (byte)'0';
                        MMDD[1] = (byte)'9';
                    }
                    else
                        ret_val = 1;
                    break;
            }
            return ret_val;

        }
        /// <summary>
        /// Reads DD MMM YYYY at the given indexes into a zero-terminated year and month-day. It
        /// fails with 1, zeroing the first byte of both outputs, when the year does not start with
        /// 1 or 2 or the month is unknown. Example with indexes 3, 0, 7: "34 MAR 1956" gives 1956
        /// and 0334.
        /// </summary>
        public static int Convert_DD_MMM_YYYY_2_YYYYandMMDD(byte[] Input_Buffer_ptr,
                                            byte[] YYYY_P,
                                            byte[] MMDD_P,
                                            int MonthIndex, int DayIndex, int YearIndex)
/********************************************
Expects 18 MAR 1957 (DD MMM YYYY)
********************************************/
        {

            int ret_val = 0;
            YYYY_P[0] = 0x00;
            MMDD_P[0] = 0x00;
            YYYY_P[0] = Input_Buffer_ptr[YearIndex];
            YYYY_P[1] = Input_Buffer_ptr[YearIndex + 1];
            YYYY_P[2] = Input_Buffer_ptr[YearIndex + 2];
            YYYY_P[3] = Input_Buffer_ptr[YearIndex + 3];
            YYYY_P[4] = NULL;
            if ((YYYY_P[0] != '2') && (YYYY_P[0] != '1'))
            {
                ret_val = 1;
                YYYY_P[0] = 0x00;
                MMDD_P[0] = 0x00;
                return ret_val; //just expects this right now
            }

            if (Convert_MMM_2_MM(Input_Buffer_ptr, MMDD_P, MonthIndex) == 1)
            {
                ret_val = 1;
                YYYY_P[0] = 0x00;
                MMDD_P[0] = 0x00;
                return ret_val;
            }
            MMDD_P[2] = Input_Buffer_ptr[DayIndex];
            MMDD_P[3] = Input_Buffer_ptr[DayIndex + 1];
            MMDD_P[4] = NULL;

            return ret_val;



        }
        /// <summary>
        /// Same layout, written as YYYYMMDD into one buffer. The first eleven input bytes are
        /// copied to TmpBytes and the month letters are read before the output is touched, so input
        /// and output may be the same array. The year and day indexes must stay within those eleven
        /// bytes. Example: "34 MAR 2056" gives 20560334.
        /// </summary>
        public static  int Convert_DD_MMM_YYYY_2_YYYYMMDD(byte[] Input_Buffer_ptr,
                                            byte[] YYYYMMDD_P,
                                            int MonthIndex, int DayIndex, int YearIndex)
/********************************************
Expects 18 MAR 1957 (DD MMM YYYY)
********************************************/
        {



            int ret_val = 0;
            byte[] TmpBytes = new byte[15];
            byte[] MMDD_P = new byte[10];
            int i = 0;

            // On failure the output is left untouched, unlike the two-buffer version, which zeroes
            // its first bytes.
            if ((Input_Buffer_ptr[YearIndex] != '2') && (Input_Buffer_ptr[YearIndex] != '1'))
            {
                ret_val = 1;
                return ret_val; //just expects this right now
            }
            for (i = 0; i < 11; i++)
                TmpBytes[i] = Input_Buffer_ptr[i];

            i = Convert_MMM_2_MM(Input_Buffer_ptr, MMDD_P, MonthIndex);

            if (i == 1)
            {
                ret_val = 1;
                return ret_val;
            }



            YYYYMMDD_P[4] = MMDD_P[0];
            YYYYMMDD_P[5] = MMDD_P[1];
            YYYYMMDD_P[0] = TmpBytes[YearIndex];
            YYYYMMDD_P[1] = TmpBytes[YearIndex + 1];
            YYYYMMDD_P[2] = TmpBytes[YearIndex + 2];
            YYYYMMDD_P[3] = TmpBytes[YearIndex + 3];


            YYYYMMDD_P[6] = TmpBytes[DayIndex];
            YYYYMMDD_P[7] = TmpBytes[DayIndex + 1];
            YYYYMMDD_P[8] = NULL;

            return ret_val;

        }
        /// <summary>
        /// Reverses a byte-substitution scrambling. Bytes before the first "HMK" are kept, and from
        /// "HMK" to the end each byte is replaced through XOrValueArray, using the byte value as
        /// the row. In each group of four, counted from the H, the first three bytes use column 0
        /// and the fourth uses column 1. A newline then goes one byte before the first DBA found in
        /// the scrambled text. The result is a fresh 2000-byte array.
        /// </summary>
        public static byte[] DecryptIL(byte[] IL)
        {
            // 128 rows cover byte values 0 to 127; a byte of 128 or more is past the table and
            // makes GetValue throw, which Parse417 handles.
            byte[,] XOrValueArray = new byte[128, 2] {
                {0, 0},
                {0x0d, 0x01}, {0x02, 0x02}, {0x03, 0x03}, {0x04, 0x04}, {0x05, 0x05}, {0x0a, 0x06},
                {0x07, 0x07}, {0x08, 0x08}, {0x09, 0x09}, {0x0a, 0x0a}, {0x0b, 0x0b}, {0x0c, 0x0c},
                {0x0d, 0x0d}, {0x0e, 0x0e}, {0x0f, 0x0f}, {0x10, 0x10}, {0x11, 0x11}, {0x12, 0x12},
                {0x13, 0x13}, {0x14, 0x14}, {0x15, 0x15}, {0x16, 0x16}, {0x17, 0x17}, {0x18, 0x18},
                {0x19, 0x0d}, {0x1a, 0x1a}, {0x1b, 0x1b}, {0x1c, 0x1c}, {0x1d, 0x1d}, {0x1e, 0x0a},
                {0x1f, 0x1f}, {0x20, 0x34}, {0x21, 0x35}, {0x22, 0x36}, {0x23, 0x37}, {0x24, 0x30},
                {0x25, 0x31}, {0x26, 0x32}, {0x27, 0x33}, {0x28, 0x28}, {0x29, 0x29}, {0x2a, 0x2a},
                {0x2b, 0x2b}, {0x20, 0x38}, {0x2d, 0x39}, {0x2e, 0x3a}, {0x2f, 0x3b}, {0x3c, 0x24},
                {0x3d, 0x25}, {0x3e, 0x26}, {0x3f, 0x27}, {0x38, 0x20}, {0x39, 0x21}, {0x3a, 0x22},
                {0x3b, 0x23}, {0x34, 0x33}, {0x35, 0x36}, {0x36, 0x3a}, {0x37, 0x3b}, {0x30, 0x3c},
                {0x31, 0x3d}, {0x32, 0x3e}, {0x33, 0x3f}, {0x4c, 0x54}, {0x4d, 0x55}, {0x4e, 0x56},
                {0x4f, 0x57}, {0x48, 0x50}, {0x49, 0x51}, {0x4a, 0x52}, {0x4b, 0x53}, {0x44, 0x48},
                {0x45, 0x49}, {0x46, 0x4a}, {0x47, 0x4b}, {0x40, 0x58}, {0x41, 0x59}, {0x42, 0x5a},
                {0x43, 0x5b}, {0x50, 0x44}, {0x51, 0x45}, {0x52, 0x46}, {0x53, 0x47}, {0x58, 0x40},
                {0x59, 0x41}, {0x5a, 0x42}, {0x5b, 0x43}, {0x54, 0x4c}, {0x55, 0x4d}, {0x56, 0x4e},
                {0x57, 0x4f}, {0x50, 0x48}, {0x51, 0x49}, {0x52, 0x4a}, {0x53, 0x4b}, {0x60, 0x60},
                {0x61, 0x61}, {0x62, 0x62}, {0x63, 0x63}, {0x64, 0x64}, {0x65, 0x65}, {0x66, 0x66},
                {0x67, 0x67}, {0x68, 0x68}, {0x69, 0x69}, {0x6a, 0x6a}, {0x6b, 0x6b}, {0x6c, 0x6c},
                {0x6d, 0x6d}, {0x6e, 0x6e}, {0x6f, 0x6f}, {0x70, 0x70}, {0x71, 0x71}, {0x72, 0x72},
                {0x73, 0x73}, {0x74, 0x74}, {0x75, 0x75}, {0x76, 0x76}, {0x77, 0x77}, {0x78, 0x78},
                {0x79, 0x79}, {0x7a, 0x7a}, {0x7b, 0x7b}, {0x7c, 0x7c}, {0x7d, 0x7d}, {0x7e, 0x7e},
                {0x7f, 0x7f}
            };
            byte[] TmpBytes = new byte[2000];
            byte[] TmpBytes2 = new byte[2000];
            byte[] TmpBytes3 = new byte[2000];
            string TheString = "";

            string tmp;
            int i;
            int j = 0;
            TheString = new ASCIIEncoding().GetString(IL, 0, IL.Length);
            object obj;
            // The caller has checked that HMK is present, so offsetPos is not -1.
            int offsetPos = TheString.IndexOf("HMK");
            // The tail length runs from "HMK" to the end of the input. The work buffers are as
            // large as the decoded result, so any tail that fits the input fits them.
            int tmpLen = IL.Length - offsetPos;
            Array.Copy(IL, offsetPos, TmpBytes2, 0, tmpLen);
            // The prefix is copied unchanged first; the decoded tail is written after it at the
            // same offset further down.
            Array.Copy(IL, 0, TmpBytes3, 0, offsetPos);
            // The loop stops two bytes short of the buffer end, so the j++ steps inside never
            // index past TmpBytes2. It still walks the whole buffer, including the zero padding after
            // the copied tail.
            for (; j <= (TmpBytes2.Length - 2); j++)
            {



                // For a byte, GetHashCode returns the byte's own value, so the ToString and
                // int.Parse round trip just yields that value as the row index.
                tmp = TmpBytes2.GetValue(j).GetHashCode().ToString();  //look up value of char, get it hash code, then convert to string
                i = int.Parse(tmp);                                        //get the integer of that string
                obj = XOrValueArray.GetValue(i , 0);                  //get the correct lookup table value for that number
                TmpBytes.SetValue(obj, j);                             //save th lkup table value in this spot for the corrector to read


                j++;                        //each encrypted char needs a lookup pair side0 data, side1 lkup number
                tmp = TmpBytes2.GetValue(j).GetHashCode().ToString();
                i = int.Parse(tmp);
                obj = XOrValueArray.GetValue(i , 0);
                TmpBytes.SetValue(obj, j);


                j++;
                tmp = TmpBytes2.GetValue(j).GetHashCode().ToString();
                i = int.Parse(tmp);
                obj = XOrValueArray.GetValue(i , 0);
                TmpBytes.SetValue(obj, j);


                j++;
                tmp = TmpBytes2.GetValue(j).GetHashCode().ToString();
                i = int.Parse(tmp);
                // Fourth byte of each group: column 1 instead of column 0.
                obj = XOrValueArray.GetValue(i , 1);
                TmpBytes.SetValue(obj, j);


            }

            // Only the tail's length is copied back, so bytes decoded from the zero padding past
            // the input are not used.
            Array.Copy(TmpBytes, 0, TmpBytes3, offsetPos, tmpLen);

            byte newLine = 0x0A;

            // The position comes from TheString, built from the input before decoding; the byte
            // before it is overwritten with 0x0A.
            int VDALoc = TheString.IndexOf("DBA");
            if (VDALoc != -1)
            {
                VDALoc--;
                TmpBytes3.SetValue(newLine, VDALoc);
            }


            return TmpBytes3;
        }

        /// <summary>
        /// Decrypts the input with DES in ECB mode and zero padding, using the key held in EncArr.
        /// Only whole 8-byte blocks are used: for 203 bytes, sizer is 200 and the last 3 bytes are
        /// dropped. The plaintext is returned in a new 2000-byte array; on any exception Unknown is
        /// set and null is returned.
        /// </summary>
        public static byte[] DecryptNC(byte[] NCData)
        {
            byte[] IV = new byte[8];
            byte[] EncArr = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }; // key placeholder



            /* put in 8 chunks */

            int sizer = NCData.Length / 8 * 8;

            byte[] TempBuf = new byte[sizer];
            Array.Copy(NCData, TempBuf, sizer);
            try
            {
                MemoryStream Mstream = new MemoryStream(TempBuf);
                DES Des = DES.Create();
                // ECB does not use an IV, so the IV set below does not affect the result.
                Des.Mode = CipherMode.ECB;

                Des.Padding = PaddingMode.Zeros;
                Des.IV = IV;

                Des.Key = EncArr;


                CryptoStream cs = new CryptoStream(Mstream, Des.CreateDecryptor(), CryptoStreamMode.Read);
                // cs.Read writes the decrypted bytes into TempBuf, the same array Mstream wraps,
                // and Mstream.ToArray then returns a copy of that array's contents.
                cs.Read(TempBuf, 0, TempBuf.Length);
                byte[] plaintext = Mstream.ToArray();
                // A plaintext longer than 2000 bytes makes Array.Copy throw, and the catch below
                // then returns null.
                byte[] NewNCData = new byte[2000];
                Array.Copy(plaintext, NewNCData, plaintext.Length);
                Mstream.Close();
                cs.Close();
                return NewNCData;
            }
            catch
            {
                Unknown = true;
                return null;
            }
        }

        /// <summary>
        /// Builds a string from the bytes up to the first zero, trimmed at both ends. Bytes below
        /// 32 are changed to spaces in the caller's array itself, not only in the result, so later
        /// reads of that buffer see spaces. Example: "AB", 0x0A, "C", 0 gives "AB C".
        /// </summary>
        private static string To_ASCII_Trim(byte[] bytes)
        {
            string retVal = "";

            for (int i = 0; i < bytes.Length; i++)
            {
                // All return values are printable ASCII.
                if (bytes[i] == 0)
                    break;
                if (bytes[i] < 32)
                    bytes[i] = 32;
                retVal += ((char)bytes[i]).ToString();
            }

            retVal = retVal.Trim();

            return retVal;
        }

        /// <summary>
        /// Reads at most lng bytes, stopping at a zero byte, with no trimming or control-byte
        /// handling. An lng above the array length throws IndexOutOfRangeException, and a negative
        /// lng gives an empty string.
        /// </summary>
        private static string To_ASCII_Str_Lng(byte[] bytes, int lng)
        {
            string retVal = "";

            for (int i = 0; i < lng; i++)
            {
                if (bytes[i] == 0)
                    break;
                retVal += ((char)bytes[i]).ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Like To_ASCII_Str_Lng over the whole array: stops at the first zero, no trimming.
        /// </summary>
        private static string To_ASCII_Str(byte[] bytes)
        {
            string retVal = "";

            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                    break;

                retVal += ((char)bytes[i]).ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Encodes with ASCII, so characters outside it become '?', one byte per character.
        /// </summary>
        private static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }



        /// <summary>
        /// Stops at the first zero or control byte, leaves the array unchanged, and trims. Example:
        /// "BRO", 0x0A, "X" gives "BRO".
        /// </summary>
        private static string To_ASCII_Fix(byte[] bytes)
        {
            string retVal = "";

            for (int i = 0; i < bytes.Length; i++)
            {
                if ((bytes[i] == 0) || (bytes[i] < 32))
                    break;
                retVal += ((char)bytes[i]).ToString();

            }
            retVal = retVal.Trim();

            return retVal;


        }


    }
}
