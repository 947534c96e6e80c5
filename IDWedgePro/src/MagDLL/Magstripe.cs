/*
 * Decodes one magnetic-stripe swipe of up to three tracks into public static string fields:
 * driver-licence data (state, city, address, names, number, expiry, birth date, zip, class,
 * restrictions, endorsements, sex, height, weight, hair, eyes) or card-holder name, card number
 * and expiry. ParseDL is the entry point. It copies the caller's byte arrays into fixed 108-byte
 * buffers and resets every output field to "". It then runs the track 1, track 2 and track 3
 * parsers chosen by the leading characters of track 2, and except on its early returns it ends by
 * replacing commas and masking the status. The parsers share nothing but the static fields,
 * including Problem, which each of them overwrites as it runs. ConvertYY_2_YYYY, ConvertMM_2_MMDD,
 * ParseNameFields and To_ASCII_Str do the date, name and byte-to-text work, and
 * Check_Valid_DL_swipe is a separate classifier that maps a track 2 prefix to a numeric category
 * without parsing anything.
 */
using System;

namespace MagDLL
{
    /// <summary>
    /// All state lives in static fields: the track buffers, the text copies of the tracks and every
    /// output field. One ParseDL call therefore replaces the results of the previous one, and two
    /// calls running at the same time write to the same fields. Callers read the public fields
    /// after ParseDL returns.
    /// </summary>
    internal class Magstripe
    {
        public static string Version = "4.0";
        /// <summary>
        /// Zero byte written into the local byte buffers as a terminator; To_ASCII_Str stops at the
        /// first zero, so writing NULL at an index cuts the resulting text at that position.
        /// </summary>
        public static byte NULL = 0;
        /// <summary>
        /// Status shared by nearly every method. Each parser sets it to 0 on entry and to its own
        /// result before returning, and ParseDL ORs 1, 2 or 4 into the same field after each call,
        /// so its value changes with every nested call.
        /// </summary>
        public static int Problem = 0;
        /// <summary>
        /// Working copies of tracks 1, 2 and 3, one per field here and on the next two. The parsers
        /// read them at fixed offsets, up to byte 101 for the six-bit CA city, and those offsets
        /// stay inside the array whatever length the caller passed to ParseDL.
        /// </summary>
        public static byte[] buf1_B = new byte[108];
        public static byte[] buf2_B = new byte[108];
        public static byte[] buf3_B = new byte[108];
        /// <summary>
        /// This and the following licence fields are reset to "" by ParseDL before parsing. A field
        /// that no parser of the matched layout writes therefore comes back empty, and RemoveCommas
        /// can call Replace on each of them.
        /// </summary>
        public static string stateP_DL;
        public static string cityP_DL;
        public static string addrP_DL;
        public static string firstnameP_DL;
        public static string lastnameP_DL;
        public static string midnameP_DL;
        /// <summary>
        /// Filled only by ParseNameFields, from the second or fourth name part depending on the
        /// field order.
        /// </summary>
        public static string titleP_DL;
        public static string dlP_DL;
        /// <summary>
        /// Usually eight characters YYYYMMDD; many track-2 parsers take the day part from the birth
        /// date, not from the expiry month.
        /// </summary>
        public static string expP_DL;
        /// <summary>
        /// Four-digit birth year; ParseDL also tests its length to decide whether the NM fallback
        /// parse is needed.
        /// </summary>
        public static string dobyearP_DL;
        public static string dobMMDDP_DL;
        public static string zipP_DL;
        public static string ClassP_DL;
        public static string RestrictionsP_DL;
        public static string EndorsementsP_DL;
        public static string SexP_DL;
        public static string HeightP_DL;
        public static string WeightP_DL;
        public static string HairP_DL;
        public static string EyeP_DL;
        /// <summary>
        /// Card-holder fields, filled by ParseCCTrackOne and ParseCCTrackTwo; RemoveCommas does not
        /// touch them.
        /// </summary>
        public static string firstname_CC;
        public static string lastname_CC;
        public static string PAN_CC;
        /// <summary>
        /// ParseCCTrackTwo stores the first two digits after '=' here and the next two digits in
        /// EXPMM_CC.
        /// </summary>
        public static string EXPYY_CC;
        public static string EXPMM_CC;
        /// <summary>
        /// Text of track 2 up to its first zero byte; every prefix test in ParseDL runs against
        /// this string.
        /// </summary>
        public static string buf2_S;
        /// <summary>
        /// Text forms of the three buffers, refreshed on each ParseDL call; ParseDL uses the length
        /// of track3 to pick one of the MN track 3 layouts.
        /// </summary>
        public static string track1;
        public static string track2;
        public static string track3;
        
        /// <summary>
        /// Parses one swipe and returns a status. The prefix blocks below are independent if
        /// statements, not an else-if chain, so every prefix is tested. The blocks that return 0
        /// come before the ";4" and ";54" card tests, so those licence prefixes never reach card
        /// parsing. It returns 2 when track 2 is missing, 0 for the listed unparsed prefixes, and
        /// otherwise the shared Problem value masked with 14.
        /// </summary>
        public static int ParseDL(byte[] buf1_b, byte[] buf2_b, byte[] buf3_b)
        {
            // A track 1 shorter than 10 bytes counts as not swiped and raises no status. The first
            // 100 of the 108 bytes are cleared, so the track-1 parsers read zeros and produce
            // empty text.
            if (buf1_b.Length < 10)
                Array.Clear(buf1_B, 0, 100);    // No dwTrack1 swipe
            else                                // Yes dwTrack1 Swipe
                Array.Copy(buf1_b, buf1_B, Math.Min(buf1_b.Length, buf1_B.Length));

            // Track 2 selects the layout, so nothing is parsed without it and 2 is returned at
            // once. The field reset further down has not run yet, so the output fields still hold
            // the previous swipe's values.
            if (buf2_b.Length < 10)
            {
                Array.Clear(buf2_B, 0, 100);    // No dwTrack2 swipe
                Problem = 2;                    // Stop all processing
                return Problem;
            }
            else
                Array.Copy(buf2_b, buf2_B, Math.Min(buf2_b.Length, buf2_B.Length));    // Yes dwTrack2 Swipe
            // buf2_S holds the same text as track2 below. Several track-2 parsers receive it to
            // find '=', and that character index equals the byte index in buf2_B because
            // To_ASCII_Str maps one byte to one character.
            buf2_S = To_ASCII_Str(buf2_B);

            // Track 3 is treated like track 1: too short means blank, with no status raised.
            if (buf3_b.Length < 10)
                Array.Clear(buf3_B, 0, 100);                  // No dwTrack3 swipe
            else                                              // Yes dwTrack3 Swipe
                Array.Copy(buf3_b, buf3_B, Math.Min(buf3_b.Length, buf3_B.Length));

            // Text copies are taken after all three buffers are final; track3's length is read
            // later in the MN block.
            track1 = To_ASCII_Str(buf1_B);
            track2 = To_ASCII_Str(buf2_B);
            track3 = To_ASCII_Str(buf3_B);

            // Every output field is reset before any parser runs, so a layout that fills only some
            // fields leaves the others empty instead of carrying values from the last swipe. This
            // also guarantees that none of them is null when RemoveCommas runs.
            stateP_DL = "";
            cityP_DL = "";
            addrP_DL = "";
            firstnameP_DL = "";
            lastnameP_DL = "";
            dlP_DL = "";
            expP_DL = "";
            dobyearP_DL = "";
            dobMMDDP_DL = "";
            zipP_DL = "";
            midnameP_DL = "";
            titleP_DL = "";
            ClassP_DL = "";
            RestrictionsP_DL = "";
            EndorsementsP_DL = "";
            SexP_DL = "";
            HeightP_DL = "";
            WeightP_DL = "";
            HairP_DL = "";
            EyeP_DL = "";
            firstname_CC = "";
            lastname_CC = "";
            PAN_CC = "";
            EXPYY_CC = "";
            EXPMM_CC = "";

            // ";10" and ";20" share the NF parsers. There is no track 3 call, so zip, class and
            // the physical fields stay empty.
            if (buf2_S.StartsWith(";10"))
            {
                // A result of 1 is recorded as 1, 2 or 4 for tracks 1, 2 and 3. The sub-parser has
                // already written its own result into Problem before the OR runs; see the mask at
                // the end of this method.
                if (ParseNFTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseNFTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                // The state literal is set after the parsers and replaces the two characters the
                // track-1 parser copied from bytes 1 and 2 of the track.
                stateP_DL = "NF";
            }

            if (buf2_S.StartsWith(";20"))
            {
                if (ParseNFTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseNFTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;

                stateP_DL = "NF";
            }

            // Each six-digit prefix from here on picks a track 1 parser, a track 2 parser and
            // usually ParseAAMVATrackThreeAllFields, then sets a fixed state code. The blocks
            // differ only in which parser variant matches that prefix's name order, number format
            // or date layout.
            if (buf2_S.StartsWith(";636000"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "VA";
            }
            if (buf2_S.StartsWith(";636001"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NY";
            }
            if (buf2_S.StartsWith(";636002"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "MA";
            }
            // The MD track 1 parser reads the name with the first name first and ends the address
            // at the first '$'; the ";636003", ";636008" and ";000000" blocks all use it.
            if (buf2_S.StartsWith(";636003"))
            {
                if (ParseMDTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "MD";
            }
            if (buf2_S.StartsWith(";636004"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NC";
            }
            // Both SC parsers are used here: track 1 may be in a fixed-width form, and track 2 may
            // have no '=' between the number and the dates.
            if (buf2_S.StartsWith(";636005"))
            {
                if (ParseSCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseSCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "SC";
            }
            // The LA track 1 parser has no second-caret skip before the name and splits the name
            // with FieldOrder 2 on '$' or ','; the ";636007", ";636015", ";636021", ";636051",
            // ";06360" and ";636033" blocks share it.
            if (buf2_S.StartsWith(";636007"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "LA";
            }
            if (buf2_S.StartsWith(";636008"))
            {
                if (ParseMDTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "MT";
            }
            if (buf2_S.StartsWith(";636009"))
            {
                // The NM-specific parsers run first. ParseNMnewTrackTwo writes dobyearP_DL only at
                // its very end, so an early return (no '=' or a year that does not convert) leaves
                // the "" from the reset.
                if (ParseNMTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseNMnewTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;

                // A birth year shorter than four characters counts as a failed NM parse. Both
                // tracks are then parsed again with the general parsers, which overwrite every
                // field the first attempt had set.
                if (dobyearP_DL.Length < 4)
                {
                    // Drops the status of the NM-specific attempt before the general parsers run.
                    Problem = 0;

                    if (ParseAAMVATrackOne(buf1_B) == 1)
                        Problem |= 1;
                    if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                        Problem |= 2;
                }

                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NM";
            }
            if (buf2_S.StartsWith(";636010"))
            {
                // FL parsers: track 1 turns spaces inside a '$'-delimited name into hyphens, and
                // track 2 turns the first two digits of the number into a letter and appends the
                // byte after the birth date.
                if (ParseFLTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseFLTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "FL";
            }
            if (buf2_S.StartsWith(";636012"))
            {
                // ON parsers: track 1 also ends the address at a comma and merges ",$" in the
                // name, and track 2 turns the first two digits into a letter and appends three
                // trailing bytes.
                if (ParseOntarioTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseOntarioTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "ON";
            }
            if (buf2_S.StartsWith(";636013"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NS";
            }
            if (buf2_S.StartsWith(";636014"))
            {
                // For ";636014" the first two digits of the number become one letter (for example
                // "12" gives 'L'), and track 1 chooses the name order from the delimiter it finds.
                if (ParseCATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVA_DL2AlphaTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "CA";
            }
            if (buf2_S.StartsWith(";636015"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "TX";
            }
            // The New Brunswick parsers read track 2 at fixed byte offsets and take the expiry
            // month and day from the birth date.
            if (buf2_S.StartsWith(";636017"))
            {
                if (ParseNewBrunswickTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseNewBrunswickTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NB";
            }
            // The IA track 2 parser can rewrite two digit pairs in the middle of the number as
            // letters.
            if (buf2_S.StartsWith(";636018"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseIowaTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "IA";
            }
            if (buf2_S.StartsWith(";636020"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "CO";
            }
            if (buf2_S.StartsWith(";636021"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;

                // Drops the first character of the number produced by ParseAAMVATrackTwo; for
                // example "012345678" becomes "12345678".
                dlP_DL = dlP_DL.Substring(1, dlP_DL.Length - 1);

                stateP_DL = "AR";
            }
            if (buf2_S.StartsWith(";636022"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "KS";
            }
            if (buf2_S.StartsWith(";636023"))
            {
                if (ParseOHTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseOHTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "OH";
            }
            if (buf2_S.StartsWith(";636024"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                // VT track 2 replaces some numbers with the birth date and uses fixed expiry
                // digits when the month is "00".
                if (ParseVTTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "VT";
            }
            if (buf2_S.StartsWith(";636025"))
            {
                if (ParsePATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "PA";
            }
            if (buf2_S.StartsWith(";636026"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                // AZ track 2 turns the first two digits into a letter, removes a resulting '@',
                // and can derive the expiry from the birth year.
                if (ParseAZTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "AZ";
            }
            if (buf2_S.StartsWith(";636027"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "US";
            }
            // BC uses the New Brunswick track 1 parser, which can widen a 13-byte city when the
            // track's state bytes read "BC", and ParseBCTrackThree, whose offsets from weight
            // onward differ from the general parser.
            if (buf2_S.StartsWith(";636028"))
            {
                if (ParseNewBrunswickTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseBCTrackThree(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "BC";
            }
            if (buf2_S.StartsWith(";636030"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "MO";
            }
            if (buf2_S.StartsWith(";636031"))
            {
                if (ParseOHTrackOne(buf1_B) == 1)
                    Problem |= 1;
                // WI combines the OH track 1 parser (always split on '$', FieldOrder 2) with the
                // AZ track 2 parser.
                if (ParseAZTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "WI";
            }
            if (buf2_S.StartsWith(";636032"))
            {
                // MI has no track 1 or track 3 call, so name, address, city and the physical
                // fields stay "".
                if (ParseMITrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                stateP_DL = "MI";
            }
            if (buf2_S.StartsWith(";636038"))
            {
                if (ParsePATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseMNTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                // stateP_DL must be "MN" before the track 3 call below, because
                // ParseAAMVATrackThreeAllFields retries the zip at another offset only when it
                // sees "MN". ParsePATrackOne has just written the track-1 state bytes here.
                stateP_DL = "MN";

                // Track 3 layout is chosen by text length. Over 40 characters uses the general
                // parser, exactly 29 the long MN layout and exactly 25 the short one. Any other
                // length, including an absent track 3 of length 0, leaves zip and the physical
                // fields empty.
                if (track3.Length > 40)
                {
                    if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                        Problem |= 4;
                }
                if (track3.Length == 29)
                {
                    if (ParseMNTrack3Long(buf3_B) == 1)
                        Problem |= 4;
                }
                if (track3.Length == 25)
                {
                    if (ParseMNTrack3Short(buf3_B) == 1)
                        Problem |= 4;
                }
            }
            if (buf2_S.StartsWith(";636039"))
            {
                if (ParseAAMVATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NH";
            }
            if (buf2_S.StartsWith(";636044"))
            {
                if (ParseAAMVATrackOne(buf1_B)== 1)
                    Problem |= 1;
                // The order matters here. ParseAAMVATrackOne has just written the track-1 state
                // bytes into this field, and ParseBCTrackThree blanks zip, weight and hair only
                // when the field reads "SK".
                stateP_DL = "SK";

                if (ParseSKTrackTwo(buf2_B, buf2_S)== 1)
                    Problem |= 2;
                if (ParseBCTrackThree(buf3_B) == 1)
                    Problem |= 4;
            }
            if (buf2_S.StartsWith(";636051"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "MS";
            }
            // ";6006" selects the six-bit CA layout, in which all three tracks are read at fixed
            // byte offsets and track 1 always yields state "CA".
            if (buf2_S.StartsWith(";6006"))
            {
                if (ParseCA6bitTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCA6bitTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseCA6bitTrackThree(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "CA";
            }
            // ";6=" is the older NM layout, with the number directly after "6=", read by
            // ParseNMTrackTwo.
            if (buf2_S.StartsWith(";6="))
            {
                if (ParseNMTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseNMTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "NM";
            }
            // ";000000" uses ParseAZOldTrackTwo. Its number starts one byte later, at index 8, and
            // its expiry is always derived from the birth date.
            if (buf2_S.StartsWith(";000000"))
            {
                if (ParseMDTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAZOldTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "AZ";
            }
            if (buf2_S.StartsWith(";06360"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;

                // Same first-character drop as in the ";636021" block.
                dlP_DL = dlP_DL.Substring(1, dlP_DL.Length - 1);

                stateP_DL = "AR";
            }
            // ";610054" reads only track 1; ParseOntarioHealthTrackOne takes the number, expiry,
            // birth date and sex from track 1 itself.
            if (buf2_S.StartsWith(";610054"))
            {
                if (ParseOntarioHealthTrackOne(buf1_B) == 1)
                    Problem |= 1;
                stateP_DL = "ON";
            }
            if (buf2_S.StartsWith(";636033"))
            {
                if (ParseLATrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseAAMVATrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
                if (ParseAAMVATrackThreeAllFields(buf3_B) == 1)
                    Problem |= 4;
                stateP_DL = "AL";
            }
            // These prefixes return 0 straight away with every output field still "" from the
            // reset; RemoveCommas and the final mask are skipped.
            if (buf2_S.StartsWith(";4290"))
                return 0;     //Military DL
            if (buf2_S.StartsWith(";4381"))
                return 0;     //Nebraska DL
            if (buf2_S.StartsWith(";4382"))
                return 0;     //Nebraska Veterans DL
            if (buf2_S.StartsWith(";5490"))
                return 0;     //California Veterans DL
            if (buf2_S.StartsWith(";6202"))
                return 0;     //Tennessee American Heart Association DL

            // Card prefixes fill only the _CC fields, so stateP_DL and the licence fields stay "".
            // The ";4" test also matches every other ";4..." prefix that did not return above.
            if (buf2_S.StartsWith(";4"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";34"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";37"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";51"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";52"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";53"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";54"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";55"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }
            if (buf2_S.StartsWith(";6011"))
            {
                if (ParseCCTrackOne(buf1_B) == 1)
                    Problem |= 1;
                if (ParseCCTrackTwo(buf2_B, buf2_S) == 1)
                    Problem |= 2;
            }

            // Runs once whatever branch matched; it relies on the reset above because it calls
            // Replace on every licence field.
            RemoveCommas();

            // 14 keeps the values 2, 4 and 8 and clears 1, which sub-parsers store in Problem
            // themselves on failure. Example: a failed track 3 parse leaves 1, the OR makes 5, and
            // the mask returns 4.
            Problem &= 14;

            return Problem;
        }
        
        /// <summary>
        /// Replaces each comma with a space in the twenty licence fields; the five _CC fields are
        /// left as they are. Every field must be non-null, which ParseDL's reset guarantees.
        /// </summary>
        static void RemoveCommas()
        {
            stateP_DL = stateP_DL.Replace(',', ' ');
            cityP_DL = cityP_DL.Replace(',', ' ');
            addrP_DL = addrP_DL.Replace(',', ' ');
            firstnameP_DL = firstnameP_DL.Replace(',', ' ');
            lastnameP_DL = lastnameP_DL.Replace(',', ' ');
            dlP_DL = dlP_DL.Replace(',', ' ');
            expP_DL = expP_DL.Replace(',', ' ');
            dobyearP_DL = dobyearP_DL.Replace(',', ' ');
            dobMMDDP_DL = dobMMDDP_DL.Replace(',', ' ');
            zipP_DL = zipP_DL.Replace(',', ' ');
            midnameP_DL = midnameP_DL.Replace(',', ' ');
            titleP_DL = titleP_DL.Replace(',', ' ');
            ClassP_DL = ClassP_DL.Replace(',', ' ');
            RestrictionsP_DL = RestrictionsP_DL.Replace(',', ' ');
            EndorsementsP_DL = EndorsementsP_DL.Replace(',', ' ');
            SexP_DL = SexP_DL.Replace(',', ' ');
            HeightP_DL = HeightP_DL.Replace(',', ' ');
            WeightP_DL = WeightP_DL.Replace(',', ' ');
            HairP_DL = HairP_DL.Replace(',', ' ');
            EyeP_DL = EyeP_DL.Replace(',', ' ');
        }
        // Masks every third character with * - used only for the demo
        static void DemoScramble()
        {
            titleP_DL = Scramble(titleP_DL);
            firstnameP_DL = Scramble(firstnameP_DL);
            midnameP_DL = Scramble(midnameP_DL);
            lastnameP_DL = Scramble(lastnameP_DL);
            addrP_DL = Scramble(addrP_DL);
            cityP_DL = Scramble(cityP_DL);
            stateP_DL = Scramble(stateP_DL);
            zipP_DL = Scramble(zipP_DL);
            dlP_DL = Scramble(dlP_DL);
            // The birth date is not masked; it is replaced with fixed values, so it keeps its
            // four-digit year and four-digit month-day shape.
            dobyearP_DL = "1990";
            dobMMDDP_DL = "0202";
            ClassP_DL = Scramble(ClassP_DL);
            RestrictionsP_DL = Scramble(RestrictionsP_DL);
            EndorsementsP_DL = Scramble(EndorsementsP_DL);
            SexP_DL = Scramble(SexP_DL);
            HeightP_DL = Scramble(HeightP_DL);
            WeightP_DL = Scramble(WeightP_DL);
            HairP_DL = Scramble(HairP_DL);
            EyeP_DL = Scramble(EyeP_DL);
            firstname_CC = Scramble(firstname_CC);
            lastname_CC = Scramble(lastname_CC);
            PAN_CC = Scramble(PAN_CC);
            EXPYY_CC = Scramble(EXPYY_CC);
            EXPMM_CC = Scramble(EXPMM_CC);
        }

        /// <summary>
        /// Masks the characters at positions 0, 3, 6 and so on; for example "ABCDEFG" becomes
        /// "*BC*EF*". A null or empty input is returned unchanged, so DemoScramble can run on
        /// fields that were never set.
        /// </summary>
        static string Scramble(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Works on a char array copy, so the input string itself is not changed.
            char[] charArr = input.ToCharArray();
            int n = charArr.Length;

            for (int i = 0; i < n; i+=3)
            {
                charArr[i] = '*';
            }

            return new string(charArr);
        }
        
        //================================================================
        public static int ParseAAMVATrackOne(byte[] bufP)
        {
            // Reads a caret-separated track 1: byte 0 is skipped, bytes 1-2 are the state, then
            // city, name and address follow, each ended by '^'. It writes the state, city and
            // address fields directly and the names through ParseNameFields, whose result becomes
            // the return value. Example: "%VACITY^LAST$FIRST$MID^1 MAIN ST^?" gives state "VA",
            // city "CITY", last "LAST", first "FIRST", middle "MID", address "1 MAIN ST".
            Problem = 0;

            int x, y, z;
            int n = 0;

            // Each buffer is one byte wider than its field so a terminator always fits: city 13+1,
            // address 34+1, name 35+1.
            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            // The city is at most 13 bytes (indices 3 to 15) and ends at the first '^'; the
            // caret's slot receives the terminator.
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            // When a caret ended the city, n sits on it and is stepped past. When 13 bytes were
            // read without a caret, n is 16 and City_b[13] gets the terminator instead.
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;
            z = 35;
            // A caret at the start of the name is skipped and the name window shrinks to 34 bytes.
            // This covers a 13-byte city, where the loop stopped at 16 without reaching the caret
            // that sits there, and also a doubled caret.
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            // The name runs up to the next '^' or the end of its window; the caret's slot gets the
            // terminator.
            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            // Steps past the caret that ended the name so the address starts on its first byte. A
            // name that used the full 35-byte window gets a terminator at its end instead.
            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            // The address is at most 34 bytes and ends at '^' or at '?', the character that closes
            // the track.
            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        // Example: "1 MAIN ST$APT 2^" becomes "1 MAIN ST APT 2", while "1 MAIN
                        // ST$^" ends the address at the '$'.
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            // After 34 bytes with no end mark, index 34 holds the terminator.
            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            // The scan stops at the name's terminator, so bytes left past it cannot change the
            // choice of delimiter.
            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            // With '$' the name is split on '$' (ParseNameFields also splits on spaces in every
            // case); without '$' it is split on spaces. FieldOrder 0 reads the last name first.
            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 0, '$');
            else
                Problem = ParseNameFields(FUllName_b, 0, ' ');

            return Problem;
        }

        public static int ParseAAMVATrackTwo(byte[] bufP, string bufS)
        {
            // Reads a track 2 of the form ';', six prefix digits, the number, '=', then YYMM and
            // YYYYMMDD, and fills dlP_DL, expP_DL, dobyearP_DL and dobMMDDP_DL. It returns 1 when
            // the track does not start with ';', has no '=', or its year or month does not
            // convert. On such a return, fields written before the failure keep their new values.
            Problem = 0;

            int i = 0;
            int n;
            
            // ConvertYY_2_YYYY and ConvertMM_2_MMDD write index 4 of the output, so Swipe4Year
            // needs at least five slots.
            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                // The number begins at index 7, after ';' and the six prefix digits, and ends at
                // '=' with at most 14 characters (indices 7 to 20).
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            // dlP_DL is written before the '=' check, so it is set even when the method later
            // returns 1.
            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');
            // bufS and bufP share indexes because buf2_S was built one character per byte.
            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the expiration date
            Array.Copy(bufP, n, bufx, 0, 13);

            // The two-digit expiry year follows '=' directly; for example "=2512" gives year "25",
            // which becomes "2025".
            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            // Status 1 ends the parse here, and the expiry and birth-date fields are not written.
            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            // The month digits go through ConvertMM_2_MMDD, which appends the last day of the
            // month; "12" gives "1231".
            Swipe2Year[0] = bufx[3];
            Swipe2Year[1] = bufx[4];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;

            // Birth year at bufx 5-8 and birth MMDD at 9-12; the 13 bytes copied from '=' cover
            // exactly up to index 12.
            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;


            // 051208 Bug Fix
            if (DOBMonthDay[0] == '9')
            {
                // When the birth MMDD starts with '9', its month part is replaced by the expiry
                // month digits and its day part is kept.
                DOBMonthDay[0] = bufx[3];
                DOBMonthDay[1] = bufx[4];
            }


            // The expiry day is replaced by the birth day. Example "=251219800315": year 2025,
            // month 12, day 15 from the birth date, so expP_DL is "20251215", dobyearP_DL "1980"
            // and dobMMDDP_DL "0315".
            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseAAMVA_DL2AlphaTrackTwo(byte[] bufP, string bufS)
        {
            // Same layout and outputs as ParseAAMVATrackTwo, except that the number's first two
            // digits become a single letter.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            int Len2 = 0;

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            // Switch the first 2 digits of DLNumber_b into a letter
            Len2 = To_ASCII_Str(DLNumber_b).Length;
            // bufx is reused as scratch: its first three bytes now hold the two digits and a
            // terminator for parsing. The dates are read only after bufx is refilled from the '='
            // position, so this overwrite does not reach them.
            bufx[0] = DLNumber_b[0];
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            // Int32.Parse needs both bytes to be decimal digits. Adding 64 maps 1 to 'A' and 26 to
            // 'Z'; for example "12" gives 76, which is 'L'.
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            i = 1;
            // Moves the characters from index 2 on one place left to close the gap left by the
            // second digit. Index Len2 is copied too, so the terminator moves with them. Example
            // "12345678" becomes "L345678".
            for (i = 1; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 1];

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date
            Array.Copy(bufP, n, bufx, 0, 13);

            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufx[3];
            Swipe2Year[1] = bufx[4];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            // 051208 Bug Fix
            if (DOBMonthDay[0] == '9')
            {
                DOBMonthDay[0] = bufx[3];
                DOBMonthDay[1] = bufx[4];
            }


            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        static int ParseSKTrackTwo(byte[] bufP, string bufS)
        {
            // SK track 2: the number is read as in the general layout, but after '=' the birth
            // year and MMDD come first. The expiry is built from fixed year and month digits plus
            // the birth day. Only a missing ';' or '=' returns 1.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[]  DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');
            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }
            // n now points at the byte after '=', so bufx[0] is that byte; the birth year is read
            // from bufx[1] to bufx[4] and the MMDD from bufx[5] to bufx[8].
            n++;

            // Strip-off the DOB and Expiration dates
            Array.Copy(bufP, n, bufx, 0, 13);

            DOBYear[0] = bufx[1];
            DOBYear[1] = bufx[2];
            DOBYear[2] = bufx[3];
            DOBYear[3] = bufx[4];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[5];
            DOBMonthDay[1] = bufx[6];
            DOBMonthDay[2] = bufx[7];
            DOBMonthDay[3] = bufx[8];
            DOBMonthDay[4] = 0;

            // Only the day part of the expiry comes from the track (the birth day); the year and
            // month slots get fixed ASCII digits.
            Expiration[0] = 0x32;    // [2]
            Expiration[1] = 0x31;    // [1]      Expiration Year
            Expiration[2] = 0x30;    // [0]
            Expiration[3] = 0x30;    // [0]
            Expiration[4] = 0x30;    // [0] 
            Expiration[5] = 0x30;    // [0] 
            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        static int ParseBCTrackThree(byte[] bufP)
        {
            // Reads zip, sex, height, weight, hair and eyes from fixed track 3 offsets. A field
            // counts as present when its first byte is printable and not a space (33 to 125);
            // otherwise it is left empty. A missing zip or an unknown sex code makes the result 1.
            // Unlike the general track 3 parser it does not trim the values.
            Problem = 0;

            byte[] Zip_b = new byte[11];
            byte[] SexP_b = new byte[2];
            byte[] Height_b = new byte[4];
            byte[] Weight_b = new byte[4];
            byte[] Hair_b = new byte[4];
            byte[] Eye_b = new byte[4];

            // The zip is the ten bytes at 3-12, and any trailing spaces in them are kept.
            if ((bufP[3] > 32) && (bufP[3] < 126))
            {
                Zip_b[0] = bufP[3];
                Zip_b[1] = bufP[4];
                Zip_b[2] = bufP[5];
                Zip_b[3] = bufP[6];
                Zip_b[4] = bufP[7];
                Zip_b[5] = bufP[8];
                Zip_b[6] = bufP[9];
                Zip_b[7] = bufP[10];
                Zip_b[8] = bufP[11];
                Zip_b[9] = bufP[12];
                Zip_b[10] = NULL;
            }
            else
            {
                Zip_b[0] = NULL;
                Zip_b[1] = NULL;
                Zip_b[2] = NULL;
                Zip_b[3] = NULL;
                Zip_b[4] = NULL;
                Zip_b[5] = NULL;
                Zip_b[6] = NULL;
                Zip_b[7] = NULL;
                Zip_b[8] = NULL;
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
                Problem = 1;
            }

            // Sex byte 30: 'M' or 'F' is kept, '1' becomes 'M' and '2' becomes 'F'; anything else
            // leaves the field empty and sets the result to 1.
            if ((bufP[30] == 0x4D) || (bufP[30] == 0x46))
                SexP_b[0] = bufP[30];
            else if (bufP[30] == 0x31)
                SexP_b[0] = 0x4D;  // 'M'
            else if (bufP[30] == 0x32)
                SexP_b[0] = 0x46;  // 'F'
            else
            {
                SexP_b[0] = NULL;
                Problem = 1;
            }

            SexP_b[1] = NULL;

            // Height is the three bytes 31-33.
            if ((bufP[31] > 32) && (bufP[31] < 126))
            {
                Height_b[0] = bufP[31];
                Height_b[1] = bufP[32];
                Height_b[2] = bufP[33];
                Height_b[3] = NULL;
            }
            else
            {
                Height_b[0] = NULL;
                Height_b[1] = NULL;
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }


            // Weight is read from byte 35 here, one byte later than in
            // ParseAAMVATrackThreeAllFields.
            if ((bufP[35] > 32) && (bufP[35] < 126))
            {
                Weight_b[0] = bufP[35];
                Weight_b[1] = bufP[36];
                Weight_b[2] = bufP[37];
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }
            else
            {
                Weight_b[0] = NULL;
                Weight_b[1] = NULL;
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }

            // Hair at 37-39 and eyes at 40-42, as in the general parser.
            if ((bufP[37] > 32) && (bufP[37] < 126))
            {
                Hair_b[0] = bufP[37];
                Hair_b[1] = bufP[38];
                Hair_b[2] = bufP[39];
                Hair_b[3] = NULL;
            }
            else
            {
                Hair_b[0] = NULL;
                Hair_b[1] = NULL;
                Hair_b[2] = NULL;
                Hair_b[3] = NULL;
            }

            if ((bufP[40] > 32) && (bufP[40] < 126))
            {
                Eye_b[0] = bufP[40];
                Eye_b[1] = bufP[41];
                Eye_b[2] = bufP[42];
                Eye_b[3] = NULL;
            }
            else
            {
                Eye_b[0] = NULL;
                Eye_b[1] = NULL;
                Eye_b[2] = NULL;
                Eye_b[3] = NULL;
            }

            if(stateP_DL.Equals("SK"))//SK has a different format for track 3, so zip, weight and hair are not used
            {
                Zip_b[0] = NULL;
                Weight_b[0] = NULL;
                Hair_b[0] = NULL;
            }

            // The SK check above reads stateP_DL, so ParseDL must set "SK" before calling this
            // method.
            zipP_DL = To_ASCII_Str(Zip_b);
            SexP_DL = To_ASCII_Str(SexP_b);
            HeightP_DL = To_ASCII_Str(Height_b);
            WeightP_DL = To_ASCII_Str(Weight_b);
            EyeP_DL = To_ASCII_Str(Eye_b);
            HairP_DL = To_ASCII_Str(Hair_b);

            return Problem;
        }

        public static int ParseAAMVATrackThreeAllFields(byte[] bufP)
        {
            // Reads the standard fixed-offset track 3: zip 3-12, class 14-15, restrictions 16-25,
            // endorsements 26-29, sex 30, height 31-33, weight 34-36, hair 37-39, eyes 40-42. A
            // field is taken only when its first byte is printable and not a space. A missing zip
            // or sex makes the result 1, while the other fields are simply left empty. All values
            // are trimmed at the end.
            Problem = 0;

            byte[] Zip_b = new byte[11];
            byte[] Class_b = new byte[3];
            byte[] Restrictions_b = new byte[11];
            byte[] EndorsementsP_b = new byte[5];
            byte[] SexP_b = new byte[2];
            byte[] Height_b = new byte[4];
            byte[] Weight_b = new byte[4];
            byte[] Hair_b = new byte[4];
            byte[] Eye_b = new byte[4];

            // The presence test looks only at the first byte; a zip slot that begins with a space
            // counts as absent even if digits follow.
            if ((bufP[3] > 32) && (bufP[3] < 126))
            {
                Zip_b[0] = bufP[3];
                Zip_b[1] = bufP[4];
                Zip_b[2] = bufP[5];
                Zip_b[3] = bufP[6];
                Zip_b[4] = bufP[7];
                Zip_b[5] = bufP[8];
                Zip_b[6] = bufP[9];
                Zip_b[7] = bufP[10];
                Zip_b[8] = bufP[11];
                Zip_b[9] = bufP[12];
                Zip_b[10] = NULL;
            }
            else
            {
                Zip_b[0] = NULL;
                Zip_b[1] = NULL;
                Zip_b[2] = NULL;
                Zip_b[3] = NULL;
                Zip_b[4] = NULL;
                Zip_b[5] = NULL;
                Zip_b[6] = NULL;
                Zip_b[7] = NULL;
                Zip_b[8] = NULL;
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
                Problem = 1;
            }

            // 031707 - for example @P92681410 as an input
            if (stateP_DL.Equals("MN"))
            {
                // For MN, a zip missing at byte 3 is retried as nine bytes starting at byte 5, and
                // success clears the status set by the first test.
                if (Problem == 1)
                {
                    if ((bufP[5] > 32) && (bufP[5] < 126))
                    {
                        Zip_b[0] = bufP[5];
                        Zip_b[1] = bufP[6];
                        Zip_b[2] = bufP[7];
                        Zip_b[3] = bufP[8];
                        Zip_b[4] = bufP[9];
                        Zip_b[5] = bufP[10];
                        Zip_b[6] = bufP[11];
                        Zip_b[7] = bufP[12];
                        Zip_b[8] = bufP[13];
                        Zip_b[9] = NULL;
                        Zip_b[10] = NULL;

                        Problem = 0;
                    }
                }
            }

            // Class is the two bytes 14-15.
            if ((bufP[14] > 32) && (bufP[14] < 126))
            {
                Class_b[0] = bufP[14];
                Class_b[1] = bufP[15];
                Class_b[2] = NULL;
            }
            else
            {
                Class_b[0] = NULL;
                Class_b[1] = NULL;
                Class_b[2] = NULL;
            }

            // Restrictions are the ten bytes 16-25, copied with their padding and trimmed later.
            if ((bufP[16] > 32) && (bufP[16] < 126))
            {
                Restrictions_b[0] = bufP[16];
                Restrictions_b[1] = bufP[17];
                Restrictions_b[2] = bufP[18];
                Restrictions_b[3] = bufP[19];
                Restrictions_b[4] = bufP[20];
                Restrictions_b[5] = bufP[21];
                Restrictions_b[6] = bufP[22];
                Restrictions_b[7] = bufP[23];
                Restrictions_b[8] = bufP[24];
                Restrictions_b[9] = bufP[25];
                Restrictions_b[10] = NULL;
            }
            else
            {
                Restrictions_b[0] = NULL;
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }

            // Endorsements are the four bytes 26-29.
            if ((bufP[26] > 32) && (bufP[26] < 126))
            {
                EndorsementsP_b[0] = bufP[26];
                EndorsementsP_b[1] = bufP[27];
                EndorsementsP_b[2] = bufP[28];
                EndorsementsP_b[3] = bufP[29];
                EndorsementsP_b[4] = NULL;
            }
            else
            {
                EndorsementsP_b[0] = NULL;
                EndorsementsP_b[1] = NULL;
                EndorsementsP_b[2] = NULL;
                EndorsementsP_b[3] = NULL;
                EndorsementsP_b[4] = NULL;
            }

            // Same sex mapping as the BC parser: 'M', 'F', '1' becomes 'M', '2' becomes 'F', and
            // anything else is empty with result 1.
            if ((bufP[30] == 0x4D) || (bufP[30] == 0x46))
                SexP_b[0] = bufP[30];
            else if (bufP[30] == 0x31)
                SexP_b[0] = 0x4D;  // 'M'
            else if (bufP[30] == 0x32)
                SexP_b[0] = 0x46;  // 'F'
            else
            {
                SexP_b[0] = NULL;
                Problem = 1;
            }

            SexP_b[1] = NULL;

            if ((bufP[31] > 32) && (bufP[31] < 126))
            {
                Height_b[0] = bufP[31];
                Height_b[1] = bufP[32];
                Height_b[2] = bufP[33];
                Height_b[3] = NULL;
            }
            else
            {
                Height_b[0] = NULL;
                Height_b[1] = NULL;
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }

            if ((bufP[34] > 32) && (bufP[34] < 126))
            {
                Weight_b[0] = bufP[34];
                Weight_b[1] = bufP[35];
                Weight_b[2] = bufP[36];
                Weight_b[3] = NULL;
            }
            else
            {
                Weight_b[0] = NULL;
                Weight_b[1] = NULL;
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }

            if ((bufP[37] > 32) && (bufP[37] < 126))
            {
                Hair_b[0] = bufP[37];
                Hair_b[1] = bufP[38];
                Hair_b[2] = bufP[39];
                Hair_b[3] = NULL;
            }
            else
            {
                Hair_b[0] = NULL;
                Hair_b[1] = NULL;
                Hair_b[2] = NULL;
                Hair_b[3] = NULL;
            }

            if ((bufP[40] > 32) && (bufP[40] < 126))
            {
                Eye_b[0] = bufP[40];
                Eye_b[1] = bufP[41];
                Eye_b[2] = bufP[42];
                Eye_b[3] = NULL;
            }
            else
            {
                Eye_b[0] = NULL;
                Eye_b[1] = NULL;
                Eye_b[2] = NULL;
                Eye_b[3] = NULL;
            }

            // Each local buffer ends with a zero at a fixed slot, so the strings are at most as
            // long as their field widths.
            zipP_DL = To_ASCII_Str(Zip_b);
            ClassP_DL = To_ASCII_Str(Class_b);
            EndorsementsP_DL = To_ASCII_Str(EndorsementsP_b);
            RestrictionsP_DL = To_ASCII_Str(Restrictions_b);
            SexP_DL = To_ASCII_Str(SexP_b);
            HeightP_DL = To_ASCII_Str(Height_b);
            WeightP_DL = To_ASCII_Str(Weight_b);
            HairP_DL = To_ASCII_Str(Hair_b);
            EyeP_DL = To_ASCII_Str(Eye_b);

            // Remove any trailing spaces
            zipP_DL = zipP_DL.Trim();
            // Trim removes leading and trailing white space, so a padded zip such as "12345     "
            // becomes "12345".
            ClassP_DL = ClassP_DL.Trim();
            EndorsementsP_DL = EndorsementsP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            SexP_DL = SexP_DL.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            HairP_DL = HairP_DL.Trim();
            EyeP_DL = EyeP_DL.Trim();

            return Problem;
        }

        public static int ParseMDTrackOne(byte[] bufP)
        {
            // Same city, name and address scanning as ParseAAMVATrackOne, with two differences:
            // the address ends at the first '$' instead of turning it into a space, and the name
            // is read first name first (FieldOrder 1). Example name "FIRST$MID$LAST" gives first
            // "FIRST", middle "MID", last "LAST".
            Problem = 0;

            int x, y, z;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[3];
            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            n = 3;
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            // Steps past the caret that ended the city, or terminates a city that filled all 13
            // bytes.
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                // Any of '^', '$' or '?' ends the address here, so "1 MAIN ST$APT 2^" yields only
                // "1 MAIN ST".
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    Address_b[n - y] = NULL;
                    break;
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            // FieldOrder 1 for both delimiters: first, then last, or first, middle, last, or
            // first, middle, last, title.
            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 1, '$');
            else
                Problem = ParseNameFields(FUllName_b, 1, ' ');

            return Problem;
        }

        public static int ParseSCTrackOne(byte[] bufP)
        {
            // SC track 1 has two layouts. Normally it is scanned like ParseLATrackOne, with no
            // second-caret skip before the name. When bytes 18 and 19 are both spaces, a
            // fixed-width layout is used: the name starts at byte 20 and the address at byte 50,
            // and trailing spaces are cut from the city and the name. Names use FieldOrder 0,
            // split on '$' only in the normal layout when one is present and otherwise on ','.
            Problem = 0;

            int x, y;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[3];
            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            bool SpecSerNoDL = false;

            // 092704 - try @P9268685 as input
            n = 3;
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            // Increment n here because if the loop is exited because of a break,
            // n will not be incremented once more since the loop is exiting
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);
            x = n;

            // Spaces at both 18 and 19 select the fixed-width layout.
            if ((bufP[18] == 0x20) && (bufP[19] == 0x20))
                SpecSerNoDL = true;

            // North Charleston fix - check if city ends in blanks, then use hard coded values
            if (SpecSerNoDL == true)
            {
                // The name window starts at byte 20 no matter where the city scan stopped.
                x = 20;

                // Find the last valid name character in the string
                int ln = To_ASCII_Str(City_b).Length;
                // Walks back from the city's last character, zeroing spaces until it meets a
                // non-space; index 4 and below are never cleared. Example: "LONGCITY" followed by
                // five spaces becomes "LONGCITY", and cityP_DL is then read again.
                for (n = (ln - 1); n > 4; n--)
                {
                    if( City_b[n] != 0x20 )  // not a space ? Exit for loop.
                        break;
                    else
                        City_b[n] = 0x00;   // space? overwrite it with a zero, continue loop.
                }
                cityP_DL = To_ASCII_Str(City_b);
            }

            n = x;

            for (; n < x + 35; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            if (SpecSerNoDL == true)
            {
                // The address window is fixed at byte 50. Trailing spaces of the name are zeroed
                // from index 29 downward, stopping at a non-space or at index 5.
                y = 50;

                // Clear the trailing spaces of the Full Name
                for (n = 29; n > 4; n--)
                {
                    if (FUllName_b[n] != 0x20)  // not a space ? Exit for loop.
                        break;
                    else
                        FUllName_b[n] = 0x00;   // space? overwrite it with a zero, continue loop.
                }
            }

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the comma character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            // In the fixed-width layout ',' is used even when the name holds a '$'; FieldOrder 0
            // puts the last name first.
            if (InstancesOfDollarSign == true && SpecSerNoDL == false)
                Problem = ParseNameFields(FUllName_b, 0, '$');
            else
                Problem = ParseNameFields(FUllName_b, 0, ',');

            return Problem;
        }

        public static int ParseSCTrackTwo(byte[] bufP, string bufS)
        {
            // The SC number is always the nine characters at indices 7-15. The dates follow either
            // directly or after one '=', and are read in sequence through i: YY, MM, YYYY, MMDD.
            // Unlike the general parser, the expiry day stays the month's last day from
            // ConvertMM_2_MMDD; for example month "02" gives "0228".
            Problem = 0;

            int i = 0;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];		// Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];


            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 16; i++)
                DLNumber_b[i - 7] = bufx[i];

            // DLNumber_b[9] terminates the nine-character number, and i is now 16.
            DLNumber_b[i - 7] = 0;
            dlP_DL = To_ASCII_Str(DLNumber_b);

            //  Implement 1-field/2-field DOB and Expiration Date
            if (bufP[i] == '=')   // for 2-field DOB and EXp (4-2-2)
                i = i + 1;

            // Each i++ moves to the next date byte; with '=' at 16 the year is read from 17-18,
            // without it from 16-17.
            Swipe2Year[0] = bufP[i++];
            Swipe2Year[1] = bufP[i++];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufP[i++];
            Swipe2Year[1] = bufP[i++];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;


            // The birth year and MMDD follow the expiry month with no separator between them.
            DOBYear[0] = bufP[i++];
            DOBYear[1] = bufP[i++];
            DOBYear[2] = bufP[i++];
            DOBYear[3] = bufP[i++];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufP[i++];
            DOBMonthDay[1] = bufP[i++];
            DOBMonthDay[2] = bufP[i++];
            DOBMonthDay[3] = bufP[i++];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseLATrackOne(byte[] bufP)
        {
            // Same scanning as ParseAAMVATrackOne, except that the name starts right after the
            // city's caret with no second-caret skip. The name is split with FieldOrder 2, on '$'
            // when one is present and otherwise on ','. Example "LAST,FIRST,MID" gives last
            // "LAST", first "FIRST", middle "MID".
            Problem = 0;

            int x, y;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[3];
            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            // Increment n here because if the loop is exited because of a break,
            // n will not be incremented once more since the loop is exiting
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);
            x = n;

            n = x;

            for (; n < x + 35; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the comma character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            // FieldOrder 2 reads last, first and middle, and a fourth part becomes the title.
            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 2, '$');
            else
                Problem = ParseNameFields(FUllName_b, 2, ',');

            return Problem;
        }

        public static int ParseNMTrackOne(byte[] bufP)
        {
            // Track 1 for the NM layouts: the city and name are scanned like ParseLATrackOne, then
            // the name is compacted before it is split first name first (FieldOrder 1), on '$'
            // when present and otherwise on spaces.
            Problem = 0;

            int x, y;
            int n = 0;
            int j = 0;

            byte[] FUllName_b = new byte[36];
            byte[] FUllName_b2 = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[3];
            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            // Increment n here because if the loop is exited because of a break,
            // n will not be incremented once more since the loop is exiting
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);
            x = n;

            n = x;

            for (; n < x + 35; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;
            // j is the read index into the copy; it starts equal to n, so the compaction below is
            // a plain copy until a pattern is found.
            j = 1;
            //--------------
            bool InstancesOfDollarSign;
            string str = To_ASCII_Str(FUllName_b);
            // FUllName_b2 keeps an untouched copy of the name so FUllName_b can be rewritten in
            // place; only the text is copied, and the rest of FUllName_b2 stays zero.
            System.Array.Copy(FUllName_b, FUllName_b2, str.Length);
            n = 1;

             for (; n < str.Length; n++)
            {
                // While no pattern matches, j equals n and each byte is copied onto itself. A "$
                // $" centred on n, or two spaces at n and n+1, advances j once more, so one byte
                // is dropped and later bytes move left. Example "A$ $B": the match at n = 2 gives
                // "A$$B", which ParseNameFields treats as a single break.
                if ((FUllName_b2[n-1] == '$') && (FUllName_b2[n] == ' ') && (FUllName_b2[n + 1] == '$') )
                    j++;
                if ((FUllName_b2[ n ] == ' ' ) && (FUllName_b2[n + 1] == ' '))
                    j++;
                FUllName_b[n] = FUllName_b2[j];
                j++;
            } 

            // Get the Address and insert spaces after the [$] characters if necessary

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            // FieldOrder 1 puts the first name first for both delimiters.
            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 1, '$');
            else
                Problem = ParseNameFields(FUllName_b, 1, ' ');

            return Problem;
        }

        public static int ParseNMTrackTwo(byte[] bufP, string bufS)
        {
            // Older NM track 2 (";6=" prefix): the number starts at index 3, right after "6=", and
            // ends at the next '=' after at most 10 characters. The dates follow that second '='
            // as YYMM and YYYYMMDD, and the expiry day is the last day of the expiry month.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[35];				// buffer to receive track 2 data
            byte[] bufx1 = new byte[35];			// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];		// Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Only checks that the text contains a ';' somewhere.
            n = bufS.IndexOf(';');
            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 30);

            // Copy the DL number and store in 
            for (i = 3; i < 13; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 3] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 3] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Strip-off the DOB and Expiration dates
            Array.Copy(bufP, 4, bufx, 0, 30);

            // Find the location of the =
            n = To_ASCII_Str(bufx).IndexOf('=');

            // The second '=' is found in the copy that starts at byte 4, so n indexes bufx; 13
            // bytes from it give '=' plus the twelve date digits in bufx1.
            Array.Copy(bufx, n, bufx1, 0, 13);

            Swipe2Year[0] = bufx1[1];
            Swipe2Year[1] = bufx1[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufx1[3];
            Swipe2Year[1] = bufx1[4];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;

            DOBYear[0] = bufx1[5];
            DOBYear[1] = bufx1[6];
            DOBYear[2] = bufx1[7];
            DOBYear[3] = bufx1[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx1[9];
            DOBMonthDay[1] = bufx1[10];
            DOBMonthDay[2] = bufx1[11];
            DOBMonthDay[3] = bufx1[12];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        // Newer New Mexico track 2 format, e.g.
        // ;6360096=1234260011231989=11231989?
        public static int ParseNMnewTrackTwo(byte[] bufP, string bufS)
        {
            // Newer NM track 2, read relative to the first '='. The number follows it and ends at
            // the next '=' or after 12 characters. With i as the index where the number ended, the
            // expiry year is at i+1..i+2, the expiry month at i+3..i+4, the birth year at i+5..i+8
            // and the birth MMDD at i+9..i+12. The expiry day comes from the birth day.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[35];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Find the location of the =
            n = bufS.IndexOf('=');
            // dobyearP_DL is written only at the end, so any return before that leaves it "" and
            // makes ParseDL fall back to the general parsers.
            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the DL Number
            Array.Copy(bufP, n, bufx, 0, 30);

            // Copy the DL number and store in 
            for (i = 1; i < 13; i++)
            {
                // bufx[0] is the '=', so the number starts at bufx[1].
                if (bufx[i] != '=')
                    DLNumber_b[i - 1] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 1] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Strip-off the DOB
            DOBYear[0] = bufx[i + 5];
            DOBYear[1] = bufx[i + 6];
            DOBYear[2] = bufx[i + 7];
            DOBYear[3] = bufx[i + 8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[i + 9];
            DOBMonthDay[1] = bufx[i + 10];
            DOBMonthDay[2] = bufx[i + 11];
            DOBMonthDay[3] = bufx[i + 12];
            DOBMonthDay[4] = 0;

            // Expiration month from the track, day from the DOB
            Expiration[4] = bufx[i + 3];
            // The month digits are taken as they stand; no ConvertMM_2_MMDD call is made, so only
            // the year is validated.
            Expiration[5] = bufx[i + 4];
            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            Swipe2Year[0] = bufx[i + 1];
            Swipe2Year[1] = bufx[i + 2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseFLTrackOne(byte[] bufP)
        {
            // Same scanning as ParseAAMVATrackOne. When the name holds '$', every space in it is
            // first turned into '-' so that ParseNameFields, which also splits on spaces, keeps
            // parts with several words whole. Example "LAST$FIRST ANN$MID" becomes
            // "LAST$FIRST-ANN$MID", giving first name "FIRST-ANN".
            Problem = 0;

            int x, y, z;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            if (InstancesOfDollarSign == true)
            {
                n = 0;
                for (; n < 35; n++)
                {
                    // The replacement covers the whole 35-byte window, bytes after the terminator
                    // included; only the text before the first zero is used later.
                    if (FUllName_b[n] == ' ')
                        FUllName_b[n] = 0x2D; // Fixes an issue where a single space in the full name field is parsed 
                }                             // like a delimiter.

                Problem = ParseNameFields(FUllName_b, 0, '$');
            }
            else
                Problem = ParseNameFields(FUllName_b, 0, ' ');

            return Problem;
        }

        public static int ParseFLTrackTwo(byte[] bufP, string bufS)
        {
            // FL track 2: the number is read as in the general layout and its first two digits are
            // turned into a letter. The dates are read as in ParseAAMVATrackTwo, and the byte
            // after the birth MMDD is appended to the number. Example: number "12345678" with
            // trailing byte "9" gives "L3456789".
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];
            byte[] ExtraData = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            // Len2 counts the characters before '=' and bounds the left shift below.
            int Len2 = To_ASCII_Str(DLNumber_b).Length;

            bufx[0] = DLNumber_b[0];
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            // Int32.Parse needs two decimal digits here; adding 64 turns 1-26 into 'A'-'Z'.
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));

            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            i = 1;
            // The left shift also copies the terminator from index Len2, so the number loses one
            // character.
            for (i = 1; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 1];

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date
            Array.Copy(bufP, n, bufx, 0, 20);

            // bufx now holds 20 bytes from '=', so index 13, one past the birth MMDD, is included.
            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufx[3];
            Swipe2Year[1] = bufx[4];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            // ExtraData takes a single byte; a zero there produces "" and nothing is appended.
            ExtraData[0] = bufx[13];
            ExtraData[1] = 0;

            string sss = To_ASCII_Str(ExtraData);

            // 051208 Bug Fix
            if (DOBMonthDay[0] == '9')
            {
                DOBMonthDay[0] = bufx[3];
                DOBMonthDay[1] = bufx[4];
            }

            // The extra character is appended after the letter conversion, so it lands at the end
            // of the number.
            dlP_DL += sss;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseOntarioTrackOne(byte[] bufP)
        {
            // ON track 1: the city and name are scanned as in ParseAAMVATrackOne (with the caret
            // skip), the address also ends at a comma, and a ",$" pair in the name is reduced to
            // one comma before splitting. Names use FieldOrder 2, split on '$' if one remains and
            // otherwise on ','.
            Problem = 0;

            int n = 0;
            int x, y, z;

            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];
            byte[] state = new byte[3];
            byte[] FUllName_b2 = new byte[36];

            // Get the State
            // -------------
            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;
            stateP_DL = To_ASCII_Str(state);

            // Get the City
            // ------------
            n = 3;
            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);


            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;
            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b2[n - x] = bufP[n];
                else
                {
                    FUllName_b2[n - x] = NULL;
                    break;
                }
            }
            if (n < x + 35)
                n++;
            else
                FUllName_b2[n - x] = NULL;

            y = n;

            // Get the address
            // ---------------
            n = y;
            for (; n < y + 34; n++)
            {
                // Unlike the general parser, ',' ends the address in addition to '^' and '?'.
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?') && (bufP[n] != ','))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?') || (bufP[n] == ','))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // Replace a [,$] pair in the full name with a single comma
            n = 0;
            // Example "LAST,$FIRST": at n = 4 the '$' becomes ',' and everything from n shifts one
            // byte left, giving "LAST,FIRST", which is then split on ','. The inner shift stops
            // once it has moved the terminator.
            for (; n < 35; n++)
            {
                if ((FUllName_b2[n] == ',') && (FUllName_b2[n + 1] == '$'))
                {
                    FUllName_b2[n + 1] = (byte)',';
                    for (int j2 = n; j2 < 35; j2++)
                    {
                        FUllName_b2[j2] = FUllName_b2[j2 + 1];

                        if (FUllName_b2[j2] == NULL)
                            break;
                    }
                }

                if (FUllName_b2[n] == NULL)
                    break;
            }

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the comma character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;
            for (; n < 35; n++)
            {
                if (FUllName_b2[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b2[n] == NULL)
                    break;
            }

            // FieldOrder 2: last, first, middle, then title.
            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b2, 2, '$');
            else
                Problem = ParseNameFields(FUllName_b2, 2, ',');

            return Problem;
        }

        public static int ParseOntarioTrackTwo(byte[] bufP, string bufS)
        {
            // ON track 2: the number is read as in the general layout, its first two digits become
            // a letter, and the three bytes after the birth date are appended. The expiry uses the
            // converted year, the month digits as they are, and the birth day. Example: number
            // "12345678" with trailing "123" gives "L345678123".
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];
            byte[] ExtraData = new byte[7];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            int Len2 = To_ASCII_Str(DLNumber_b).Length;


            // Switch the first 2 digits into a letter
            bufx[0] = DLNumber_b[0];
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            i = 1;
            for (i = 1; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 1];

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date
            Array.Copy(bufP, n, bufx, 0, 16);

            // The 16 bytes copied from '=' cover YYMM, YYYYMMDD and the three extra bytes at
            // indices 13-15.
            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            // The expiry month is copied without going through ConvertMM_2_MMDD, so it is not
            // checked.
            Expiration[4] = bufx[3];
            Expiration[5] = bufx[4];

            // bufx[11] and bufx[12] are the birth day.
            Expiration[6] = bufx[11];
            Expiration[7] = bufx[12];

            Expiration[8] = 0;

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            ExtraData[0] = bufx[13];
            ExtraData[1] = bufx[14];
            ExtraData[2] = bufx[15];
            ExtraData[3] = NULL;

            String Extra = To_ASCII_Str(ExtraData);

            dlP_DL += Extra;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseCATrackOne(byte[] bufP)
        {
            // Same scanning as ParseAAMVATrackOne. The name order depends on the delimiter: with
            // '$' it is FieldOrder 2 (last, first, middle, title), and without it FieldOrder 0 on
            // spaces, where four parts are read as last, title, first, middle.
            Problem = 0;

            int x, y, z;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 2, '$');
            else
                Problem = ParseNameFields(FUllName_b, 0, ' ');

            return Problem;
        }

        public static int ParseAZTrackTwo(byte[] bufP, string bufS)
        {
            // AZ track 2: the first two digits of the number become a letter, and a resulting '@'
            // (from "00", since 0 + 64 = 64) is removed. The date part after '=' has two forms.
            // After "=0000" the expiry year is the birth year plus 60 and the expiry MMDD equals
            // the birth MMDD; otherwise the general YYMM YYYYMMDD form is read.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);


            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            int Len2 = To_ASCII_Str(DLNumber_b).Length;

            bufx[0] = DLNumber_b[0];
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            i = 1;
            for (i = 1; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 1];

            // Example "00123456": "00" gives '@', the shift leaves "@123456", and this loop
            // removes the '@' to give "123456". The loop stops after it has moved the terminator.
            if (DLNumber_b[0] == '@') // 90401 - Remove the leading @
            {
                i = 0;
                for (i = 0; i < Len2; i++)
                {
                    if (DLNumber_b[i] == NULL)
                        break;
                    else
                        DLNumber_b[i] = DLNumber_b[i + 1];
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            Array.Copy(bufP, n, bufx, 0, 20);

            // "=0000" means the expiry year and month digits are all zero.
            if (To_ASCII_Str(bufx).StartsWith("=0000") == true)
            {
                DOBYear[0] = bufx[5];
                DOBYear[1] = bufx[6];
                DOBYear[2] = bufx[7];
                DOBYear[3] = bufx[8];
                DOBYear[4] = 0;

                DOBMonthDay[0] = bufx[9];
                DOBMonthDay[1] = bufx[10];
                DOBMonthDay[2] = bufx[11];
                DOBMonthDay[3] = bufx[12];
                DOBMonthDay[4] = 0;

                Expiration[4] = DOBMonthDay[0];
                Expiration[5] = DOBMonthDay[1];
                Expiration[6] = DOBMonthDay[2];
                Expiration[7] = DOBMonthDay[3];
                Expiration[8] = 0;

                dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
                dobyearP_DL = To_ASCII_Str(DOBYear);

                // Make the exp year = 60 + dobyear
                int yr = Int32.Parse(dobyearP_DL);
                // Example: birth year "1970" gives 2030. Int32.Parse needs dobyearP_DL to be
                // digits, and the first four characters of the sum fill the year slot.
                yr = yr + 60;
                string ls_yr = Convert.ToString(yr);
                bufx = StrToByteArray(ls_yr);

                Expiration[0] = bufx[0];
                Expiration[1] = bufx[1];
                Expiration[2] = bufx[2];
                Expiration[3] = bufx[3];

                expP_DL = To_ASCII_Str(Expiration);
            }
            else
            {
                // General form as in ParseAAMVATrackTwo, including the birth-month substitution,
                // but here the expiry day stays the month's last day.
                Swipe2Year[0] = bufx[1];
                Swipe2Year[1] = bufx[2];
                Swipe2Year[2] = NULL;

                Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
                if (Problem == 1)
                    return Problem;

                Expiration[0] = Swipe4Year[0];
                Expiration[1] = Swipe4Year[1];
                Expiration[2] = Swipe4Year[2];
                Expiration[3] = Swipe4Year[3];

                Swipe2Year[0] = bufx[3];
                Swipe2Year[1] = bufx[4];
                Swipe2Year[2] = NULL;

                Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
                if (Problem == 1)
                    return Problem;

                Expiration[4] = Swipe4Year[0];
                Expiration[5] = Swipe4Year[1];
                Expiration[6] = Swipe4Year[2];
                Expiration[7] = Swipe4Year[3];
                Expiration[8] = 0;

                DOBYear[0] = bufx[5];
                DOBYear[1] = bufx[6];
                DOBYear[2] = bufx[7];
                DOBYear[3] = bufx[8];
                DOBYear[4] = 0;

                DOBMonthDay[0] = bufx[9];
                DOBMonthDay[1] = bufx[10];
                DOBMonthDay[2] = bufx[11];
                DOBMonthDay[3] = bufx[12];
                DOBMonthDay[4] = 0;

                // 051208 Bug Fix
                if (DOBMonthDay[0] == '9')
                {
                    DOBMonthDay[0] = bufx[3];
                    DOBMonthDay[1] = bufx[4];
                }

                expP_DL = To_ASCII_Str(Expiration);
                dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
                dobyearP_DL = To_ASCII_Str(DOBYear);
            }
            return Problem;
        }

        // 060615 Created this function because the AAMVA version 2 two byte year was less
        // by 60 from the first format. Example is 3110 compared to 1010 for the items
        // expiration and date of birth.
        public static int ParseAZOldTrackTwo(byte[] bufP, string bufS)
        {
            // Old AZ layout (";000000"): the number starts at index 8 and goes through the same
            // letter conversion and '@' removal. The expiry is always the birth year plus 60 with
            // the birth MMDD; no expiry digits from the track are used. Only a missing ';' returns
            // 1.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);


            // Copy the DL number and store in 
            for (i = 8; i < 21; i++)
            {
                // The number starts one byte later than in the general layout and holds at most 13
                // characters.
                if (bufx[i] != '=')
                    DLNumber_b[i - 8] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 8] = NULL;
                    break;
                }
            }

            int Len2 = To_ASCII_Str(DLNumber_b).Length;

            // switch the first 2 digits into a letter
            bufx[0] = DLNumber_b[0];
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            i = 1;
            for (i = 1; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 1];

            // This removal loop shifts Len2 bytes without stopping at the terminator.
            if (DLNumber_b[0] == '@') // 90401 - Remove the leading @
            {
                i = 0;
                for (i = 0; i < Len2; i++)
                    DLNumber_b[i] = DLNumber_b[i + 1];
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            Array.Copy(bufP, n, bufx, 0, 20);

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            // The expiry MMDD is copied from the birth MMDD; for example birth "19650704" gives
            // expiry "20250704".
            Expiration[4] = DOBMonthDay[0];
            Expiration[5] = DOBMonthDay[1];
            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            // Make the exp year = 60 + dobyear
            int yr = Int32.Parse(dobyearP_DL);
            yr = yr + 60;
            string ls_yr = Convert.ToString(yr);

            bufx = StrToByteArray(ls_yr);

            Expiration[0] = bufx[0];
            Expiration[1] = bufx[1];
            Expiration[2] = bufx[2];
            Expiration[3] = bufx[3];

            expP_DL = To_ASCII_Str(Expiration);

            return Problem;
        }

        public static int ParseNewBrunswickTrackOne(byte[] bufP)
        {
            // Same scanning as ParseAAMVATrackOne, except that the address ends at the first '$'.
            // For state "BC", a city that filled all 13 bytes is read again from the full track
            // text. Names use FieldOrder 2 with '$' and otherwise FieldOrder 0 on spaces.
            Problem = 0;

            int x, y, z;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            int cityindx1;
            int cityindx2;
            string bufferOut;

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

           
            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            // n == 16 means no caret was found in the 13 city bytes, so the city may be longer
            // than its slot.
            if ((n == 16) && (stateP_DL.Equals("BC")))
            {
                x = n;

                // Recalculate the city to include spaces
                bufferOut = To_ASCII_Str(bufP);
              
                // Searches the whole track text from index 17 for the 13 city characters already
                // read, and for "BC" (or '?' if "BC" is not found) as the end mark.
                cityindx1 = bufferOut.IndexOf(cityP_DL, x + 1);
                cityindx2 = bufferOut.IndexOf("BC", x + 1);

                // 110814 - replaced the CA with the '?'
                if (cityindx2 == -1)
                    cityindx2 = bufferOut.IndexOf("?", x + 1);


                if ((cityindx1 != -1) && (cityindx2 != -1))
                {
                    // The span replaces cityP_DL only when it is longer than 13 characters, so it
                    // can only lengthen the city. The name scan below still starts from n, which
                    // this step does not move.
                    if ((cityindx2 - cityindx1) > 13)
                        cityP_DL = bufferOut.Substring(cityindx1, cityindx2 - cityindx1);
                }
            }


            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                // Any of '^', '$' or '?' ends the address, as in ParseMDTrackOne.
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    Address_b[n - y] = NULL;
                    break;
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 2, '$');
            else
                Problem = ParseNameFields(FUllName_b, 0, ' ');

            return Problem;
        }

        public static int ParseNewBrunswickTrackTwo(byte[] bufP, string bufS)
        {
            // Fixed-offset NB track 2: the number runs from index 7 to '=', the expiry year is at
            // 21-22, the birth year at 25-28 and the birth MMDD at 29-32, and the expiry takes its
            // MMDD from the birth MMDD. Only the ';' check and the year conversion can return 1.
            Problem = 0;

            int i = 0;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);


            // Get the expiration date (add on '20')						// [20]
            bufx[0] = bufP[21];  // [01]
            bufx[1] = bufP[22];  // [07]
            bufx[2] = NULL;

            // bufx holds the two year digits and Swipe2Year receives the four-digit year.
            Problem = ConvertYY_2_YYYY(bufx, Swipe2Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe2Year[0];
            Expiration[1] = Swipe2Year[1];
            Expiration[2] = Swipe2Year[2];
            Expiration[3] = Swipe2Year[3];
            // Expiry month and day are the same four bytes as the birth MMDD read below.
            Expiration[4] = bufP[29];     // [10]									// [01]
            Expiration[5] = bufP[30];     // [09]									// [20]
            Expiration[6] = bufP[31];     // [05]									// [17]
            Expiration[7] = bufP[32];     // [10]
            Expiration[8] = NULL;         // [56]

            // Pull out the DOB
            DOBYear[0] = bufP[25];  // [01]
            DOBYear[1] = bufP[26];  // [09]
            DOBYear[2] = bufP[27];  // [20]
            DOBYear[3] = bufP[28];  // [05]
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufP[29];
            DOBMonthDay[1] = bufP[30];
            DOBMonthDay[2] = bufP[31];
            DOBMonthDay[3] = bufP[32];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseIowaTrackTwo(byte[] bufP, string bufS)
        {
            // IA track 2: the number, at most 11 characters from index 7, is read as three digits,
            // two two-digit letter codes and four digits. When both codes are in 1-26 they become
            // letters; otherwise the number is cut to nine characters. The dates come from the
            // same fixed offsets as in ParseNewBrunswickTrackTwo.
            Problem = 0;

            int i = 0;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);


            // Copy the DL number and store in 
            for (i = 7; i < 18; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Strip off the beginning 3 and final 4 characters, and convert 
            // the middle 4 digits to letters
            String Letters, Letter1Str, Letter2Str;
            String Last4;
            String First3;
            String All9 = dlP_DL;

            // These Substring calls read the first 11 characters of the number.
            First3 = All9.Substring(0, 3);
            Letters = All9.Substring(3, 4);
            Last4 = All9.Substring(7, 4);

            Letter1Str = Letters.Substring(0, 2);
            Letter2Str = Letters.Substring(2, 2);

            int L1, L2;
            L1 = Int32.Parse(Letter1Str);
            L2 = Int32.Parse(Letter2Str);

            // Example "12301025678": the codes "01" and "02" give 'A' and 'B', producing
            // "123AB5678". With "12399995678" the codes are out of range and the result is
            // "123999956".
            if ((L1 < 1) || (L1 > 26) || (L2 < 1) || (L2 > 26))
            {
                DLNumber_b[9] = NULL;
                dlP_DL = To_ASCII_Str(DLNumber_b);
            }
            else
            {
                L1 += 64;
                L2 += 64;

                // Each letter is turned into a one-character string through bufx, with a
                // terminator after it.
                bufx[0] = (byte)L1;
                bufx[1] = NULL;
                string LL1 = To_ASCII_Str(bufx);

                bufx[0] = (byte)L2;
                bufx[1] = NULL;
                string LL2 = To_ASCII_Str(bufx);

                Letters = LL1 + LL2;

                dlP_DL = First3 + Letters + Last4;
            }

            // Get the expiration date (add on '20')						// [20]
            bufx[0] = bufP[21];  // [01]
            bufx[1] = bufP[22];  // [07]
            bufx[2] = NULL;


            // The expiry year is at the same fixed bytes 21-22 as in the New Brunswick layout.
            Problem = ConvertYY_2_YYYY(bufx, Swipe2Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe2Year[0];
            Expiration[1] = Swipe2Year[1];
            Expiration[2] = Swipe2Year[2];
            Expiration[3] = Swipe2Year[3];
            Expiration[4] = bufP[29];     // [10]									// [01]
            Expiration[5] = bufP[30];     // [09]									// [20]
            Expiration[6] = bufP[31];     // [05]									// [17]
            Expiration[7] = bufP[32];     // [10]
            Expiration[8] = NULL;         // [56]

            // Pull out the DOB
            DOBYear[0] = bufP[25];  // [01]
            DOBYear[1] = bufP[26];  // [09]
            DOBYear[2] = bufP[27];  // [20]
            DOBYear[3] = bufP[28];  // [05]
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufP[29];
            DOBMonthDay[1] = bufP[30];
            DOBMonthDay[2] = bufP[31];
            DOBMonthDay[3] = bufP[32];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseOHTrackOne(byte[] bufP)
        {
            // Same scanning as ParseAAMVATrackOne, but the name is always split on '$' (and on
            // spaces) with FieldOrder 2, whatever delimiter the track uses.
            Problem = 0;

            int x, y, z;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;
            z = 35;
            if (bufP[x] == '^')
            {
                x++;
                z--;
            }

            n = x;

            for (; n < x + z; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            Problem = ParseNameFields(FUllName_b, 2, '$');

            return Problem;
        }

        public static int ParseOHTrackTwo(byte[] bufP, string bufS)
        {
            // OH track 2: the first four digits of the number become two letters. The dates after
            // '=' come in two layouts that a three-byte shift brings to the same positions. The
            // expiry keeps the last day of its month.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            int Len2 = To_ASCII_Str(DLNumber_b).Length;

            // Switch the first 4 digits into 2 letters
            bufx[0] = DLNumber_b[0];
            // Example "0102345678": "01" gives 'A', "02" gives 'B', and the shift by two yields
            // "AB345678".
            bufx[1] = DLNumber_b[1];
            bufx[2] = NULL;
            int interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            bufx[0] = DLNumber_b[2];
            bufx[1] = DLNumber_b[3];
            bufx[2] = NULL;
            int interpretedVal2 = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal2 += 64;
            DLNumber_b[1] = (byte)interpretedVal2;

            i = 2;
            // Moves the characters from index 4 on two places left, including the terminator at
            // Len2.
            for (i = 2; i < Len2; i++)
                DLNumber_b[i] = DLNumber_b[i + 2];

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // Find the location of the =
            n = bufS.IndexOf('=');

            Array.Copy(bufP, n, bufx, 0, 16);


            // If the three bytes after '=' are not all '0', the dates start right after '=' and
            // are moved three places right. Both layouts then read YY at 4-5, MM at 6-7, birth
            // year at 8-11 and MMDD at 12-15.
            if ((bufx[1] != '0') || (bufx[2] != '0') || (bufx[3] != '0'))
            {
                // The assignments go from the highest index down so no source byte is overwritten
                // before it is read.
                bufx[17] = NULL;
                bufx[16] = bufx[13];
                bufx[15] = bufx[12];
                bufx[14] = bufx[11];
                bufx[13] = bufx[10];
                bufx[12] = bufx[9];
                bufx[11] = bufx[8];
                bufx[10] = bufx[7];
                bufx[9] = bufx[6];
                bufx[8] = bufx[5];
                bufx[7] = bufx[4];
                bufx[6] = bufx[3];
                bufx[5] = bufx[2];
                bufx[4] = bufx[1];
                bufx[3] = bufx[0];
            }


            Swipe2Year[0] = bufx[4];
            Swipe2Year[1] = bufx[5];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufx[6];
            Swipe2Year[1] = bufx[7];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;


            DOBYear[0] = bufx[8];
            DOBYear[1] = bufx[9];
            DOBYear[2] = bufx[10];
            DOBYear[3] = bufx[11];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[12];
            DOBMonthDay[1] = bufx[13];
            DOBMonthDay[2] = bufx[14];
            DOBMonthDay[3] = bufx[15];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseVTTrackTwo(byte[] bufP, string bufS)
        {
            // VT track 2: the number is read as in the general layout. When its characters 0, 5
            // and 7 are all '0', it is replaced by the birth date YYYYMMDD. When the expiry month
            // is "00" the year and month get fixed digits instead of track data, and the expiry
            // day always comes from the birth day.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            if ((DLNumber_b[0] == '0') && (DLNumber_b[5] == '0') && (DLNumber_b[7] == '0'))
            {
                Expiration[0] = 0x32;
                Expiration[1] = 0x31;
                Expiration[2] = 0x30;
                Expiration[3] = 0x30;
                Expiration[4] = 0x30;
                Expiration[5] = 0x30;
            }

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date
            Array.Copy(bufP, n, bufx, 0, 20);

            // Month "00" selects the fixed digits; otherwise the year is converted and the month
            // copied without a check.
            if ((bufx[3] == '0') && (bufx[4] == '0'))
            {
                Expiration[0] = 0x32;
                Expiration[1] = 0x31;
                Expiration[2] = 0x30;
                Expiration[3] = 0x30;
                Expiration[4] = 0x30;
                Expiration[5] = 0x30;
            }
            else
            {
                Swipe2Year[0] = bufx[1];
                Swipe2Year[1] = bufx[2];
                Swipe2Year[2] = NULL;

                Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
                if (Problem == 1)
                    return Problem;

                Expiration[0] = Swipe4Year[0];
                Expiration[1] = Swipe4Year[1];
                Expiration[2] = Swipe4Year[2];
                Expiration[3] = Swipe4Year[3];
                Expiration[4] = bufx[3];
                Expiration[5] = bufx[4];
            }

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            // Example: number "012340506" has '0' at characters 0, 5 and 7, so with birth date
            // "19800315" the number becomes "19800315".
            if ((DLNumber_b[0] == '0') && (DLNumber_b[5] == '0') && (DLNumber_b[7] == '0'))
            {
                DLNumber_b[0] = DOBYear[0];
                DLNumber_b[1] = DOBYear[1];
                DLNumber_b[2] = DOBYear[2];
                DLNumber_b[3] = DOBYear[3];
                DLNumber_b[4] = DOBMonthDay[0];
                DLNumber_b[5] = DOBMonthDay[1];
                DLNumber_b[6] = DOBMonthDay[2];
                DLNumber_b[7] = DOBMonthDay[3];

                DLNumber_b[8] = NULL;
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);
            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParsePATrackOne(byte[] bufP)
        {
            // City and name are scanned as in ParseLATrackOne (no second-caret skip), and the
            // address as in ParseAAMVATrackOne. With '$' the name uses FieldOrder 0 (last first);
            // without it, FieldOrder 1 on spaces, so "FIRST MID LAST" gives first "FIRST", middle
            // "MID", last "LAST".
            Problem = 0;

            int x, y;
            int n = 0;

            byte[] FUllName_b = new byte[36];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];

            byte[] state = new byte[] { bufP[1], bufP[2], 0 };
            stateP_DL = To_ASCII_Str(state);

            // 092704 - try @P9268685 as input
            n = 3;

            for (; n < 16; n++)
            {
                if (bufP[n] != '^')
                    City_b[n - 3] = bufP[n];
                else
                {
                    City_b[n - 3] = 0;
                    break;
                }
            }

            if (n < 16)
                n++;
            else
                City_b[n - 3] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            x = n;

            n = x;

            for (; n < x + 35; n++)
            {
                if (bufP[n] != '^')
                    FUllName_b[n - x] = bufP[n];
                else
                {
                    FUllName_b[n - x] = NULL;
                    break;
                }
            }

            if (n < x + 35)
                n++;
            else
                FUllName_b[n - x] = NULL;

            y = n;

            n = y;

            for (; n < y + 34; n++)
            {
                if ((bufP[n] != '^') && (bufP[n] != '$') && (bufP[n] != '?'))
                    Address_b[n - y] = bufP[n];
                else
                {
                    if ((bufP[n] == '^') || (bufP[n] == '?'))
                    {
                        Address_b[n - y] = NULL;
                        break;
                    }
                    else
                    {
                        if ((bufP[n] == '$') && (bufP[n + 1] != '^') && (bufP[n + 1] != 0x20) && (bufP[n] != '?'))  // Don't insert a [$] if the next character is a [$] or [^]
                            Address_b[n - y] = 0x20;  // [$] - character for delimiting address fields - replace with space character
                        else
                        {
                            Address_b[n - y] = NULL;
                            break;
                        }
                    }
                }
            }

            if (n == y + 34)
                Address_b[n - y] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            // We will now filter through the full name string to see if there are any
            // [$] characters or just spaces. If there are any instances of [$] then we
            // the ParseNameFields function to use [$] as the delimiting character. If there
            // are not any instances of [$] then we will use the ParseNameFields function to
            // use the space character as the delimiting character.

            bool InstancesOfDollarSign = false;
            n = 0;

            for (; n < 35; n++)
            {
                if (FUllName_b[n] == '$')
                {
                    InstancesOfDollarSign = true;
                    break;
                }
                else if (FUllName_b[n] == NULL)
                    break;
            }

            if (InstancesOfDollarSign == true)
                Problem = ParseNameFields(FUllName_b, 0, '$');
            else
                Problem = ParseNameFields(FUllName_b, 1, ' ');

            return Problem;
        }

        public static int ParseMITrackTwo(byte[] bufP, string bufS)
        {
            // MI track 2: the number is kept whole and a leading letter, built from the two digits
            // after the birth MMDD, is put in front of it. The dates are read as in the general
            // layout with the expiry day taken from the birth day, and the month is copied without
            // a check. On a year that does not convert, it returns before dlP_DL is written.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            int interpretedVal;

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);


            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            // Shift the number right to make room for the leading letter
            DLNumber_b[14] = DLNumber_b[13];
            DLNumber_b[13] = DLNumber_b[12];
            DLNumber_b[12] = DLNumber_b[11];
            DLNumber_b[11] = DLNumber_b[10];
            DLNumber_b[10] = DLNumber_b[9];
            DLNumber_b[9] = DLNumber_b[8];
            DLNumber_b[8] = DLNumber_b[7];
            DLNumber_b[7] = DLNumber_b[6];
            DLNumber_b[6] = DLNumber_b[5];
            DLNumber_b[5] = DLNumber_b[4];
            DLNumber_b[4] = DLNumber_b[3];
            DLNumber_b[3] = DLNumber_b[2];
            DLNumber_b[2] = DLNumber_b[1];
            DLNumber_b[1] = DLNumber_b[0];
            // Every byte has moved one place right, and slot 0 holds a space until the letter is
            // known.
            DLNumber_b[0] = 0x20;

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date, DOB and Expiration dates
            Array.Copy(bufP, n, bufx, 0, 20);

            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
            {
                Expiration[0] = 0x00;
                return Problem;
            }

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];
            // The expiry month digits are copied as they are; only the year went through a check.
            Expiration[4] = bufx[3];
            Expiration[5] = bufx[4];

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;


            // Leading letter from the extra digits of track 2
            bufx[0] = bufx[14];
            // bufx[14] and bufx[15] are the two bytes after the birth MMDD; for example "12" gives
            // 'L', so number "1234567" becomes "L1234567".
            bufx[1] = bufx[15];
            bufx[2] = NULL;

            interpretedVal = Int32.Parse(To_ASCII_Str(bufx));
            interpretedVal += 64;
            DLNumber_b[0] = (byte)interpretedVal;

            dlP_DL = To_ASCII_Str(DLNumber_b);

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseMNTrackTwo(byte[] bufP, string bufS)
        {
            // MN track 2: i ends on the '=' that closes the number, so i == 19 means a
            // 12-character number and i == 20 a 13-character one. A 12-character number is shifted
            // right and gets a leading letter from the two bytes after the birth MMDD. A
            // 13-character number has its first two digits turned into the letter and gets the
            // byte after the birth MMDD appended.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];             // buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];
            // Holds the two leading digits of a 13-character number until the letter is built.
            byte[] ExtraData = new byte[2];


            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 25);


            // Copy the DL number and store in 
            for (i = 7; i < 21; i++)
            {
                if (bufx[i] != '=')
                    DLNumber_b[i - 7] = bufx[i];
                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            // Is there an extra character?
            if (i == 19)
            {
                // Shifts a 12-character number one place right, leaving a space placeholder at
                // slot 0 for the letter.
                DLNumber_b[14] = DLNumber_b[13];
                DLNumber_b[13] = DLNumber_b[12];
                DLNumber_b[12] = DLNumber_b[11];
                DLNumber_b[11] = DLNumber_b[10];
                DLNumber_b[10] = DLNumber_b[9];
                DLNumber_b[9] = DLNumber_b[8];
                DLNumber_b[8] = DLNumber_b[7];
                DLNumber_b[7] = DLNumber_b[6];
                DLNumber_b[6] = DLNumber_b[5];
                DLNumber_b[5] = DLNumber_b[4];
                DLNumber_b[4] = DLNumber_b[3];
                DLNumber_b[3] = DLNumber_b[2];
                DLNumber_b[2] = DLNumber_b[1];
                DLNumber_b[1] = DLNumber_b[0];
                DLNumber_b[0] = 0x20;
            }
            if (i == 20)
            {
                // Example 13-character "1234567890123": "12" is saved and "34567890123" moves to
                // index 1 after a placeholder space. Later 'L' replaces the space and the byte
                // after the birth MMDD is appended at index 12.
                ExtraData[0] = DLNumber_b[0];
                ExtraData[1] = DLNumber_b[1];
                DLNumber_b[0] = 0x20;
                DLNumber_b[1] = DLNumber_b[2];
                DLNumber_b[2] = DLNumber_b[3];
                DLNumber_b[3] = DLNumber_b[4];
                DLNumber_b[4] = DLNumber_b[5];
                DLNumber_b[5] = DLNumber_b[6];
                DLNumber_b[6] = DLNumber_b[7];
                DLNumber_b[7] = DLNumber_b[8];
                DLNumber_b[8] = DLNumber_b[9];
                DLNumber_b[9] = DLNumber_b[10];
                DLNumber_b[10] = DLNumber_b[11];
                DLNumber_b[11] = DLNumber_b[12];
                DLNumber_b[12] = DLNumber_b[13];
            }

            int interpretedVal;

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the expiration date, DOB and Expiration dates
            Array.Copy(bufP, n, bufx, 0, 20);

            // The 20 bytes copied from '=' reach index 14, which the 12-character case needs.
            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
            {
                Expiration[0] = 0x00;
                return Problem;
            }

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];
            Expiration[4] = bufx[3];
            Expiration[5] = bufx[4];

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            // incorporate extra characters from track 2
            if (i == 19)
            {
                // For a 12-character number the letter code is the two bytes after the birth MMDD.
                bufx[0] = bufx[13];
                bufx[1] = bufx[14];
                bufx[2] = NULL;
            }
            if (i == 20)
            {
                // For a 13-character number the letter code is the two saved digits, and the byte
                // after the birth MMDD is appended to the number.
                bufx[0] = ExtraData[0];
                bufx[1] = ExtraData[1];
                bufx[2] = NULL;
                DLNumber_b[12] = bufx[13];
                DLNumber_b[13] = NULL;
            }
            string l_bufx = To_ASCII_Str(bufx);
            interpretedVal = 0;
            interpretedVal = Int32.Parse(l_bufx);
            interpretedVal += 64;
            // Adding 64 maps the two-digit code to a letter, as in the other parsers.
            DLNumber_b[0] = (byte)interpretedVal;

            dlP_DL = To_ASCII_Str(DLNumber_b);

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseMNTrack3Long(byte[] bufP)
        {
            // 29-character MN track 3 at fixed offsets: zip is nine bytes at 4-12, class one byte
            // at 13, restriction one byte at 15, sex at 17, height two bytes at 19-20, weight
            // 21-23, eyes 25-27. Hair and endorsements are not read, so they keep the "" from
            // ParseDL's reset. A missing zip or sex makes the result 1.
            Problem = 0;

            byte[] Zip_b = new byte[11];
            byte[] Class_b = new byte[3];
            byte[] Restrictions_b = new byte[11];
            byte[] SexP_b = new byte[2];
            byte[] Height_b = new byte[4];
            byte[] Weight_b = new byte[4];
            byte[] Eye_b = new byte[4];

            // The same presence test as the general parser: the first byte must be printable and
            // not a space.
            if ((bufP[4] > 32) && (bufP[4] < 126))
            {
                Zip_b[0] = bufP[4];
                Zip_b[1] = bufP[5];
                Zip_b[2] = bufP[6];
                Zip_b[3] = bufP[7];
                Zip_b[4] = bufP[8];
                Zip_b[5] = bufP[9];
                Zip_b[6] = bufP[10];
                Zip_b[7] = bufP[11];
                Zip_b[8] = bufP[12];
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
            }
            else
            {
                Zip_b[0] = NULL;
                Zip_b[1] = NULL;
                Zip_b[2] = NULL;
                Zip_b[3] = NULL;
                Zip_b[4] = NULL;
                Zip_b[5] = NULL;
                Zip_b[6] = NULL;
                Zip_b[7] = NULL;
                Zip_b[8] = NULL;
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
                Problem = 1;
            }

            if ((bufP[13] > 32) && (bufP[13] < 126))
            {
                Class_b[0] = bufP[13];
                Class_b[1] = NULL;
            }
            else
            {
                Class_b[0] = NULL;
                Class_b[1] = NULL;
                Class_b[2] = NULL;
            }

            if ((bufP[15] > 32) && (bufP[15] < 126))
            {
                Restrictions_b[0] = bufP[15];
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }
            else
            {
                Restrictions_b[0] = NULL;
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }

            // Sex mapping as elsewhere: 'M' and 'F' kept, '1' to 'M', '2' to 'F', anything else
            // empty with result 1.
            if ((bufP[17] == 0x4D) || (bufP[17] == 0x46))
                SexP_b[0] = bufP[17];
            else if (bufP[17] == 0x31)
                SexP_b[0] = 0x4D;  // 'M'
            else if (bufP[17] == 0x32)
                SexP_b[0] = 0x46;  // 'F'
            else
            {
                SexP_b[0] = NULL;
                Problem = 1;
            }

            SexP_b[1] = NULL;

            if ( bufP[19] > 32 && bufP[19] < 126)
            {
                Height_b[0] = bufP[19];
                Height_b[1] = bufP[20];
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }
            else
            {
                Height_b[0] = NULL;
                Height_b[1] = NULL;
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }

            if ((bufP[21] > 32) && (bufP[21] < 126))
            {
                Weight_b[0] = bufP[21];
                Weight_b[1] = bufP[22];
                Weight_b[2] = bufP[23];
                Weight_b[3] = NULL;
            }
            else
            {
                Weight_b[0] = NULL;
                Weight_b[1] = NULL;
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }

            if ((bufP[25] > 32) && (bufP[25] < 126))
            {
                Eye_b[0] = bufP[25];
                Eye_b[1] = bufP[26];
                Eye_b[2] = bufP[27];
                Eye_b[3] = NULL;
            }
            else
            {
                Eye_b[0] = NULL;
                Eye_b[1] = NULL;
                Eye_b[2] = NULL;
                Eye_b[3] = NULL;
            }

            // The values are trimmed after conversion, as in the general parser.
            zipP_DL = To_ASCII_Str(Zip_b);
            ClassP_DL = To_ASCII_Str(Class_b);
            RestrictionsP_DL = To_ASCII_Str(Restrictions_b);
            SexP_DL = To_ASCII_Str(SexP_b);
            HeightP_DL = To_ASCII_Str(Height_b);
            WeightP_DL = To_ASCII_Str(Weight_b);
            EyeP_DL = To_ASCII_Str(Eye_b);

            // Remove any trailing spaces
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            SexP_DL = SexP_DL.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            EyeP_DL = EyeP_DL.Trim();

            return Problem;
        }

        public static int ParseMNTrack3Short(byte[] bufP)
        {
            // 25-character MN track 3: zip is five bytes at 4-8, class at 9, restriction at 11,
            // sex at 13, height 15-16, weight 17-19, eyes 21-23. The presence test, sex mapping
            // and trimming are the same as in the long form, and hair and endorsements are not
            // read.
            Problem = 0;

            byte[] Zip_b = new byte[11];
            byte[] Class_b = new byte[3];
            byte[] Restrictions_b = new byte[11];
            byte[] SexP_b = new byte[2];
            byte[] Height_b = new byte[4];
            byte[] Weight_b = new byte[4];
            byte[] Eye_b = new byte[4];

            if ((bufP[4] > 32) && (bufP[4] < 126))
            {
                Zip_b[0] = bufP[4];
                Zip_b[1] = bufP[5];
                Zip_b[2] = bufP[6];
                Zip_b[3] = bufP[7];
                Zip_b[4] = bufP[8];
                Zip_b[5] = NULL;
                Zip_b[6] = NULL;
                Zip_b[7] = NULL;
                Zip_b[8] = NULL;
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
            }
            else
            {
                Zip_b[0] = NULL;
                Zip_b[1] = NULL;
                Zip_b[2] = NULL;
                Zip_b[3] = NULL;
                Zip_b[4] = NULL;
                Zip_b[5] = NULL;
                Zip_b[6] = NULL;
                Zip_b[7] = NULL;
                Zip_b[8] = NULL;
                Zip_b[9] = NULL;
                Zip_b[10] = NULL;
                Problem = 1;
            }

            if ((bufP[9] > 32) && (bufP[9] < 126))
            {
                Class_b[0] = bufP[9];
                Class_b[1] = NULL;
                Class_b[2] = NULL;
            }
            else
            {
                Class_b[0] = NULL;
                Class_b[1] = NULL;
                Class_b[2] = NULL;
            }

            if ((bufP[11] > 32) && (bufP[11] < 126))
            {
                Restrictions_b[0] = bufP[11];
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }
            else
            {
                Restrictions_b[0] = NULL;
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }

            // Sex byte 13, mapped as in the long form.
            if ((bufP[13] == 0x4D) || (bufP[13] == 0x46))
                SexP_b[0] = bufP[13];
            else if (bufP[13] == 0x31)
                SexP_b[0] = 0x4D;  // 'M'
            else if (bufP[13] == 0x32)
                SexP_b[0] = 0x46;  // 'F'
            else
            {
                SexP_b[0] = NULL;
                Problem = 1;
            }

            SexP_b[1] = NULL;

            if ((bufP[15] > 32) && (bufP[15] < 126))
            {
                Height_b[0] = bufP[15];
                Height_b[1] = bufP[16];
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }
            else
            {
                Height_b[0] = NULL;
                Height_b[1] = NULL;
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }

            if ((bufP[17] > 32) && (bufP[17] < 126))
            {
                Weight_b[0] = bufP[17];
                Weight_b[1] = bufP[18];
                Weight_b[2] = bufP[19];
                Weight_b[3] = NULL;
            }
            else
            {
                Weight_b[0] = NULL;
                Weight_b[1] = NULL;
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }

            if ((bufP[21] > 32) && (bufP[21] < 126))
            {
                Eye_b[0] = bufP[21];
                Eye_b[1] = bufP[22];
                Eye_b[2] = bufP[23];
                Eye_b[3] = NULL;
            }
            else
            {
                Eye_b[0] = NULL;
                Eye_b[1] = NULL;
                Eye_b[2] = NULL;
                Eye_b[3] = NULL;
            }

            zipP_DL = To_ASCII_Str(Zip_b);
            ClassP_DL = To_ASCII_Str(Class_b);
            RestrictionsP_DL = To_ASCII_Str(Restrictions_b);
            SexP_DL = To_ASCII_Str(SexP_b);
            HeightP_DL = To_ASCII_Str(Height_b);
            WeightP_DL = To_ASCII_Str(Weight_b);
            EyeP_DL = To_ASCII_Str(Eye_b);

            // Remove any trailing spaces
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            SexP_DL = SexP_DL.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            EyeP_DL = EyeP_DL.Trim();

            return Problem;
        }

        public static int ParseCA6bitTrackOne(byte[] bufP)
        {
            // Six-bit CA track 1 read at fixed offsets without separators: first name from byte 2
            // to the first space, the next two space-separated words as the last name, the address
            // at bytes 60-87 and the city at bytes 89-101. The state is always "CA" and the method
            // always returns 0.
            Problem = 0;

            int i = 0;
            int SpaceCt = 0;
            int SpaceIndex = 0;

            byte[] fnP_b = new byte[20];
            byte[] lnP_b = new byte[20];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];
            byte[] state = new byte[3];

            i = 0;

            state[0] = 0x43;  // [C]
            state[1] = 0x41;  // [A]
            state[2] = NULL;

            // Get state from track 1 -  Always [CA]
            stateP_DL = To_ASCII_Str(state);

            // Get the City
            for (i = 89; i < 102; i++)
            {
                // The thirteen city bytes are copied as they are, trailing spaces included.
                City_b[i - 89] = bufP[i];
            }

            // i is 102 here, so index 13 gets the terminator.
            City_b[i - 89] = NULL;

            cityP_DL = To_ASCII_Str(City_b);

            // Get First Name
            for (i = 2; i < 30; i++)
            {
                // Each byte is copied before the space test and is overwritten by the terminator
                // when it is the space. SpaceIndex keeps that position for the next loop. If no
                // space appears before byte 30, SpaceIndex stays 0 and the last name starts at
                // byte 1.
                fnP_b[i - 2] = bufP[i];
                if (bufP[i] == 32)
                {
                    fnP_b[i - 2] = NULL;
                    SpaceIndex = i;
                    break;
                }
            }

            firstnameP_DL = To_ASCII_Str(fnP_b);

            // Get Last Name
            for (i = (SpaceIndex + 1); i < 30; i++)
            {
                lnP_b[i - (SpaceIndex + 1)] = bufP[i];
                if (bufP[i] == 32)
                {
                    // The first space after the first name is kept inside the last name and the
                    // second one ends it; for example "FIRST MID LAST REST" gives last name "MID
                    // LAST".
                    SpaceCt++;

                    if (SpaceCt == 2)
                    {
                        lnP_b[i - (SpaceIndex + 1)] = NULL;
                        break;
                    }
                }
            }

            lastnameP_DL = To_ASCII_Str(lnP_b);

            // Get Address
            for (i = 60; i < 88; i++)
            {
                Address_b[i - 60] = bufP[i];
            }

            // Address_b[28] is already zero from allocation, so the address is the 28 bytes at
            // 60-87, spaces included.
            Address_b[29] = NULL;

            addrP_DL = To_ASCII_Str(Address_b);

            return Problem;
        }

        public static int ParseCA6bitTrackTwo(byte[] bufP, string bufS)
        {
            // Six-bit CA track 2: the number runs from index 7 up to '=' within the 20 copied
            // bytes. The dates come from fixed offsets of bufP: expiry year 18-19, month 20-21,
            // birth year 23-26, birth MMDD 27-30. The expiry day stays the last day of the month.
            Problem = 0;

            int i = 0;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];		// Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the leading ; and first 4 bytes - for AAMVA standard format
            Array.Copy(bufP, 0, bufx, 0, 20);

            // Copy the DL number and store in 
            for (i = 7; i < 22; i++)
            {
                // Bytes 20 and 21 of bufx are zero because only 20 bytes were copied, so a number
                // without '=' is terminated there at the latest.
                if (bufx[i] != '=')
                {
                    DLNumber_b[i - 7] = bufx[i];
                }

                if (bufx[i] == '=')
                {
                    DLNumber_b[i - 7] = NULL;
                    break;
                }
            }

            dlP_DL = To_ASCII_Str(DLNumber_b);

            // The dates are read from bufP at fixed positions, not relative to '='.
            Swipe2Year[0] = bufP[18];
            Swipe2Year[1] = bufP[19];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            Swipe2Year[0] = bufP[20];
            Swipe2Year[1] = bufP[21];
            Swipe2Year[2] = NULL;

            Problem = ConvertMM_2_MMDD(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[4] = Swipe4Year[0];
            Expiration[5] = Swipe4Year[1];
            Expiration[6] = Swipe4Year[2];
            Expiration[7] = Swipe4Year[3];
            Expiration[8] = 0;

            DOBYear[0] = bufP[23];
            DOBYear[1] = bufP[24];
            DOBYear[2] = bufP[25];
            DOBYear[3] = bufP[26];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufP[27];
            DOBMonthDay[1] = bufP[28];
            DOBMonthDay[2] = bufP[29];
            DOBMonthDay[3] = bufP[30];
            DOBMonthDay[4] = 0;

            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }

        public static int ParseCA6bitTrackThree(byte[] bufP)
        {
            // Six-bit CA track 3 at fixed offsets: class 2-3, endorsements 6-9, zip 11-15, sex 20,
            // hair 21-23, eyes 24-26, height 27-29, weight 30-32, restrictions 33-42. A field
            // counts as blank only when its test byte is a space; any other byte is copied. Only
            // an unknown sex code returns 1, and nothing is trimmed.
            Problem = 0;

            byte[] Zip_b = new byte[11];
            byte[] Class_b = new byte[3];
            byte[] Restrictions_b = new byte[11];
            byte[] Endorsement_b = new byte[5];
            byte[] SexP_b = new byte[2];
            byte[] Height_b = new byte[4];
            byte[] Weight_b = new byte[4];
            byte[] Hair_b = new byte[4];
            byte[] Eye_b = new byte[4];

            int i = 0;

            // Pull out the ZIP
            for (i = 11; i < 16; i++)
            {
                Zip_b[i - 11] = bufP[i];
            }


            // The zip is always five bytes with no presence test, so blank positions come through
            // as spaces.
            Zip_b[5] = NULL;

            if (bufP[2] != 0x20)
            {
                Class_b[0] = bufP[2];
                Class_b[1] = bufP[3];
                Class_b[2] = NULL;
            }
            else
            {
                Class_b[0] = NULL;
                Class_b[1] = NULL;
                Class_b[2] = NULL;
            }

            if (bufP[33] != 0x20)
            {
                Restrictions_b[0] = bufP[33];
                Restrictions_b[1] = bufP[34];
                Restrictions_b[2] = bufP[35];
                Restrictions_b[3] = bufP[36];
                Restrictions_b[4] = bufP[37];
                Restrictions_b[5] = bufP[38];
                Restrictions_b[6] = bufP[39];
                Restrictions_b[7] = bufP[40];
                Restrictions_b[8] = bufP[41];
                Restrictions_b[9] = bufP[42];
                Restrictions_b[10] = NULL;
            }
            else
            {
                Restrictions_b[0] = NULL;
                Restrictions_b[1] = NULL;
                Restrictions_b[2] = NULL;
                Restrictions_b[3] = NULL;
                Restrictions_b[4] = NULL;
                Restrictions_b[5] = NULL;
                Restrictions_b[6] = NULL;
                Restrictions_b[7] = NULL;
                Restrictions_b[8] = NULL;
                Restrictions_b[9] = NULL;
                Restrictions_b[10] = NULL;
            }

            if (bufP[5] != 0x20)
            {
                Endorsement_b[0] = bufP[6];
                Endorsement_b[1] = bufP[7];
                Endorsement_b[2] = bufP[8];
                Endorsement_b[3] = bufP[9];
                Endorsement_b[4] = NULL;

            }
            else
            {
                Endorsement_b[0] = NULL;
                Endorsement_b[1] = NULL;
                Endorsement_b[2] = NULL;
                Endorsement_b[3] = NULL;
                Endorsement_b[4] = NULL;
            }

            // Sex byte 20, mapped as in the other track 3 parsers.
            if ((bufP[20] == 0x4D) || (bufP[20] == 0x46))
                SexP_b[0] = bufP[20];
            else if (bufP[20] == 0x31)
                SexP_b[0] = 0x4D;  // 'M'
            else if (bufP[20] == 0x32)
                SexP_b[0] = 0x46;  // 'F'
            else
            {
                SexP_b[0] = NULL;
                Problem = 1;
            }

            SexP_b[1] = NULL;

            if (bufP[27] != 0x20)
            {
                Height_b[0] = bufP[27];
                Height_b[1] = bufP[28];
                Height_b[2] = bufP[29];
                Height_b[3] = NULL;
            }
            else
            {
                Height_b[0] = NULL;
                Height_b[1] = NULL;
                Height_b[2] = NULL;
                Height_b[3] = NULL;
            }

            if (bufP[30] != 0x20)
            {
                Weight_b[0] = bufP[30];
                Weight_b[1] = bufP[31];
                Weight_b[2] = bufP[32];
                Weight_b[3] = NULL;
            }
            else
            {
                Weight_b[0] = NULL;
                Weight_b[1] = NULL;
                Weight_b[2] = NULL;
                Weight_b[3] = NULL;
            }

            if (bufP[21] != 0x20)
            {
                Hair_b[0] = bufP[21];
                Hair_b[1] = bufP[22];
                Hair_b[2] = bufP[23];
                Hair_b[3] = NULL;
            }
            else
            {
                Hair_b[0] = NULL;
                Hair_b[1] = NULL;
                Hair_b[2] = NULL;
                Hair_b[3] = NULL;
            }

            if (bufP[24] != 0x20)
            {
                Eye_b[0] = bufP[24];
                Eye_b[1] = bufP[25];
                Eye_b[2] = bufP[26];
                Eye_b[3] = NULL;
            }
            else
            {
                Eye_b[0] = NULL;
                Eye_b[1] = NULL;
                Eye_b[2] = NULL;
                Eye_b[3] = NULL;
            }

            zipP_DL = To_ASCII_Str(Zip_b);
            ClassP_DL = To_ASCII_Str(Class_b);
            EndorsementsP_DL = To_ASCII_Str(Endorsement_b);
            RestrictionsP_DL = To_ASCII_Str(Restrictions_b);
            SexP_DL = To_ASCII_Str(SexP_b);
            HeightP_DL = To_ASCII_Str(Height_b);
            WeightP_DL = To_ASCII_Str(Weight_b);
            HairP_DL = To_ASCII_Str(Hair_b);
            EyeP_DL = To_ASCII_Str(Eye_b);

            return Problem;
        }

        // Ontario health card track 1
        public static int ParseOntarioHealthTrackOne(byte[] bufP)
        {
            // Ontario health card track 1: the number runs from byte 8 to '^', and the name runs
            // to the next '^' with '/' turned into spaces. Relative to that caret at i: expiry
            // year i+1..i+2, expiry month i+3..i+4, sex i+8, birth year i+9..i+12, birth MMDD
            // i+13..i+16. The expiry day comes from the birth day. It writes the number, date and
            // sex fields and returns ParseNameFields' result (FieldOrder 2, space delimiter).
            Problem = 0;
            int i;
            int Centinal = 0;

            byte[] FUllName_b = new byte[60];
            byte[] Swipe2Year = new byte[10];       // Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];       // Hold the 4 byte number year

            byte[] FUllName_b1 = new byte[36];
            byte[] DNum_b1 = new byte[15];
            byte[] Exp_b = new byte[9];
            byte[] DOBYY = new byte[5];
            byte[] DOBMMDD_b = new byte[5];

            byte[] SexP_b = new byte[2];

            // The track must start with '%'; otherwise nothing is written and 1 is returned.
            if (To_ASCII_Str(bufP).StartsWith("%") != true)
            {
                Problem = 1;
                return Problem;
            }

            // FUllName_b is a 55-byte scratch copy used for the number and the expiry month; the
            // name itself is read from bufP.
            Array.Copy(bufP, 0, FUllName_b, 0, 55);

            // Get out the number
            for (i = 8; i < 19; i++)
            {
                // The number ends at '^' or after 10 characters, indices 8-18.
                if (FUllName_b[i] != 94)//'^'
                    DNum_b1[i - 8] = FUllName_b[i];
                if (FUllName_b[i] == 94)//'^'
                {
                    DNum_b1[i - 8] = NULL;
                    break;
                }
            }

            // Steps past the caret; when none was found, i is 19 and index 11 gets the terminator.
            if (i <= 18)
                i++;
            else
                DNum_b1[i - 8] = NULL;

            Centinal = i;

            // Parse out Name
            for (i = Centinal; i < Centinal + 35; i++)
            {
                // Each byte is copied first and a '/' is then overwritten with a space, so
                // "LAST/FIRST" becomes "LAST FIRST" and splits on the space.
                if (bufP[i] != 94)//'^'
                    FUllName_b1[i - Centinal] = bufP[i];
                else
                {
                    FUllName_b1[i - Centinal] = NULL;
                    break;
                }
                if (bufP[i] == 47)//'/'
                    FUllName_b1[i - Centinal] = 32;//' '
            }


            // The name must end with '^' within 35 bytes; otherwise 1 is returned with no dates or
            // names written.
            if (bufP[i] == 94)//'^'
            {
                DOBYY[0] = bufP[i + 9];
                DOBYY[1] = bufP[i + 10];
                DOBYY[2] = bufP[i + 11];
                DOBYY[3] = bufP[i + 12];
                DOBYY[4] = 0;

                DOBMMDD_b[0] = bufP[i + 13];
                DOBMMDD_b[1] = bufP[i + 14];
                DOBMMDD_b[2] = bufP[i + 15];
                DOBMMDD_b[3] = bufP[i + 16];
                DOBMMDD_b[4] = 0;

                // The expiry month comes from the scratch copy, which holds the same bytes as bufP
                // at these positions.
                Exp_b[4] = FUllName_b[i + 3];
                Exp_b[5] = FUllName_b[i + 4];
                Exp_b[6] = DOBMMDD_b[2];
                Exp_b[7] = DOBMMDD_b[3];
                Exp_b[8] = 0;

                Swipe2Year[0] = bufP[i + 1];
                Swipe2Year[1] = bufP[i + 2];
                Swipe2Year[2] = NULL;

                Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
                if (Problem == 1)
                    return Problem;

                Exp_b[0] = Swipe4Year[0];
                Exp_b[1] = Swipe4Year[1];
                Exp_b[2] = Swipe4Year[2];
                Exp_b[3] = Swipe4Year[3];
            }
            else
            {
                Problem = 1;
                return Problem;
            }


            // The same sex mapping as the track 3 parsers, except that an unknown value leaves
            // SexP_DL empty without changing the status.
            if ((bufP[i + 8] == 77) || (bufP[i + 8] == 70))
                SexP_b[0] = bufP[i + 8];
            else if (bufP[i + 8] == 49)//'1'
                SexP_b[0] = 77;//'M'
            else if (bufP[i + 8] == 50)//'2'
                SexP_b[0] = 70;//'F'
            else
                SexP_b[0] = NULL;

            SexP_b[1] = NULL;

            // Extract Name Out
            Problem = ParseNameFields(FUllName_b1, 2, ' ');

            // These fields are written after ParseNameFields, whatever it returned.
            dlP_DL = To_ASCII_Str(DNum_b1);
            expP_DL = To_ASCII_Str(Exp_b);
            dobMMDDP_DL = To_ASCII_Str(DOBMMDD_b);
            dobyearP_DL = To_ASCII_Str(DOBYY);
            SexP_DL = To_ASCII_Str(SexP_b);

            return Problem;
        }

        public static int ParseCCTrackOne(byte[] bufP)
        {
            // Card track 1: the name sits between the first and second '^' as "LAST/FIRST".
            // Example "%B...^LAST/FIRST^..." gives lastname_CC "LAST" and firstname_CC "FIRST". It
            // returns 1 when there is no '^' or no '/'.
            Problem = 0;

            byte[] FUllName_b1 = new byte[45];
            byte[] FUllName_b2 = new byte[45];

            int i;
            int n = 0;

            byte[] FirstName_CC = new byte[25];
            byte[] LastName_CC = new byte[25];

            // The first '^' ends the card number and starts the name.
            i = (To_ASCII_Str(bufP)).IndexOf('^');
            if (i == -1)
            {
                Problem = 1;
                return Problem;
            }

            // The 40 bytes after the first caret hold the name and the caret that ends it.
            System.Array.Copy(bufP, i + 1, FUllName_b1, 0, 40);

            String str;
            str = To_ASCII_Str(FUllName_b1);

            i = str.IndexOf('/');
            if (i == -1)
            {
                Problem = 1;
                return Problem;
            }

            // n is the position of the caret that ends the name within FUllName_b1.
            n = str.IndexOf('^');

            // The i bytes before '/' are the last name.
            System.Array.Copy(FUllName_b1, 0, LastName_CC, 0, i);
            // Copies n - i bytes from just after '/', ending on the closing caret, whose new
            // position gives the first-name length. Example "LAST/FIRST^": i = 4 and n = 10, so
            // the six bytes "FIRST^" are copied and the first name is "FIRST".
            System.Array.Copy(FUllName_b1, (i + 1), FUllName_b2, 0, (n - i));
            str = To_ASCII_Str(FUllName_b2);

            n = str.IndexOf('^');
            System.Array.Copy(FUllName_b2, 0, FirstName_CC, 0, n);
            firstname_CC = To_ASCII_Str(FirstName_CC);
            lastname_CC = To_ASCII_Str(LastName_CC);
            return Problem;
        }

        // track 2
        public static int ParseCCTrackTwo(byte[] bufP, string bufS)
        {
            // Card track 2: the card number is read from index 1 up to '=', at most 16 digits, and
            // the four bytes after '=' are split into two pairs. It returns 1 only when the track
            // does not start with ';'.
            Problem = 0;

            int i = 0;
            int n;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] PAN = new byte[17];
            byte[] DateExp = new byte[4];
            byte[] EXPMONTH = new byte[3];
            byte[] EXPYEAR = new byte[3];


            // Verify buffer bufS holds valid track 2
            if (!bufS.StartsWith(";"))
            {
                Problem = 1;
                return Problem;
            }

            Array.Copy(bufP, 0, bufx, 0, 25);

            // Copy the card number and store in 
            for (i = 1; i < 17; i++)
            {
                // A 16-digit number fills PAN[0..15], and PAN[16] stays zero as the terminator.
                if (bufx[i] != '=')
                    PAN[i - 1] = bufx[i];
                if (bufx[i] == '=')
                {
                    PAN[i - 1] = NULL;
                    break;
                }
            }

            PAN_CC = To_ASCII_Str(PAN);

            // Find the location of the =
            n = bufS.IndexOf('=');

            // Strip-off the Expiration date
            Array.Copy(bufP, n + 1, DateExp, 0, 4);
            // The first two bytes after '=' go through EXPMONTH and the next two through EXPYEAR.
            EXPMONTH[0] = DateExp[0];
            EXPMONTH[1] = DateExp[1];
            EXPMONTH[2] = NULL;

            EXPYEAR[0] = DateExp[2];
            EXPYEAR[1] = DateExp[3];
            EXPYEAR[2] = NULL;

            // EXPYY_CC receives the EXPMONTH pair (bytes 1-2 after the '=' position) and EXPMM_CC
            // the EXPYEAR pair (bytes 3-4).
            EXPYY_CC = To_ASCII_Str(EXPMONTH);
            EXPMM_CC = To_ASCII_Str(EXPYEAR);

            return Problem;
        }

        // track 1
        public static int ParseNFTrackOne(byte[] bufP)
        {
            // NF track 1 at mostly fixed offsets: state at 1-2, city the 13 bytes 3-15, last name
            // from byte 16 to a space, first name after the first '/' to a space, the rest of that
            // 16-byte window as the middle name, and the address from index n + 16 (n being the
            // '/') up to '?'. It returns 1 only when there is no '/'.
            Problem = 0;

            byte[] FUllName_b1 = new byte[45];
            byte[] FUllName_b2 = new byte[45];

            int i = 0;

            byte[] FirstName_b = new byte[20];
            byte[] MidName_b = new byte[20];
            byte[] Address_b = new byte[35];
            byte[] City_b = new byte[14];
            byte[] state = new byte[3];

            string tmppbufP;

            // A text copy of the whole track, used only to find '/'.
            tmppbufP = To_ASCII_Str(bufP);

            state[0] = bufP[1];
            state[1] = bufP[2];
            state[2] = 0;

            // Get the state
            stateP_DL = To_ASCII_Str(state);

            // Get the City
            for (i = 3; i < 16; i++)
            {
                // The city is copied whole with its padding; City_b[13] stays zero.
                City_b[i - 3] = bufP[i];
            }

            cityP_DL = To_ASCII_Str(City_b);

            // Get the Last Name
            for (i = 16; i < 55; i++)
            {
                // The last name runs from byte 16 to the first space, at most 39 bytes.
                if (bufP[i] != 0x20)
                    FUllName_b2[i - 16] = bufP[i];
                else
                {
                    FUllName_b2[i - 16] = 0;
                    break;
                }
            }

            lastnameP_DL = To_ASCII_Str(FUllName_b2);

            // Get Out the First Name
            int n = tmppbufP.IndexOf('/');

            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }

            // The 16 bytes after '/' hold the first and middle names.
            System.Array.Copy(bufP, n + 1, FUllName_b1, 0, 16);

            for (i = 0; i < 16; i++)
            {
                if (FUllName_b1[i] != 0x20)
                    FirstName_b[i] = FUllName_b1[i];
                else
                {
                    FirstName_b[i] = 0;
                    break;
                }
            }

            firstnameP_DL = To_ASCII_Str(FirstName_b);

            // Get Out the Middle Name
            int space = To_ASCII_Str(FUllName_b1).IndexOf(' ');
            // i is the index of the space that ended the first name. The middle-name copy starts
            // at that space and runs to the end of the 16-byte window, so midnameP_DL begins with
            // a space character.
            if (space != -1)
                System.Array.Copy(FUllName_b1, space, MidName_b, 0, 16 - i);

            midnameP_DL = To_ASCII_Str(MidName_b);

            // Get the Address
            // Copy the Address to a temporary buffer
            System.Array.Copy(bufP, n + 16, FUllName_b1, 0, 25);

            // The address is at most 25 bytes and ends at '?'.
            for (i = 0; i < 25; i++)
            {
                if (FUllName_b1[i] != 63)  // 063 is '?'
                    Address_b[i] = FUllName_b1[i];
                else
                {
                    Address_b[i] = 0;
                    break;
                }
            }

            addrP_DL = To_ASCII_Str(Address_b);

            return Problem;
        }

        public static int ParseNFTrackTwo(byte[] bufP, string bufS)
        {
            // NF track 2: after '=' come YY, MM, the birth year and the birth MMDD, and the expiry
            // is year, month and birth day. The number is built rather than read: the last two
            // year digits and MMDD of the birth date, then track bytes 14-19. Example: birth
            // "19800315" gives "800315" followed by those six bytes.
            Problem = 0;

            int n;

            byte[] bufx = new byte[30];				// buffer to receive track 2 data
            byte[] Swipe2Year = new byte[10];		// Hold the 2 byte number year
            byte[] Swipe4Year = new byte[10];		// Hold the 4 byte number year
            byte[] DLNumber_b = new byte[15];
            byte[] Expiration = new byte[9];
            byte[] DOBYear = new byte[5];
            byte[] DOBMonthDay = new byte[5];

            // Find the location of the =
            n = bufS.IndexOf('=');
            if (n == -1)
            {
                Problem = 1;
                return Problem;
            }

            // Strip-off the DOB and Expiration dates
            Array.Copy(bufP, n, bufx, 0, 17);

            DOBYear[0] = bufx[5];
            DOBYear[1] = bufx[6];
            DOBYear[2] = bufx[7];
            DOBYear[3] = bufx[8];
            DOBYear[4] = 0;

            DOBMonthDay[0] = bufx[9];
            DOBMonthDay[1] = bufx[10];
            DOBMonthDay[2] = bufx[11];
            DOBMonthDay[3] = bufx[12];
            DOBMonthDay[4] = 0;

            // The expiry month is copied without a check; only the year is validated.
            Expiration[4] = bufx[3];
            Expiration[5] = bufx[4];
            Expiration[6] = DOBMonthDay[2];
            Expiration[7] = DOBMonthDay[3];
            Expiration[8] = 0;

            Swipe2Year[0] = bufx[1];
            Swipe2Year[1] = bufx[2];
            Swipe2Year[2] = NULL;

            Problem = ConvertYY_2_YYYY(Swipe2Year, Swipe4Year);
            if (Problem == 1)
                return Problem;

            Expiration[0] = Swipe4Year[0];
            Expiration[1] = Swipe4Year[1];
            Expiration[2] = Swipe4Year[2];
            Expiration[3] = Swipe4Year[3];

            // Build the number from the DOB and track bytes 14 - 19
            DLNumber_b[0] = DOBYear[2];
            // Uses the birth fields read above, so the number depends on the '=' position even
            // though its last six bytes come from fixed offsets.
            DLNumber_b[1] = DOBYear[3];
            DLNumber_b[2] = DOBMonthDay[0];
            DLNumber_b[3] = DOBMonthDay[1];
            DLNumber_b[4] = DOBMonthDay[2];
            DLNumber_b[5] = DOBMonthDay[3];
            DLNumber_b[6] = bufP[14];
            DLNumber_b[7] = bufP[15];
            DLNumber_b[8] = bufP[16];
            DLNumber_b[9] = bufP[17];
            DLNumber_b[10] = bufP[18];
            DLNumber_b[11] = bufP[19];
            DLNumber_b[12] = NULL;

            dlP_DL = To_ASCII_Str(DLNumber_b);
            expP_DL = To_ASCII_Str(Expiration);
            dobMMDDP_DL = To_ASCII_Str(DOBMonthDay);
            dobyearP_DL = To_ASCII_Str(DOBYear);

            return Problem;
        }


        /// <summary>
        /// Classifies a track 2 prefix without parsing. It returns 0 for licence layouts that
        /// ParseDL handles, 2 for ";34" and ";37", 3 for ";4", 4 for ";51" to ";55", 6 for the
        /// listed licence prefixes that ParseDL skips, 5 for anything else (";6011" included), and
        /// 1 whenever the text is shorter than 10 characters. It writes the shared Problem field,
        /// replacing whatever status it held.
        /// </summary>
        public static int Check_Valid_DL_swipe(byte[] buf2_b)
        {
            // Starts at 5 so an unmatched prefix reports 5; the tests run in order and a later
            // match overrides an earlier one.
            Problem = 5;

            // Reading stops at the first zero byte, so a buffer with no terminator is read to its
            // end.
            string str = To_ASCII_Str(buf2_b);

            // AAMVA Standard
            if (str.StartsWith(";000000"))
                Problem = 0;
            // ";000000" and ";06360" are the AZ and AR variants that ParseDL parses.
            if (str.StartsWith(";06360"))
                Problem = 0;

            // FINs
            if (str.StartsWith(";10"))
                Problem = 0;
            if (str.StartsWith(";20"))
                Problem = 0;

            // Credit Cards
            if (str.StartsWith(";34"))
                Problem = 2;
            if (str.StartsWith(";37"))
                Problem = 2;
            if (str.StartsWith(";4"))
                Problem = 3;
            // Example ";4290...": the ";4" test first sets 3, then this one sets 6. In the same
            // way ";5490" passes through 4 from ";54" before becoming 6.
            if (str.StartsWith(";4290"))
                Problem = 6;	//Military DL
            if (str.StartsWith(";4381"))
                Problem = 6;	//Nebraska DL
            if (str.StartsWith(";4382"))
                Problem = 6;	//Nebraska Veterans DL
            if (str.StartsWith(";51"))
                Problem = 4;
            if (str.StartsWith(";52"))
                Problem = 4;
            if (str.StartsWith(";53"))
                Problem = 4;
            if (str.StartsWith(";54"))
                Problem = 4;
            if (str.StartsWith(";55"))
                Problem = 4;
            if (str.StartsWith(";5490"))
                Problem = 6;	//California Veterans DL
            if (str.StartsWith(";6006"))
                Problem = 0;
            if (str.StartsWith(";6011"))
                Problem = 5;
            if (str.StartsWith(";610054"))
                Problem = 0;
            if (str.StartsWith(";6202"))
                Problem = 6;	//Tennessee American Heart Association DL
            // ";6360" covers every ";636..." prefix used in ParseDL.
            if (str.StartsWith(";6360"))
                Problem = 0;
            if (str.StartsWith(";6="))
                Problem = 0;

            // The length test comes last, so a short string returns 1 whatever its prefix.
            if (str.Length < 10)
                Problem = 1;

            return Problem;
        }

        //================================================================
        //	ConvertYY_2_YYYY function
        //
        //	Converts from 2 byte year format to a four byte year format.
        //  
        //	Inputs:    YYbufP - two byte year
        //
        //  Outputs:    YYYYbufP   - four byte results
        //================================================================
        public static int ConvertYY_2_YYYY(byte[] YYbufP, byte[] YYYYbufP)
        {
            // Only the first digit decides the century: '9' gives 19YY and '0' to '8' give 20YY.
            // For example "95" gives "1995", "07" gives "2007" and "89" gives "2089". The second
            // byte is copied without a check, index 4 of the output gets a terminator, and on
            // failure 1 is returned with the output untouched.
            int ReturnVal = 0;

            if (YYbufP[0] == '9')
            {
                /*
                 *	If the first character of the 2 byte year is 9, then we will
                 *	convert it into a 20th century date (ex. 1979)
                 */

                YYYYbufP[0] = 0x31; // [1]
                YYYYbufP[1] = 0x39; // [9]
                YYYYbufP[2] = YYbufP[0];
                YYYYbufP[3] = YYbufP[1];
                YYYYbufP[4] = NULL;
            }
            else if ((YYbufP[0] < 0x39) && (YYbufP[0] >= 0x30))		// [0] - [8]
            {
                /*
                 *	If the first character of the 2 byte year is a 0-8, then we will
                 *	convert it to a 21st century date
                 */

                YYYYbufP[0] = 0x32; // [2]
                YYYYbufP[1] = 0x30; // [0]
                YYYYbufP[2] = YYbufP[0];
                YYYYbufP[3] = YYbufP[1];
                YYYYbufP[4] = NULL;
            }
            else
            {
                // Not a valid year
                ReturnVal = 1;
            }

            return ReturnVal;
        }

        //================================================================
        //	ConvertMM_2_MMDD function
        //
        //	Converts from 2 byte month format to a four byte day and month format.
        //  
        //	Inputs:    MMbufP - two byte month
        //
        //  Outputs:    MMDDbufP   - four byte results
        //================================================================
        public static int ConvertMM_2_MMDD(byte[] MMbufP, byte[] MMDDbufP)
        {
            // Builds MMDD from a two-digit month: the month bytes are copied and the day is the
            // month's last day. For example "04" gives "0430" and "02" gives "0228". Anything
            // outside 1-12 returns 1, but the month bytes and the terminator are written even
            // then.
            int ReturnVal = 0;

            int intconv3;
            // Callers put a terminator at index 2, so only two characters are parsed.
            Int32.TryParse(To_ASCII_Str(MMbufP), out intconv3);   // Convert the 2 byte month character to an
            //  integer; a month that is not a number gives 0, which returns 1 below

            MMDDbufP[0] = MMbufP[0];								// Store the 2 byte month character
            MMDDbufP[1] = MMbufP[1];


            switch (intconv3)
            {
                case 1: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                // February is always 28, whatever the year.
                case 2: MMDDbufP[2] = 0x32;
                    MMDDbufP[3] = 0x38;
                    break;

                case 3: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                case 4: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x30;
                    break;

                case 5: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                case 6: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x30;
                    break;

                case 7: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                case 8: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                case 9: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x30;
                    break;

                case 10: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                case 11: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x30;
                    break;

                case 12: MMDDbufP[2] = 0x33;
                    MMDDbufP[3] = 0x31;
                    break;

                default:
                    ReturnVal = 1;
                    break;
            }

            // Index 4 is terminated on every path, including failure.
            MMDDbufP[4] = NULL; // Null-terminate the number

            return ReturnVal;
        }

        //================================================================
        //	ParseNameFields function
        //
        //	Parses the name fields depending on what type of delimiting character is
        //	used and the order in which the names are presented
        //
        //	Inputs:    workbuff - name buffer
        //			   FieldOrder - order of the name fields
        //			   DelimChar - character used for delimiting the names
        //
        //
        //  Outputs:
        //================================================================
        // Name buffers longer than 40 bytes are not supported.
        public static int ParseNameFields(byte[] workbuff, int FieldOrder, char DelimChar)
        {
            // Splits a zero-terminated name into up to four parts and assigns them to the first,
            // middle, last and title fields according to FieldOrder. It returns 0 when names were
            // assigned and 1 otherwise; on 1 the name fields keep their previous values. Every
            // caller passes a 36-byte buffer, and parts are cut to 20 bytes (10 for the title)
            // when copied out.
            int i, j, k;
            int ReturnVal = 1;

            byte[] First_name_b = new byte[20];
            byte[] Middle_name_b = new byte[20];
            byte[] Last_name_b = new byte[20];
            byte[] Title_b = new byte[10];
            // Local_b holds up to four parts of up to 25 bytes; row j is the current part and i -
            // k the position inside it.
            byte[,] Local_b = new byte[4, 25];

            // Marking the first byte of each row empty lets the checks below tell how many parts
            // were found.
            Local_b[0, 0] = NULL;
            Local_b[1, 0] = NULL;
            Local_b[2, 0] = NULL;
            Local_b[3, 0] = NULL;

            // maybe the length of workbuff has ? at the end.
            // or simply is not right.
            if (workbuff.Length > 40)
            {
                return ReturnVal;
            }

            // Parse out the individual name fields
            j = 0;
            k = 0;

            // sss.Length is the index of the name's terminator in workbuff.
            string sss = To_ASCII_Str(workbuff);

            // The bound is inclusive, so the terminator itself is copied into the current part and
            // closes it.
            for (i = 0; i <= sss.Length; i++)
            {
                // Both DelimChar and a space end a part, whatever DelimChar is.
                if ((workbuff[i] != DelimChar) && (workbuff[i] != 32))
                {
                    Local_b[j, i - k] = workbuff[i];
                }
                else
                {
                    // A delimiter followed by another delimiter only writes a terminator and does
                    // not start a new part, so a run such as "$$" counts as one break;
                    // "LAST$$FIRST" yields the parts "LAST" and "FIRST".
                    if ((workbuff[i] == DelimChar) && (workbuff[i + 1] == DelimChar))
                        Local_b[j, i - k] = NULL;
                    else
                    {
                        if ((workbuff[i] == DelimChar) || (workbuff[i] == 32))
                        {
                            // A space followed by the delimiter does nothing here, so " $" also
                            // counts as one break. A delimiter followed by a space, however,
                            // closes the part, and the space then closes an empty one: "A$ B"
                            // gives "A", "" and "B".
                            if (workbuff[i + 1] != DelimChar)
                            {
                                Local_b[j, i - k] = NULL;
                                j++;

                                // Once four parts are closed, scanning stops and anything after
                                // the fourth break is ignored.
                                if ((j >= 4) & ((workbuff[i + 1] == DelimChar) || (workbuff[i + 1] == 32)))
                                    break;
                                if ((j >= 4) & ((workbuff[i] == DelimChar) || (workbuff[i] == 32)))
                                    break;
                                if (j >= 4)
                                {
                                    return ReturnVal;
                                }

                                // k marks the index in workbuff where the next part begins.
                                k = i + 1;
                            }
                        }
                    }
                }
            }

            // 040212 - 031214
            if (FieldOrder == 0)
            {
                // FieldOrder 0: two parts give last, first; three give last, first, middle; four
                // give last, title, first, middle. An empty first part, or a single part, returns
                // 1 without assigning any name.
                if (Local_b[0, 0] == NULL)
                {
                    Last_name_b[0] = NULL;
                    return ReturnVal;
                }

                // Copies 20 bytes from the 25-byte row, so a longer part is cut to 20 characters;
                // To_ASCII_Str stops at the array end.
                for (i = 0; i < Last_name_b.Length; i++)
                {
                    Last_name_b[i] = Local_b[0, i];
                }

                if (Local_b[2, 0] == NULL)
                {
                    if (Local_b[1, 0] != NULL)
                    {
                        for (i = 0; i < First_name_b.Length; i++)
                        {
                            First_name_b[i] = Local_b[1, i];
                        }

                        Middle_name_b[0] = NULL;
                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                // Three parts: the middle name comes from the third part and the title is empty.
                if (Local_b[3, 0] == NULL)
                {
                    if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL))
                    {

                        for (i = 0; i < First_name_b.Length; i++)
                        {
                            First_name_b[i] = Local_b[1, i];
                        }

                        for (i = 0; i < Middle_name_b.Length; i++)
                        {
                            Middle_name_b[i] = Local_b[2, i];
                        }

                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                // Four parts under FieldOrder 0: the second part becomes the title.
                if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL) && (Local_b[3, 0] != NULL))
                {
                    for (i = 0; i < Title_b.Length; i++)
                    {
                        Title_b[i] = Local_b[1, i];
                    }

                    for (i = 0; i < First_name_b.Length; i++)
                    {
                        First_name_b[i] = Local_b[2, i];
                    }

                    for (i = 0; i < Middle_name_b.Length; i++)
                    {
                        Middle_name_b[i] = Local_b[3, i];
                    }

                    firstnameP_DL = To_ASCII_Str(First_name_b);
                    midnameP_DL = To_ASCII_Str(Middle_name_b);
                    lastnameP_DL = To_ASCII_Str(Last_name_b);
                    titleP_DL = To_ASCII_Str(Title_b);

                    return 0;
                }
                return ReturnVal;
            }

            // FieldOrder 1: two parts give first, last; three give first, middle, last; four give
            // first, middle, last, title.
            if (FieldOrder == 1)
            {
                if (Local_b[0, 0] == NULL)
                {
                    First_name_b[0] = NULL;
                    return ReturnVal;
                }

                for (i = 0; i < First_name_b.Length; i++)
                {
                    First_name_b[i] = Local_b[0, i];
                }

                if (Local_b[2, 0] == NULL)
                {
                    if (Local_b[1, 0] != NULL)
                    {
                        for (i = 0; i < Last_name_b.Length; i++)
                        {
                            Last_name_b[i] = Local_b[1, i];
                        }

                        Middle_name_b[0] = NULL;
                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                if (Local_b[3, 0] == NULL)
                {
                    if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL))
                    {

                        for (i = 0; i < Middle_name_b.Length; i++)
                        {
                            Middle_name_b[i] = Local_b[1, i];
                        }

                        for (i = 0; i < Last_name_b.Length; i++)
                        {
                            Last_name_b[i] = Local_b[2, i];
                        }

                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL) && (Local_b[3, 0] != NULL))
                {
                    for (i = 0; i < Middle_name_b.Length; i++)
                    {
                        Middle_name_b[i] = Local_b[1, i];
                    }

                    for (i = 0; i < Last_name_b.Length; i++)
                    {
                        Last_name_b[i] = Local_b[2, i];
                    }

                    for (i = 0; i < Title_b.Length; i++)
                    {
                        Title_b[i] = Local_b[3, i];
                    }

                    firstnameP_DL = To_ASCII_Str(First_name_b);
                    midnameP_DL = To_ASCII_Str(Middle_name_b);
                    lastnameP_DL = To_ASCII_Str(Last_name_b);
                    titleP_DL = To_ASCII_Str(Title_b);

                    return 0;
                }
                return ReturnVal;
            }

            // 031214
            if (FieldOrder == 2)
            {
                // FieldOrder 2: two parts give last, first; three give last, first, middle; four
                // give last, first, middle, title.
                if (Local_b[0, 0] == NULL)
                {
                    Last_name_b[0] = NULL;
                    return ReturnVal;
                }

                for (i = 0; i < Last_name_b.Length; i++)
                {
                    Last_name_b[i] = Local_b[0, i];
                }

                if (Local_b[2, 0] == NULL)
                {
                    if (Local_b[1, 0] != NULL)
                    {
                        for (i = 0; i < First_name_b.Length; i++)
                        {
                            First_name_b[i] = Local_b[1, i];
                        }

                        Middle_name_b[0] = NULL;
                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                if (Local_b[3, 0] == NULL)
                {
                    if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL))
                    {

                        for (i = 0; i < First_name_b.Length; i++)
                        {
                            First_name_b[i] = Local_b[1, i];
                        }

                        for (i = 0; i < Middle_name_b.Length; i++)
                        {
                            Middle_name_b[i] = Local_b[2, i];
                        }

                        Title_b[0] = NULL;

                        firstnameP_DL = To_ASCII_Str(First_name_b);
                        midnameP_DL = To_ASCII_Str(Middle_name_b);
                        lastnameP_DL = To_ASCII_Str(Last_name_b);
                        titleP_DL = To_ASCII_Str(Title_b);

                        return 0;
                    }
                    return ReturnVal;
                }

                if ((Local_b[1, 0] != NULL) && (Local_b[2, 0] != NULL) && (Local_b[3, 0] != NULL))
                {
                    for (i = 0; i < First_name_b.Length; i++)
                    {
                        First_name_b[i] = Local_b[1, i];
                    }

                    for (i = 0; i < Middle_name_b.Length; i++)
                    {
                        Middle_name_b[i] = Local_b[2, i];
                    }

                    for (i = 0; i < Title_b.Length; i++)
                    {
                        Title_b[i] = Local_b[3, i];
                    }

                    firstnameP_DL = To_ASCII_Str(First_name_b);
                    midnameP_DL = To_ASCII_Str(Middle_name_b);
                    lastnameP_DL = To_ASCII_Str(Last_name_b);
                    titleP_DL = To_ASCII_Str(Title_b);

                    return 0;
                }
                return ReturnVal;
            }

            // FieldOrder 3 is accepted but always returns 1.
            if (FieldOrder == 3)
            {
                return ReturnVal;
            }

            // Any other FieldOrder writes all four name fields as "" and returns 0.
            firstnameP_DL = To_ASCII_Str(First_name_b);
            midnameP_DL = To_ASCII_Str(Middle_name_b);
            lastnameP_DL = To_ASCII_Str(Last_name_b);
            titleP_DL = To_ASCII_Str(Title_b);

            return 0;
        }




        /// <summary>
        /// ASCIIEncoding turns each character into one byte and replaces characters outside ASCII
        /// with '?'. No terminator is added, so a four-digit year gives exactly four bytes.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Turns bytes into a string one character per byte, using the byte value as the character
        /// code, and stops at the first zero or at the array end. An array that starts with zero
        /// gives "". Because the string length equals the byte index of the terminator, callers use
        /// IndexOf on the result as a byte index.
        /// </summary>
        public static string To_ASCII_Str(byte[] bytes)
        {
            string s = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                {
                    break; // null terminator
                }
                s += ((char)bytes[i]).ToString();
            }
            return s;
        }

    }
}
