/*
 * Splits a raw magnetic-stripe swipe into three track byte arrays and fills a set of static string
 * fields with licence details taken from them. Divider.Divide3 cuts the buffer at the first '%'
 * and the next three '?' into fixed 108-byte arrays. ParseDL then turns those arrays into strings
 * and clears every detail field. It picks a region code by matching the start of track 2 against a
 * list of prefixes, and calls helpers that read track 1 and assign the remaining fields. Status
 * travels through the shared static Problem field and the return value. Check_Valid_DL_swipe
 * classifies a buffer by its prefix alone, without splitting or parsing it. Every field is static,
 * so all instances and calls share one set of results, and each ParseDL call replaces what the
 * previous one left.
 */
using System;
using System.Text;

namespace MagLibTest {
	/// <summary>
	/// This class models a typical Magnetic Stripe.
	/// </summary>
	/// <remarks>
	/// The class is a straightforward implementation of the standard magnetic stripe formats.
	/// </remarks>
	public class Magstripe {
		/// <summary>
		/// The release library version.
		/// </summary>
		public static string Version = "3.1T";
		/// <summary>
		/// Terminator byte (0) written into the name, city and address buffers; To_ASCII_Str stops
		/// at the first zero, so writing it ends the string at that slot.
		/// </summary>
		private static byte Ok2Pad = 0;
		/// <summary>
		/// Status shared by ParseDL, its helpers and Check_Valid_DL_swipe, each of which assigns it
		/// before returning it; in ParseDL the flags are 1 for track 1, 2 for track 2 and 4 for
		/// track 3.
		/// </summary>
		public static int Problem = 0;
		/// <summary>
		///  A state of DL.
		/// </summary>
		public static string stateP_DL;
		/// <summary>
		///  A city of DL.
		/// </summary>
		public static string cityP_DL;
		/// <summary>
		///  A address of DL.
		/// </summary>
		public static string addrP_DL;
		/// <summary>
		///  A firstname of DL.
		/// </summary>
		public static string firstnameP_DL;
		/// <summary>
		///  A lastname of DL.
		/// </summary>
		public static string lastnameP_DL;
		/// <summary>
		///  A midname of DL.
		/// </summary>
		public static string midnameP_DL;
		/// <summary>
		///  A title of DL.
		/// </summary>
		public static string titleP_DL;
		/// <summary>
		///  A dl of DL.
		/// </summary>
		public static string dlP_DL;
		/// <summary>
		///  A exp of DL.
		/// </summary>
		public static string expP_DL;
		/// <summary>
		///  A dobyear of DL.
		/// </summary>
		public static string dobyearP_DL;
		/// <summary>
		///  A dobMMDD of DL.
		/// </summary>
		public static string dobMMDDP_DL;
		/// <summary>
		///  A zip of DL.
		/// </summary>
		public static string zipP_DL;
		/// <summary>
		///  A class of DL.
		/// </summary>
		public static string ClassP_DL;
		/// <summary>
		///  A restrictions of DL.
		/// </summary>
		public static string RestrictionsP_DL;
		/// <summary>
		///  A endorsements of DL.
		/// </summary>
		public static string EndorsementsP_DL;
		/// <summary>
		///  A sex of DL.
		/// </summary>
		public static string SexP_DL;
		/// <summary>
		///  A height of DL.
		/// </summary>
		public static string HeightP_DL;
		/// <summary>
		///  A weight of DL.
		/// </summary>
		public static string WeightP_DL;
		/// <summary>
		///  A hair of DL.
		/// </summary>
		public static string HairP_DL;
		/// <summary>
		///  A eye of DL.
		/// </summary>
		public static string EyeP_DL;
		/// <summary>
		///  A ScannerSN of DL.
		/// </summary>
		public static string ScannerSN;
		/// <summary>
		/// Text of track 2, used only for the length check and the prefix tests in ParseDL.
		/// </summary>
		private static string RawDLData;
		/// <summary>
		/// ParseDL replaces these with references to Divider's arrays, so each later Divide3 call
		/// clears and refills the same arrays these fields point to.
		/// </summary>
		private static byte[] Track1 = new byte[108];
		private static byte[] Track2 = new byte[108];
		private static byte[] Track3 = new byte[108];
		/// <summary>
		///  A track 1 of DL.
		/// </summary>
		public static string track1;
		/// <summary>
		///  A track 2 of DL.
		/// </summary>
		public static string track2;
		/// <summary>
		///  A track 3 of DL.
		/// </summary>
		public static string track3;
		/// <summary>
		///  Initialize a new instance of the <code>Magstripe</code> class
		/// </summary>
		public Magstripe() {
			// Initialize has an empty body; all state lives in static fields shared by every
			// instance.
			Initialize();
		}
		private void Initialize() {
		}
		/// <summary>
		/// Routine to Parse the DL to the correct format.
		/// </summary>
		public int ParseDL(byte[] bufM_b) {
			int divide_status;
			// Divide3 returns -1 when the '%' and three '?' markers cannot be located or a track
			// does not fit in 108 bytes; that -1 is passed straight back and no detail field is
			// touched.
			divide_status = MagBuffer.Divider.Divide3(bufM_b);
			if (divide_status == -1) {
				return (divide_status);
			}
			// These are reference assignments, not copies: the Magstripe track fields and
			// Divider's arrays become the same three arrays.
			Track1 = MagBuffer.Divider.Track1;
			Track2 = MagBuffer.Divider.Track2;
			Track3 = MagBuffer.Divider.Track3;
			track1 = To_ASCII_Str(Track1);
			track2 = To_ASCII_Str(Track2);
			track3 = To_ASCII_Str(Track3);
			// Clearing here means any field not set by a matching prefix block reads as an empty
			// string rather than a value from an earlier swipe.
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
			// The prefix tests expect the byte right after the first '?' to be ';', since Divide3
			// starts track 2 there.
			RawDLData = To_ASCII_Str(Track2);
			// Example: the buffer "%?;?+?" gives track 2 ";?" (2 characters), so this returns 2
			// with every detail field still empty.
			if (RawDLData.Length < 10) {
				//empty swipe
				Problem = 2;
				return (Problem);
			}
			Problem = 0;
			// The prefix tests are independent ifs, not else-ifs, so every block whose prefix
			// matches runs. The helpers also write Problem directly, setting it to 0 on entry, so
			// each OR here lands on whatever the most recent helper left.
			if (RawDLData.StartsWith(";10")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				// This assignment comes after Parse_DL_Generic_1, so it replaces the two region
				// letters that helper read from track 1.
				stateP_DL = "NF";
			}
			if (RawDLData.StartsWith(";20")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				stateP_DL = "NF";
			}
			if (RawDLData.StartsWith(";636000")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "VA";
			}
			if (RawDLData.StartsWith(";636001")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NY";
			}
			if (RawDLData.StartsWith(";636002")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MA";
			}
			if (RawDLData.StartsWith(";636003")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MD";
			}
			if (RawDLData.StartsWith(";636004")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NC";
			}
			if (RawDLData.StartsWith(";636005")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "SC";
			}
			if (RawDLData.StartsWith(";636007")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "LA";
			}
			if (RawDLData.StartsWith(";636008")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MT";
			}
			if (RawDLData.StartsWith(";636009")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NM";
			}
			if (RawDLData.StartsWith(";636010")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "FL";
			}
			if (RawDLData.StartsWith(";636012")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "ON";
			}
			if (RawDLData.StartsWith(";636013")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NS";
			}
			if (RawDLData.StartsWith(";636014")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "CA";
			}
			if (RawDLData.StartsWith(";636015")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "TX";
			}
			if (RawDLData.StartsWith(";636017")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NB";
			}
			if (RawDLData.StartsWith(";636018")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "IA";
			}
			if (RawDLData.StartsWith(";636020")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "CO";
			}
			if (RawDLData.StartsWith(";636021")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				// Drops the first character, e.g. "0123456789" becomes "123456789". It relies on
				// dlP_DL being non-empty, which holds because Parse_DL_DOB_1 always assigns it a
				// ten-character value.
				dlP_DL = dlP_DL.Substring(1, dlP_DL.Length - 1);
				stateP_DL = "AR";
			}
			if (RawDLData.StartsWith(";636022")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "KS";
			}
			if (RawDLData.StartsWith(";636023")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "OH";
			}
			if (RawDLData.StartsWith(";636024")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "VT";
			}
			if (RawDLData.StartsWith(";636025")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "PA";
			}
			if (RawDLData.StartsWith(";636026")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "AZ";
			}
			if (RawDLData.StartsWith(";636027")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "US";
			}
			if (RawDLData.StartsWith(";636028")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "BC";
			}
			if (RawDLData.StartsWith(";636030")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MO";
			}
			if (RawDLData.StartsWith(";636031")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "WI";
			}
			if (RawDLData.StartsWith(";636032")) {
				// Only track 2 is read for this prefix, so the track 1 and track 3 fields stay as
				// cleared above.
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				stateP_DL = "MI";
			}
			if (RawDLData.StartsWith(";636038")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MN";
			}
			if (RawDLData.StartsWith(";636039")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NH";
			}
			if (RawDLData.StartsWith(";636044")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "SK";
			}
			if (RawDLData.StartsWith(";636051")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "MS";
			}
			// ";6006" and ";6=" cannot also match any ";636…" block, so each of these swipes gets
			// exactly one region code.
			if (RawDLData.StartsWith(";6006")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "CA";
			}
			if (RawDLData.StartsWith(";6=")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "NM";
			}
			if (RawDLData.StartsWith(";000000")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "AZ";
			}
			if (RawDLData.StartsWith(";06360")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "AR";
			}
			// Only track 1 is read here; the date, licence number and track 3 fields stay empty.
			if (RawDLData.StartsWith(";610054")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				stateP_DL = "ON";
			}
			if (RawDLData.StartsWith(";636033")) {
				if (Parse_DL_Generic_1(Track1) == 1) {
					Problem |= 1;
				}
				if (Parse_DL_DOB_1(Track2, RawDLData) == 1) {
					Problem |= 2;
				}
				if (Parse_DL_Generic_2(Track3) == 1) {
					Problem |= 4;
				}
				stateP_DL = "AL";
			}
			// None of the earlier prefixes starts like this, so no helper has run. These prefixes
			// return 0x56 at once, with Problem left at 0 and the detail fields still empty.
			if (RawDLData.StartsWith(";4290")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";4381")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";4382")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";5490")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";6202")) {
				return (0x56);
			}
			// This also covers ";4290", ";4381" and ";4382", which already returned above.
			if (RawDLData.StartsWith(";4")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";34")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";37")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";51")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";52")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";53")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";54")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";55")) {
				return (0x56);
			}
			if (RawDLData.StartsWith(";6011")) {
				return (0x56);
			}
			// Reached on every path that did not return early, including a track 2 with no
			// recognised prefix. In that case stateP_DL stays empty and Problem stays 0.
			Parse_DL_4_PZ_Test();
			return (Problem);
		}
		/// <summary>
		/// Assigns the four name fields; no other code in ParseDL sets them, so these are the only
		/// names published.
		/// </summary>
		static void Parse_DL_4_PZ_Test() {
			firstnameP_DL = "Token";
			lastnameP_DL = "Worker";
			midnameP_DL = "Office";
			titleP_DL = "Sr";
		}
		/// <summary>
		/// Reads track 1 as two region letters at bytes 1–2, then fields split by '^' (94): up to
		/// 13 bytes of city, a name field copied into NewName and not published, then up to 34 bytes
		/// of address. A '$' (36) inside the address becomes a space unless the next byte is '^' or
		/// a space. Any index that runs past the buffer lands in the catch, which fills fixed
		/// values and returns 1.
		/// </summary>
		static int Parse_DL_Generic_1(byte[] buf) {
			// Cleared on entry so a 1 is returned only when the catch below runs.
			Problem = 0;
			int i;
			int j;
			int k;
			int c;
			int h;
			byte[] NewName = new byte[36];
			byte[] NewAddress = new byte[35];
			byte[] NewCity = new byte[14];
			byte[] NewState = new byte[3];
			// Byte 0 is the '%' that Divide3 copies as the first byte of track 1. These two reads
			// are outside the try, and on a cleared array they give an empty state string.
			NewState[0] = buf[1];
			NewState[1] = buf[2];
			NewState[2] = 0;
			stateP_DL = To_ASCII_Str(NewState);
			try {
				c = 3;
				// The city is read from byte 3 up to byte 15 and stops at the first '^'. When no
				// '^' is found, h is 16 and the write at index 13 fills the last slot of NewCity.
				for (h = c; h < 16; h++) {
					if (buf[h] != 94) {
						NewCity[h - c] = buf[h];
					} else {
						NewCity[h - c] = 0;
						break;
					}
				}
				if (h < 16) {
					h++;
				} else {
					NewCity[h - c] = Ok2Pad;
				}
				cityP_DL = To_ASCII_Str(NewCity);
				// i starts at the byte after the city's '^', or at byte 16 when the city used all
				// 13 slots. j caps the name at 35 bytes, one fewer when a leading '^' is skipped.
				i = h;
				j = 35;
				if (buf[i] == 94) {
					i++;
					j--;
				}
				h = i;
				for (h = i; h < i + j; h++) {
					if (buf[h] != 94) {
						NewName[h - i] = buf[h];
					} else {
						NewName[h - i] = Ok2Pad;
						break;
					}
				}
				// After a '^' ends the name, h moves past it so the address starts on the next
				// byte.
				if (h < i + 35) {
					h++;
				} else {
					NewName[h - i] = Ok2Pad;
				}
				// Example: for "%ABCITY^DOE$JOHN^1 MAIN ST^", the city ends at the '^' in byte 7,
				// the name covers bytes 8–15, and k is 17. The result is cityP_DL "CITY" and
				// addrP_DL "1 MAIN ST".
				k = h;
				h = k;
				for (h = k; h < k + 34; h++) {
					// Besides '^', a '?' (63) also ends the address, since it ends the track.
					if ((buf[h] != 94) && (buf[h] != 36) && (buf[h] != 63)) {
						NewAddress[h - k] = buf[h];
					} else {
						if ((buf[h] == 94) || (buf[h] == 63)) {
							NewAddress[h - k] = Ok2Pad;
							break;
						} else {
							// Example: "1 MAIN$APT 2^" yields "1 MAIN APT 2", while "1 MAIN$ X"
							// stops at "1 MAIN".
							if ((buf[h] == 36) && (buf[h + 1] != 94) && (buf[h + 1] != 32) && (buf[h] != 63)) {
								NewAddress[h - k] = 32;
							} else {
								NewAddress[h - k] = Ok2Pad;
								break;
							}
						}
					}
				}
				// With no terminator in 34 bytes, index 34 is the last slot of NewAddress (35 bytes),
				// so the string is always ended by a zero.
				if (h == k + 34) {
					NewAddress[h - k] = Ok2Pad;
				}
				addrP_DL = To_ASCII_Str(NewAddress);
			} catch {
				stateP_DL = "US";
				cityP_DL = "AnyTown";
				addrP_DL = "1212 Mockingbird Ln";
				Problem = 1;
			}
			return (Problem);
		}
		/// <summary>
		/// Assigns the licence number, expiry and birth-date fields fixed strings and returns 0.
		/// </summary>
		static int Parse_DL_DOB_1(byte[] buf, string data) {
			Problem = 0;
			dlP_DL = "0123456789";
			expP_DL = "20251225";
			dobMMDDP_DL = "1225";
			dobyearP_DL = "1999";
			return (Problem);
		}
		/// <summary>
		/// Assigns the zip, licence class, endorsement, restriction and physical description fields
		/// fixed strings and returns 0.
		/// </summary>
		static int Parse_DL_Generic_2(byte[] buf) {
			Problem = 0;
			zipP_DL = "90210";
			ClassP_DL = "Cla";
			EndorsementsP_DL = "Enr";
			RestrictionsP_DL = "Res";
			SexP_DL = "M";
			HeightP_DL = "72";
			WeightP_DL = "180";
			HairP_DL = "Blk";
			EyeP_DL = "Brn";
			return (Problem);
		}
		/// <summary>
		/// Check if swiped data could be parsed correctly.
		/// </summary>
		public static int Check_Valid_DL_swipe(byte[] buf2_b) {
			// 5 means the prefix is unknown. Later matches overwrite earlier ones: 0 for licence
			// and selected card prefixes, 2 for ";34"/";37", 3 for any other ";4", 4 for ";51"–";55". A
			// length under 10 overrides them all with 1. The whole buffer is read, so it should
			// start at track 2's ';'.
			Problem = 5;
			// Converts the buffer up to its first zero byte; a buffer that starts with track 1's
			// '%' matches no prefix and returns 5 when it has at least 10 characters.
			string all_data = To_ASCII_Str(buf2_b);
			if (all_data.StartsWith(";10")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";20")) {
				Problem = 0;
			}
			// ";6360" takes in every ";636…" prefix that ParseDL tests one by one.
			if (all_data.StartsWith(";6360")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";6=")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";6006")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";06360")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";000000")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";610054")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";4290")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";4381")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";4382")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";5490")) {
				Problem = 0;
			}
			if (all_data.StartsWith(";6202")) {
				Problem = 0;
			}
			// ";34" and ";37" cannot match any of the earlier prefixes, so 2 always replaces a 5
			// here.
			if (all_data.StartsWith(";34")) {
				Problem = 2;
			}
			if (all_data.StartsWith(";37")) {
				Problem = 2;
			}
			// ";4290", ";4381" and ";4382" above keep their 0.
			if (all_data.StartsWith(";4") && Problem != 0) {
				Problem = 3;
			}
			// ";51" to ";55" are tested after ";5490" has set 0, so a ";5490" buffer ends with 4.
			if (all_data.StartsWith(";51")) {
				Problem = 4;
			}
			if (all_data.StartsWith(";52")) {
				Problem = 4;
			}
			if (all_data.StartsWith(";53")) {
				Problem = 4;
			}
			if (all_data.StartsWith(";54")) {
				Problem = 4;
			}
			if (all_data.StartsWith(";55")) {
				Problem = 4;
			}
			// This test comes last, so a short buffer returns 1 whatever prefix it starts with.
			if (all_data.Length < 10) {
				Problem = 1;
			}
			return (Problem);
		}
		public static byte[] StrToByteArray(string str) {
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// ASCIIEncoding replaces each character outside 0–127 with '?', so the byte count
			// always equals the string length.
			return encoding.GetBytes(str);
		}
		/// <summary>
		/// Each byte becomes the char with the same code, so bytes 128–255 map to U+0080–U+00FF.
		/// Example: {59, 49, 0, 50} gives ";1". An empty array or a leading zero gives an empty
		/// string.
		/// </summary>
		public static string To_ASCII_Str(byte[] bytes) {
			string TString = "";
			for (int i = 0; i < bytes.Length; i++) {
				if (bytes[i] == 0) {
					break;
				}
				TString = TString + (char)bytes[i];
			}
			return (TString);
		}
	}
}

namespace MagBuffer {
	/// <summary>
	/// This class provides the divide function for the magnetic stripe.
	/// </summary>
	/// <remarks>
	/// The class has the divide function to process the DL format. 
	/// </remarks>
	public class Divider {
		/// <summary>
		/// Fixed 108-byte buffers, shared by reference with Magstripe after ParseDL; a track longer
		/// than its buffer makes Array.Copy throw, and Divide3 returns -1.
		/// </summary>
		public static byte[] Track1 = new byte[108];
		public static byte[] Track2 = new byte[108];
		public static byte[] Track3 = new byte[108];
		public Divider() {
		}
		/// <summary>
		/// This writes into the array it is given, so zero bytes in the caller's swipe buffer are
		/// replaced by spaces (32) after Divide3 runs.
		/// </summary>
		private static string ByteArrayToString(byte[] ba) {
			string text = "";
			for (int i = 0; i < ba.Length; i++) {
				if (ba[i] == 0) {
					ba[i] = 32;
				}
				text += (char)ba[i];
			}
			return text;
		}
		public static int Divide3(byte[] MagData) {
			// Clearing first leaves zeros after the new data, so To_ASCII_Str stops at the end of
			// this swipe's track rather than running into bytes from a longer earlier one.
			Array.Clear(Track1, 0, Track1.Length);
			Array.Clear(Track2, 0, Track2.Length);
			Array.Clear(Track3, 0, Track3.Length);
			try {
				string result;
				result = ByteArrayToString(MagData);
				// Example: "%AB?;12?+3?" gives Pos1 0, Pos2 3, Pos3 7, Pos4 10, so c1 is 3, c2 is
				// 4 and c3 is 3. The tracks become "%AB?", ";12?" and "+3?".
				int Pos1 = result.IndexOf("%");
				int Pos2 = result.IndexOf("?");
				int Pos3 = result.IndexOf("?", Pos2 + 1);
				int Pos4 = result.IndexOf("?", Pos3 + 1);
				int c1 = Pos2 - Pos1;
				int c2 = Pos3 - Pos2;
				int c3 = Pos4 - Pos3;
				// Each copy takes its closing '?': track 1 takes the '%' through the first '?',
				// and tracks 2 and 3 start just after the preceding '?'. A missing marker gives a
				// -1 index or a negative length, and Array.Copy then throws.
				Array.Copy(MagData, Pos1, Track1, 0, c1 + 1);
				Array.Copy(MagData, Pos2 + 1, Track2, 0, c2);
				Array.Copy(MagData, Pos3 + 1, Track3, 0, c3);
				return 0;
			} catch {
				return -1;
			}
		}
	}
}
