/*
 * Parses a decoded PDF417 barcode byte buffer into public static text fields and a bit-flag result
 * code. Parse417 clears the fields and shared buffers, drops an optional 30-byte header, and keeps
 * a byte copy with zero bytes turned into spaces. It hands off to Parse_CAC when the text starts
 * with one of several prefixes. Parse_CAC uses the second byte as the element separator, reads the
 * address, city and state elements through Parse_Clean, and sets every other field to fixed
 * literal values. All state is static, so every instance shares one set of results and each call
 * overwrites the last.
 */
using System;
using System.Text;

namespace PdfLibTest
{
    /// <summary>
    /// Callers read the results of the latest Parse417 call from the static fields after it
    /// returns.
    /// </summary>
    public class Barcode
    {
        public static string Version = "3.1T";
        public static string State_DL;
        public static string City_DL;
        public static string Addr_DL;
        public static string First_DL;
        public static string Last_DL;
        public static string Mid_DL;
        public static string Title_DL;
        public static string Dl_DL;
        public static string Exp_DL;
        public static string DobYear_DL;
        public static string DobMMDD_DL;
        public static string Zip_DL;
        public static string Height_DL;
        public static string Eye_DL;
        public static string Sex_DL;
        public static string ScannerSN;
        public static string Class_DL;
        public static string Hair_DL;
        public static string Wt_DL;
        public static string Endr_DL;
        public static string Rest_DL;
        public static string SSN_DL;
        public static string Rank_DL;
        public static string Country_DL;
        public static string Race_DL;
        public static string DocIssDate_DL;
        public static string Addr2_DL;
        /// <summary>
        /// Byte value replaced by a space in Raw417 before parsing; it is zero, so NUL bytes become
        /// spaces.
        /// </summary>
        static byte ByteFS = 0;
        /// <summary>
        /// Result of the latest parse. It is 0 on success, has bits 0x04, 0x08 and 0x10 set for a
        /// missing address, city or state element, is 1 when the lookups threw, and is 0x800 when
        /// no known prefix matched.
        /// </summary>
        public static int Problem = 0;
        static string RawString = "";
        public static string PDF_String = "";

        /// <summary>
        /// Working copy of the input with ByteFS bytes replaced; it is sized to 2000 bytes and the
        /// copy loop writes one byte per input byte.
        /// </summary>
        static byte[] Raw417 = new byte[2000];
        static byte[] Date = new byte[40];
        static byte[] Date8 = new byte[15];
        static byte[] Date8a = new byte[15];
        static byte[] Date5 = new byte[5];
        static byte[] Date5a = new byte[5];
        /// <summary>
        /// Number of leading bytes skipped before parsing: 30 when the input has the ]L marker at
        /// index 28, otherwise 0.
        /// </summary>
        static int band_start_offset = 0;
        /// <summary>
        /// Set to true on each parse and cleared by any prefix branch that runs; if it is still
        /// true, the call reports 0x800.
        /// </summary>
        static bool unknownFormat = false;
      
        public Barcode()
        {
        }

        /// <summary>
        /// Returns Problem; the parsed values are read afterwards from the static members.
        /// </summary>
        public int Parse417(byte[] data)
        {

            // Blank the fields first so that a parse which never reaches Parse_CAC leaves no
            // values from an earlier scan; ScannerSN is not reset.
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
            Rest_DL = "";
            Endr_DL = "";
            Class_DL = "";
            Hair_DL = "";
            Wt_DL = "";
            Country_DL = "";
            Race_DL = "";
            DocIssDate_DL = "";
            Country_DL = "";
            Addr2_DL = "";
            Rank_DL = "";
            SSN_DL = "";

            RawString = new ASCIIEncoding().GetString(data, 0, data.Length);
            // The full input is decoded only to look for the ]L marker. For example, with ]L at
            // indexes 28 and 29, parsing starts at index 30.
            if (RawString.IndexOf("]L") == 28) band_start_offset = 30;
            else band_start_offset = 0;
            byte[] tmpArry = new byte[data.Length - band_start_offset];
            Array.Copy(data, band_start_offset, tmpArry, 0, data.Length - band_start_offset); 

            // Clear the shared buffers so bytes from a longer earlier scan do not remain past the
            // end of this one.
            Array.Clear(Raw417, 0, Raw417.Length);
            Array.Clear(Date, 0, Date.Length);
            Array.Clear(Date8, 0, Date8.Length);
            Array.Clear(Date8a, 0, Date8a.Length);
            Array.Clear(Date5, 0, Date5.Length);
            Array.Clear(Date5a, 0, Date5a.Length);

            int i = 0;

            RawString = "";
            PDF_String = "";
            Problem = 0;
            unknownFormat = true;

            

            // ASCII decoding yields one char per byte, so offsets that IndexOf finds in this
            // string index Raw417 directly. Zero bytes are kept here, unlike in Raw417.
            RawString = new ASCIIEncoding().GetString(tmpArry, 0, tmpArry.Length);
            PDF_String = RawString;

            i = 0;
            for (i = 0; i < tmpArry.Length; i++)
            {
                Raw417[i] = tmpArry[i];
                if (Raw417[i] == ByteFS) Raw417[i] = 32;
            }



            // The prefix checks are separate ifs, not else-if, so input can match more than one;
            // Parse_CAC then runs again and the last result wins.
            if (RawString.StartsWith("IDUS") || RawString.StartsWith("IDCV"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
                // These run after Parse_CAC and override the SSN and rank it assigned.
                SSN_DL = "";
                Rank_DL = "Pvt";
            }

            // Input starting with 117ANSI 6360620 also matches here. Rank_DL first becomes Pvt,
            // then the later branch reruns Parse_CAC and sets it back to Sgt.
            if (RawString.StartsWith("1") || RawString.StartsWith("N"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
                SSN_DL = "";
                Rank_DL = "Pvt";
            }

            


            if (RawString.StartsWith("LName"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
            }

            if (RawString.StartsWith("OH"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
            }

            if (RawString.StartsWith("%BC"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
            } 


            if (RawString.StartsWith("117ANSI 6360620"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
            }


            // Text starting with @ON also matches this branch, so such input is parsed twice.
            if (RawString.StartsWith("@"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);

            }

            if (RawString.StartsWith("@ON"))
            {
                unknownFormat = false;
                Problem = Parse_CAC(Raw417, RawString);
            }


            // No branch ran, so report 0x800 and clear the byte copy and RawString; PDF_String
            // still holds the decoded text.
            if (unknownFormat)
            {
                Problem = 0x800;
                Array.Clear(Raw417, 0, Raw417.Length);
                RawString = "";
                return Problem;
            }
            return Problem;
        }

        /// <summary>
        /// Finds each element by the separator followed by a three-letter tag and reads up to the
        /// next separator. When the first tag is missing or empty, it falls back to a second tag.
        /// </summary>
        static int Parse_CAC(byte[] Raw, string Sdata)
        {
            Problem = 0;
            int sub;
            int ct;
            int td;
            // The second byte of the input is taken as the separator between elements.
            char delimiter = (char)Raw[1];
            byte[] Work2 = new byte[80];
            try
            {
            
            sub = Sdata.IndexOf(delimiter.ToString() + "DAG");
            if (sub != -1)
            {            
                // Skip the separator and the tag. For ,DAG12 Main, found at 5, the value starts at
                // 9, td is 16 and ct is 7.
                sub = sub + 4;
                td = Sdata.IndexOf(delimiter, sub);
                ct = td - sub;
                // Values longer than the 80-byte buffer are cut to 80 bytes.
                if (ct > Work2.Length) ct = Work2.Length;
                // A missing closing separator gives td of -1 and an empty value gives ct of 0;
                // both set bit 0x04 so the DAL lookup below is tried.
                if ((td != -1) && (ct != 0))
                {
                    Array.Copy(Raw, sub, Work2, 0, ct);
                    Addr_DL = Parse_Clean(Work2);                    
                }
                else
                {
                    Problem = Problem | 0x04;
                }
            }
            else
            {
                Problem = Problem | 0x04;
            }
            

            // Fallback to the DAL element; the XOR clears 0x04, which is known to be set inside
            // this branch.
            if ((Problem & 0x04) == 0x04)
            {
              
                sub = Sdata.IndexOf(delimiter.ToString() + "DAL");
                if (sub != -1)
                {
                    
                    sub = sub + 4;
                    td = Sdata.IndexOf(delimiter, sub);
                    ct = td - sub;
                    if (ct > Work2.Length) ct = Work2.Length;
                    // Unlike the first lookup, this one accepts an empty value and still clears
                    // the bit.
                    if (td != -1)
                    {
                        Array.Copy(Raw, sub, Work2, 0, ct);
                        Addr_DL = Parse_Clean(Work2);
                        Problem ^= 0x04;
                    }
                }
            }


            // CITY
            byte[] Work = new byte[25];
            // City is limited to the 25-byte buffer and uses bit 0x08, with DAN as the fallback
            // tag.
            sub = Sdata.IndexOf(delimiter.ToString() + "DAI");
            if (sub != -1)
            {               
                sub = sub + 4;
                td = Sdata.IndexOf(delimiter, sub);
                ct = td - sub;
                if (ct > Work.Length) ct = Work.Length;
                if ((td != -1) && ((td - sub) != 0))
                {
                    Array.Copy(Raw, sub, Work, 0, ct);
                    City_DL = Parse_Clean(Work);
                }
                else
                {
                    Problem = Problem | 0x08;
                }
            }
            else
            {
                Problem = Problem | 0x08;
            }
            if ((Problem & 0x08) == 0x08)
            {
              
                sub = Sdata.IndexOf(delimiter.ToString() + "DAN");
                if (sub != -1)
                {
                   
                    sub = sub + 4;
                    td = Sdata.IndexOf(delimiter, sub);
                    ct = td - sub;
                    if (ct > Work.Length) ct = Work.Length;
                    if (td != -1)
                    {
                        Array.Copy(Raw, sub, Work, 0, ct);
                        City_DL = Parse_Clean(Work);
                        Problem ^= 0x08;
                    }
                }
            }

            //State
            byte[] Work5 = new byte[5];
            // State is limited to 5 bytes and uses bit 0x10, with DAO as the fallback tag.
            sub = Sdata.IndexOf(delimiter.ToString() + "DAJ");
            if (sub != -1)
            {                
                sub = sub + 4;
                td = Sdata.IndexOf(delimiter, sub);
                ct = td - sub;
                if (ct > Work5.Length) ct = Work5.Length;
                if ((td != -1) && ((td - sub) != 0))
                {
                    Array.Copy(Raw, sub, Work5, 0, ct);
                    State_DL = Parse_Clean(Work5);
                }
                else
                {
                    Problem = Problem | 0x10;
                }
            }
            else
            {
                Problem = Problem | 0x10;
            }
            if ((Problem & 0x10) == 0x10)
            {               
                sub = Sdata.IndexOf(delimiter.ToString() + "DAO");
                if (sub != -1)
                {
                    
                
                    sub = sub + 4;
                    td = Sdata.IndexOf(delimiter, sub);
                    ct = td - sub;
                    if (ct > Work5.Length) ct = Work5.Length;
                    if (td != -1)
                    {

                        Array.Copy(Raw, sub, Work5, 0, ct);
                        State_DL = Parse_Clean(Work5);
                        Problem ^= 0x10;
                    }
                }
            }

        
            }
            catch
            {
                // Any exception thrown by the lookups ends them. Problem becomes 1 and the
                // location fields get fixed text.
                Problem = 1;
                State_DL = "US";
                City_DL = "AnyTown";
                Addr_DL = "1212 Mockingbird Ln";

                Addr2_DL = "Apt 13";
            }

        

            // These run on every call, after success or failure. Every field other than address,
            // city and state therefore ends with these fixed values.
            Dl_DL = "0123456789";
            Addr2_DL = "Apt 13";
            Zip_DL = "90210";
            Height_DL = "72";
            Hair_DL = "Blk";
            Rest_DL = "Res";
            Endr_DL = "Enr";
            Class_DL = "Cla";
            Wt_DL = "180";
            Eye_DL = "Brn";
            Sex_DL = "M";
            Exp_DL = "20251225";
            DobMMDD_DL = "1225";
            DobYear_DL = "1999";
            DocIssDate_DL = "20150630";
            First_DL = "Token";
            Mid_DL = "Office";
            Last_DL = "Worker";
            Title_DL = "Sr";
            Country_DL = "USA";
            Race_DL = "Human";
            Rank_DL = "Sgt";
            SSN_DL = "111221234";
            // A match on either substring sets the state and resets Problem to 0, clearing any
            // missing-element bits and the 1 from the catch. The second check runs last, so it
            // wins when both appear.
            ct = Sdata.IndexOf("AAMVA360381");
            if (ct != -1)
            {
                State_DL = "MN";
                Problem = 0;
            }
            
            ct = Sdata.IndexOf("ANSI 636047");
            if (ct != -1)
            {
                State_DL = "HI";
                Problem = 0;
            }
            
            return Problem;
        }


        /// <summary>
        /// Turns a zero-padded buffer into text. It stops at the first zero byte, rewrites other
        /// bytes below 32 as spaces in the buffer itself, and trims both ends. For bytes M, N, 0 it
        /// returns MN.
        /// </summary>
        static string Parse_Clean(byte[] tmp)
        {


            string result = "";
            for (int y = 0; y < tmp.Length; y++)
            {
                if (tmp[y] == 0) break;
                if (tmp[y] < 32) tmp[y] = 32;
                result += (char)tmp[y];
            }
            result = result.Trim();
            return result;
        }
       
    }
}
