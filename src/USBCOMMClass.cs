/*
 * Builds and decodes fixed 65-byte reports for a device conversation in which byte 0 is always 0
 * and byte 1 carries a command ID. Each request builder returns a new buffer with the payload
 * packed at fixed offsets and the unused tail padded with 0x00 or 0xFF. Most reply decoders first
 * check that byte 1 echoes the same command ID, return 1 on a match and 0 otherwise, and read
 * ASCII or little-endian fields at set offsets. Commands that target one string turn a string ID
 * into a bank byte and an index byte at offsets 2 and 3. No state is kept between calls, so
 * GetOneCDF_FileResults and GetProgramPicBuffer pass their progress in and out through parameters
 * across repeated calls.
 */
using System;
using System.Text;                                

namespace CVRPlus_USER_USB
{
    /// <summary>
    /// Every member is static and the class has no fields, so each call depends only on its
    /// arguments and calls can be made in any order or from any thread.
    /// </summary>
    public class USBCOMMClass
    {
        /// <summary>
        /// Sends command 0x08 with no payload; unlike most builders here, the padding is 0x00
        /// rather than 0xFF.
        /// </summary>
        public static byte[] GetResetDeviceCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x08;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0x00;               //Fill the rest of the bytes with 0x00.
            }

            return outputreport_bytes;
        }
        /// <summary>
        /// Command 0x02 with zero padding; the reply layout that GetQueryDeviceResults reads
        /// (packet size, memory type, region address and size) belongs to this request.
        /// </summary>
        public static byte[] GetQueryDeviceCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x02;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0x00;               //Fill the rest of the bytes with 0x00.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Command 0x37 padded with 0xFF; GetQueryDeviceFirmwareResults reads its reply and, unlike
        /// most decoders, does not check that byte 1 echoes 0x37.
        /// </summary>
        public static byte[] GetQueryDeviceFirmwareCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x37;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Command 0x80 with no payload, padded with 0xFF.
        /// </summary>
        public static byte[] GetBeepCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x80;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Command 0x88 with no payload, padded with 0xFF.
        /// </summary>
        public static byte[] EnterBootloaderModeCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x88;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Packs five two-character fields as single bytes at offsets 2-11, in the order year,
        /// month, day, hour, minute. Only the first two characters of each string are used, and a
        /// string shorter than two characters throws IndexOutOfRangeException. The (byte) cast
        /// keeps only the low 8 bits of each char, so non-ASCII characters are not encoded in any
        /// checked way. GetDateTimeResults reads the same ten offsets back.
        /// </summary>
        public static byte[] SendDateTime(string year, string month, string day, string hour, string minute)
        {
            byte[] outputreport_bytes = new byte[65];
            
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x82;                   //CMD ID byte                       //1
            outputreport_bytes[2] = (byte)year[0];          //year[0]                           //2
            outputreport_bytes[3] = (byte)year[1];          //year[1]                           //3
            outputreport_bytes[4] = (byte)month[0];         //month[0]                          //4
            outputreport_bytes[5] = (byte)month[1];         //month[1]                          //5
            outputreport_bytes[6] = (byte)day[0];           //day[0]                            //6
            outputreport_bytes[7] = (byte)day[1];           //day[1]                            //7
            outputreport_bytes[8] = (byte)hour[0];          //hour[0]                           //8
            outputreport_bytes[9] = (byte)hour[1];          //hour[1]                           //9
            outputreport_bytes[10] = (byte)minute[0];       //minute[0]                         //10
            outputreport_bytes[11] = (byte)minute[1];       //minute[1]                         //11
            for (uint i = 12; i < 65; i++)                  //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;		        //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Returns 1 only when the reply echoes command 0x82 at byte 1. No other byte of the reply
        /// is examined.
        /// </summary>
        public static int SetDateTimeConfirmation(byte[] INBuffer)
        {

            if (INBuffer[1] == 0x82)
                return 1;
            return 0;

        }

        /// <summary>
        /// Command 0x83 with no payload; its reply is decoded by GetDateTimeResults.
        /// </summary>
        public static byte[] GetDateTimeCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x83;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;
        }

        /// <summary>
        /// Decodes the two-byte ASCII fields at offsets 2-11 that SendDateTime writes, then builds
        /// date_str as month/day/year and time_str as hour:minute. Each field stays two characters
        /// wide, so date_str is always eight characters in the MM/DD/YY pattern on the success
        /// path.
        /// </summary>
        public static int GetDateTimeResults(byte[] INBuffer, out string year, out string month, out string day, out string hour, out string minute, out string date_str, out string time_str)
        {
            // One two-byte buffer is reused for all five fields; both bytes are overwritten before
            // each GetString call, so nothing from the previous field carries over.
            byte[] bytearray = new byte[2];
            ASCIIEncoding encoding = new ASCIIEncoding();

            date_str = "";
            time_str = "";

            if (INBuffer[1] == 0x83)
            {


                bytearray[0] = INBuffer[2];
                bytearray[1] = INBuffer[3];
                year = encoding.GetString(bytearray);
                bytearray[0] = INBuffer[4];
                bytearray[1] = INBuffer[5];
                month = encoding.GetString(bytearray);
                bytearray[0] = INBuffer[6];
                bytearray[1] = INBuffer[7];
                day = encoding.GetString(bytearray);
                bytearray[0] = INBuffer[8];
                bytearray[1] = INBuffer[9];
                hour = encoding.GetString(bytearray);
                bytearray[0] = INBuffer[10];
                bytearray[1] = INBuffer[11];
                minute = encoding.GetString(bytearray);
                date_str = month + "/" + day + "/" + year;
                time_str = hour + ":" + minute;
                return 1;
            }
            else
            {
                // When byte 1 is not 0x83, every out value is still set to a fixed placeholder.
                // The caller must use the return value of 0, not the strings, to tell a failed
                // read from a real one.
                year = "00";
                month = "01";
                day = "01";
                hour = "00";
                minute = "00";
                date_str = "01/01/00";
                time_str = "00:00";

                return 0;
            }
        }

        /// <summary>
        /// Builds command 0x81, which requests limits for one string. IDs below 8 map to bank 0
        /// with the ID as index, and higher IDs map to bank 1 with index ID minus 8. For example,
        /// ID 10 gives bank 1, index 2, and ID 3 gives bank 0, index 3. A negative ID falls into
        /// bank 0, and its byte cast wraps, so -1 becomes index 255.
        /// </summary>
        public static byte[] GetOneStringLimitsCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }
            
            // The reply to this request is decoded by GetOneStringLimitsResults, which uses the
            // bank byte echoed at offset 2 to choose its layout.
            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x81;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }
      
            return outputreport_bytes;

        }

        /// <summary>
        /// Same bank and index mapping as GetOneStringLimitsCommand, but with command 0x84; its
        /// reply is decoded by GetCVRStringInfoResults.
        /// </summary>
        public static byte[] GetOneStringInfoCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x84;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }

        /// <summary>
        /// Reads a reading count and the date and time of the last reading from a 0x84 reply. The
        /// date is eight ASCII bytes at 6-13 and the time five bytes at 16-20. Bytes 14 and 15 are
        /// skipped. Zero bytes inside those ranges are decoded as '\0' characters and are not
        /// trimmed.
        /// </summary>
        public static int GetCVRStringInfoResults(byte[] INBuffer, out int num_Readings_int, out string dateoflastreading, out string timeoflastreading)
        {
            byte[] bytearray = new byte[8];
            byte[] bytearray1 = new byte[5];

            ASCIIEncoding encoding = new ASCIIEncoding();
            if (INBuffer[1] == 0x84)
            {
                // The count is a little-endian 16-bit value: bytes 0x2C and 0x01 give 44 + 256 * 1
                // = 300, so the range is 0-65535.
                num_Readings_int = INBuffer[4] + (256 * INBuffer[5]);
                bytearray[0] = INBuffer[6];
                bytearray[1] = INBuffer[7];
                bytearray[2] = INBuffer[8];
                bytearray[3] = INBuffer[9];
                bytearray[4] = INBuffer[10];
                bytearray[5] = INBuffer[11];
                bytearray[6] = INBuffer[12];
                bytearray[7] = INBuffer[13];
                dateoflastreading = encoding.GetString(bytearray);
                bytearray1[0] = INBuffer[16];
                bytearray1[1] = INBuffer[17];
                bytearray1[2] = INBuffer[18];
                bytearray1[3] = INBuffer[19];
                bytearray1[4] = INBuffer[20];
                timeoflastreading = encoding.GetString(bytearray1);
                return 1;
            }
            else
            {
                // Mismatch path: the count is set to 0 and both strings to empty, alongside return
                // value 0.
                num_Readings_int = 0;
                dateoflastreading = "";
                timeoflastreading = "";
                return 0;
            }

        }

        /// <summary>
        /// Same bank and index mapping as the other per-string builders, with command 0x87;
        /// GetOneStringStatsResults decodes the reply.
        /// </summary>
        public static byte[] GetOneStrStatsCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x87;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }


        /// <summary>
        /// Decodes a 0x87 statistics reply. Bank 1 carries only voltage fields (max, min, avg, sum,
        /// with cell numbers for max and min). Any other bank carries specific-gravity and
        /// temperature fields. The group the bank does not carry is returned as empty strings. Each
        /// field goes through CleanString, so it ends at its first zero byte.
        /// </summary>
        public static int GetOneStringStatsResults(byte[] INBuffer, 
            out string V_max_value, out string V_max_cellnum, out string V_min_value, out string V_min_cellnum, out string V_avg, out string V_sum,
            out string SG_max_value, out string SG_max_cellnum, out string SG_min_value, out string SG_min_cellnum, out string SG_avg,
            out string T_max_value, out string T_max_cellnum, out string T_min_value, out string T_min_cellnum, out string T_avg)
        {
            // The eight-byte buffer is shared by all fields. Each field writes an explicit 0 right
            // after its last byte, so leftover bytes from a longer earlier field lie past that
            // zero. CleanString drops everything after the zero, so those leftover bytes never
            // reach the output.
            byte[] bytearray = new byte[8];
            string tempstring;
            byte string_bank;

            ASCIIEncoding encoding = new ASCIIEncoding();
            if (INBuffer[1] == 0x87)
            {
                string_bank = INBuffer[2];

                // Bank 1 layout: six-byte values at 4-9, 13-18 and 22-27, three-byte cell numbers
                // at 10-12 and 19-21, and a five-byte sum at 28-32.
                if (string_bank == 0x1)
                {
                    bytearray[0] = INBuffer[4];
                    bytearray[1] = INBuffer[5];
                    bytearray[2] = INBuffer[6];
                    bytearray[3] = INBuffer[7];
                    bytearray[4] = INBuffer[8];
                    bytearray[5] = INBuffer[9];
                    // Index 7 is never written and stays 0 from allocation, so the longest field
                    // is six characters.
                    bytearray[6] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_max_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[10];
                    bytearray[1] = INBuffer[11];
                    bytearray[2] = INBuffer[12];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_max_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[13];
                    bytearray[1] = INBuffer[14];
                    bytearray[2] = INBuffer[15];
                    bytearray[3] = INBuffer[16];
                    bytearray[4] = INBuffer[17];
                    bytearray[5] = INBuffer[18];
                    bytearray[6] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_min_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[19];
                    bytearray[1] = INBuffer[20];
                    bytearray[2] = INBuffer[21];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_min_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[22];
                    bytearray[1] = INBuffer[23];
                    bytearray[2] = INBuffer[24];
                    bytearray[3] = INBuffer[25];
                    bytearray[4] = INBuffer[26];
                    bytearray[5] = INBuffer[27];
                    bytearray[6] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_avg = CleanString(tempstring);
                    bytearray[0] = INBuffer[28];
                    bytearray[1] = INBuffer[29];
                    bytearray[2] = INBuffer[30];
                    bytearray[3] = INBuffer[31];
                    bytearray[4] = INBuffer[32];
                    // The sum is one byte shorter than the other voltage values, so its terminator
                    // goes at index 5.
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    V_sum = CleanString(tempstring);

                    // Out parameters must be assigned on every path, so the unused group is
                    // blanked, not left unset.
                    SG_max_value = "";
                    SG_max_cellnum = "";
                    SG_min_value = "";
                    SG_min_cellnum = "";
                    SG_avg = "";

                    T_max_value = "";
                    T_max_cellnum = "";
                    T_min_value = "";
                    T_min_cellnum = "";
                    T_avg = "";
                }
                else
                {
                    // This branch handles every bank other than 1, including 0. Its values are
                    // five bytes wide (SG at 4-8, 12-16, 20-24) and its cell numbers three bytes
                    // (9-11, 17-19).
                    bytearray[0] = INBuffer[4];
                    bytearray[1] = INBuffer[5];
                    bytearray[2] = INBuffer[6];
                    bytearray[3] = INBuffer[7];
                    bytearray[4] = INBuffer[8];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    SG_max_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[9];
                    bytearray[1] = INBuffer[10];
                    bytearray[2] = INBuffer[11];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    SG_max_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[12];
                    bytearray[1] = INBuffer[13];
                    bytearray[2] = INBuffer[14];
                    bytearray[3] = INBuffer[15];
                    bytearray[4] = INBuffer[16];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    SG_min_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[17];
                    bytearray[1] = INBuffer[18];
                    bytearray[2] = INBuffer[19];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    SG_min_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[20];
                    bytearray[1] = INBuffer[21];
                    bytearray[2] = INBuffer[22];
                    bytearray[3] = INBuffer[23];
                    bytearray[4] = INBuffer[24];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    SG_avg = CleanString(tempstring);

                    // Temperature fields follow directly after the SG average: values at 25-29,
                    // 33-37 and 41-45, and cell numbers at 30-32 and 38-40.
                    bytearray[0] = INBuffer[25];
                    bytearray[1] = INBuffer[26];
                    bytearray[2] = INBuffer[27];
                    bytearray[3] = INBuffer[28];
                    bytearray[4] = INBuffer[29];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    T_max_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[30];
                    bytearray[1] = INBuffer[31];
                    bytearray[2] = INBuffer[32];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    T_max_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[33];
                    bytearray[1] = INBuffer[34];
                    bytearray[2] = INBuffer[35];
                    bytearray[3] = INBuffer[36];
                    bytearray[4] = INBuffer[37];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    T_min_value = CleanString(tempstring);
                    bytearray[0] = INBuffer[38];
                    bytearray[1] = INBuffer[39];
                    bytearray[2] = INBuffer[40];
                    bytearray[3] = 0;
                    tempstring = encoding.GetString(bytearray);
                    T_min_cellnum = CleanString(tempstring);
                    bytearray[0] = INBuffer[41];
                    bytearray[1] = INBuffer[42];
                    bytearray[2] = INBuffer[43];
                    bytearray[3] = INBuffer[44];
                    bytearray[4] = INBuffer[45];
                    bytearray[5] = 0;
                    tempstring = encoding.GetString(bytearray);
                    T_avg = CleanString(tempstring);

                    V_max_value = "";
                    V_max_cellnum = "";
                    V_min_value = "";
                    V_min_cellnum = "";
                    V_avg = "";
                    V_sum = "";
                }
                    // Both bank layouts report success the same way; the caller needs the bank it
                    // asked for to know which group of outputs holds data.
                    return 1;
            }
            else
            {

                // On a command-ID mismatch, all sixteen outputs are empty and the method returns
                // 0.
                V_max_value = "";
                V_max_cellnum = "";
                V_min_value = "";
                V_min_cellnum = "";
                V_avg = "";
                V_sum = "";

                SG_max_value = "";
                SG_max_cellnum = "";
                SG_min_value = "";
                SG_min_cellnum = "";
                SG_avg = "";

                T_max_value = "";
                T_max_cellnum = "";
                T_min_value = "";
                T_min_cellnum = "";
                T_avg = "";
                return 0;
            }
        }

        /// <summary>
        /// Copies characters up to the first one whose low byte is zero, decodes them as ASCII, and
        /// strips the padding. A string with no zero is copied whole.
        /// </summary>
        public static string CleanString(string In_String)
        {
            // The scratch buffer is fixed at 200 bytes, so input with more than 200 characters
            // before its first zero throws IndexOutOfRangeException.
            byte[] tempbytearray = new byte[200];
            ASCIIEncoding encoding = new ASCIIEncoding();
            int i = 0;
            while (i < In_String.Length)
            {
                // The test uses only the low 8 bits of the char, so a char such as U+0100 also
                // ends the string.
                if((byte)In_String[i] == 0)
                {
                    break;
                }
                tempbytearray[i] = (byte)In_String[i];
                i++;
            }
            // GetString decodes all 200 bytes, and the unused tail becomes '\0' characters that
            // Trim removes. Bytes above 0x7F come back as '?' under ASCIIEncoding.
            return encoding.GetString(tempbytearray).Trim('\0');
        }

        /// <summary>
        /// Builds command 0x90 carrying a file name for one string, with the same bank and index
        /// mapping as the other per-string builders. GetOneFilenameResults on the reading side
        /// accepts only names ending in ".adf".
        /// </summary>
        public static byte[] SendOneFileNameCommand(int String_ID_int, string Filename)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x90;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3

            // At most 60 characters fit, at bytes 4-63; extra characters are dropped, and each
            // char is cut to its low byte.
            for(int i = 0; (i < Filename.Length && i < 60); i++)
            {
                outputreport_bytes[i + 4] = (byte)Filename[i];
            }
            // The fill starts one byte past the name, so the byte right after the last character
            // keeps its 0 from allocation and serves as a terminator. For a 10-character name,
            // bytes 4-13 hold the name, byte 14 is 0 and bytes 15-64 are 0xFF. For names of 60 or
            // more characters, the loop does not run.
            for (int i = (4 + Filename.Length + 1); i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }



               



        /// <summary>
        /// Returns 1 only when the reply echoes command 0x90 at byte 1.
        /// </summary>
        public static int SendOneFileNameResults(byte[] INBuffer)
        {

            if (INBuffer[1] == 0x90)
                return 1;
            return 0;

        }

        /// <summary>
        /// Builds command 0x85, which writes alarm limits for one string. Bank 1 takes only the two
        /// voltage limits, and other banks take the SG and temperature limits. The decimal point is
        /// removed from each value, so every limit goes out as five ASCII digits.
        /// GetOneStringLimitsResults reads them back from the same offsets.
        /// </summary>
        public static byte[] SendOneLimitsCommand(int String_ID_int, string Vlim_hi, string Vlim_lo, string SGlim_hi, string SGlim_lo, string Tlim_hi, string Tlim_lo)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x85;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            //Send the right voltage limits

            if(Vlim_hi == "")
                Vlim_hi = "20.000";
            // Each empty argument, including Vlim_hi above, is replaced by a default in the fixed
            // shape the packing below indexes into. Voltage is "NN.NNN", SG is "N.NNN" and
            // temperature is "NNN.N". A non-empty argument must follow the same shape or it is
            // packed wrongly, and one shorter than the highest index read throws.
            if(Vlim_lo == "")
                Vlim_lo = "00.000";
            if(SGlim_hi == "")
                SGlim_hi = "2.000";
            if(SGlim_lo == "")
                SGlim_lo = "0.000";
            if(Tlim_hi == "")
                Tlim_hi = "200.0";
            if(Tlim_lo == "")
                Tlim_lo = "000.0";

            
            // Bank 1 sends only voltage limits. The SG and temperature arguments are still
            // defaulted above but are not written.
            if (string_bank == 1)
            {
                // Index 2 is the decimal point and is skipped, so "20.000" is sent as the digits
                // 2,0,0,0,0 at bytes 4-8.
                outputreport_bytes[4] = (byte)Vlim_hi[0];                 //4
                outputreport_bytes[5] = (byte)Vlim_hi[1];                 //5
                outputreport_bytes[6] = (byte)Vlim_hi[3];                 //6
                outputreport_bytes[7] = (byte)Vlim_hi[4];                 //7
                outputreport_bytes[8] = (byte)Vlim_hi[5];                 //8

                outputreport_bytes[9] = (byte)Vlim_lo[0];                 //9
                outputreport_bytes[10] = (byte)Vlim_lo[1];                 //10
                outputreport_bytes[11] = (byte)Vlim_lo[3];                 //11
                outputreport_bytes[12] = (byte)Vlim_lo[4];                 //12
                outputreport_bytes[13] = (byte)Vlim_lo[5];                 //13
                // Voltage data ends at byte 13, so padding starts at 14.
                for (uint i = 14; i < 65; i++)                   //pump out the reset of the report
                {
                    outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
                }  
                return outputreport_bytes;

            }
            else
            {
                // For other banks, each SG limit gets a leading '0' and drops the point at index
                // 1. Default "2.000" is sent as 0,2,0,0,0 at bytes 4-8, and "0.000" as 0,0,0,0,0
                // at bytes 9-13.
                outputreport_bytes[4] = (byte)'0';                 //4
                outputreport_bytes[5] = (byte)SGlim_hi[0];                 //5
                outputreport_bytes[6] = (byte)SGlim_hi[2];                 //6
                outputreport_bytes[7] = (byte)SGlim_hi[3];                 //7
                outputreport_bytes[8] = (byte)SGlim_hi[4];                 //8

                outputreport_bytes[9] = (byte)'0';                 //9
                outputreport_bytes[10] = (byte)SGlim_lo[0];                 //10
                outputreport_bytes[11] = (byte)SGlim_lo[2];                 //11
                outputreport_bytes[12] = (byte)SGlim_lo[3];                 //12
                outputreport_bytes[13] = (byte)SGlim_lo[4];                 //13

                outputreport_bytes[14] = (byte)'0';                 //14
                // Temperature drops the point at index 3 after its own leading '0', so "200.0"
                // becomes 0,2,0,0,0 at bytes 14-18.
                outputreport_bytes[15] = (byte)Tlim_hi[0];                 //15
                outputreport_bytes[16] = (byte)Tlim_hi[1];                 //16
                outputreport_bytes[17] = (byte)Tlim_hi[2];                 //17
                outputreport_bytes[18] = (byte)Tlim_hi[4];                 //18

                outputreport_bytes[19] = (byte)'0';                 //19
                outputreport_bytes[20] = (byte)Tlim_lo[0];                 //20
                outputreport_bytes[21] = (byte)Tlim_lo[1];                 //21
                outputreport_bytes[22] = (byte)Tlim_lo[2];                 //22
                outputreport_bytes[23] = (byte)Tlim_lo[4];                 //23

                // Four five-byte fields end at byte 23, so padding starts at 24.
                for (uint i = 24; i < 65; i++)                   //pump out the reset of the report
                {
                    outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
                }
                return outputreport_bytes;
            }
        }

        /// <summary>
        /// Returns 1 only when the reply echoes command 0x85 at byte 1.
        /// </summary>
        public static int SendOneLimitsResults(byte[] INBuffer)
        {

            if (INBuffer[1] == 0x85)
                return 1;
            return 0;

        }




        /// <summary>
        /// Command 0x91 requests the stored file name for one string, with the usual bank and index
        /// mapping; GetOneFilenameResults decodes the reply.
        /// </summary>
        public static byte[] GetOneFilenameCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x91;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }

        /// <summary>
        /// Reads a zero-terminated name from byte 4 onward. It keeps the name only if it is at
        /// least five characters and its last four are exactly ".adf". Any other name, or no
        /// terminator at all, gives an empty Filename. Once the command ID matches, the method
        /// returns 1 even when the name is rejected, so an empty name means nothing valid is
        /// stored.
        /// </summary>
        public static int GetOneFilenameResults(byte[] INBuffer, out string Filename)
        {
            string tempstring = "";
            int i;
            Filename = "";
            char tempchar;

            if (INBuffer[1] == 0x91)
            {
               

                // Characters collect one by one, including the terminating '\0'; Convert.ToChar
                // maps each byte to the char with the same code.
                for (i = 4; i < 65; i++)
                {
                    tempchar = Convert.ToChar(INBuffer[i]);
                    tempstring  += tempchar;
                    if (tempchar == '\0')
                    {
                        // CleanString cuts the collected text at the '\0' just appended.
                        Filename = CleanString(tempstring);
                        if (Filename.Length < 5)
                        {
                            Filename = "";
                            return 1;
                        }
                        // Removing all but the last four characters leaves the extension. The
                        // comparison is case-sensitive, so "NAME.ADF" is rejected.
                        tempstring = Filename.Remove(0, (Filename.Length - 4));

                        if (tempstring != ".adf")
                        {
                            Filename = "";
                            return 1;
                        }


                        return 1;
                    }
                }
                // Reached only when bytes 4-64 contain no zero byte.
                Filename = "";
                return 1;
            }
            else
            {
                        Filename = "";
                        return 0;
            }
        }

        /// <summary>
        /// Command 0x86 starts a file transfer for one string, with the usual bank and index
        /// mapping. The data comes back over several reports, which GetOneCDF_FileResults is called
        /// on one at a time.
        /// </summary>
        public static byte[] GetOneCDF_FileCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x86;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }

        /// <summary>
        /// Command 0x89 deletes one string's data, with the usual bank and index mapping.
        /// </summary>
        public static byte[] GetDeleteOneStrCommand(int String_ID_int)
        {
            byte string_bank = 0;
            byte string_index = 0;

            if (String_ID_int < 8)
            {
                string_bank = 0x00;
                string_index = (byte)String_ID_int;
            }
            else
            {
                string_bank = 0x01;
                string_index = (byte)(String_ID_int - 8);
            }

            byte[] outputreport_bytes = new byte[65];
            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x89;                   //CMD ID byte                       //1
            outputreport_bytes[2] = string_bank;            //String bank byte                  //2
            outputreport_bytes[3] = string_index;           //String index byte                 //3
            for (uint i = 4; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0xFF;               //Fill the rest of the bytes with 0xFF.
            }

            return outputreport_bytes;

        }

        /// <summary>
        /// Returns 1 only when the reply echoes command 0x89 at byte 1.
        /// </summary>
        public static int GetDeleteOneStrResults(byte[] INBuffer)
        {
            if (INBuffer[1] == 0x89)
                return 1;
            return 0;

        }

        /// <summary>
        /// Adds one 0x86 report to a text transfer that spans several reports. The caller passes
        /// back the previous call's line count, page count, text so far and unfinished line. Only
        /// text that ends in '\n' is moved into cdf_str. A partial line stays in temp_str and
        /// continues in the next report. Every completed line is also echoed to the console.
        /// </summary>
        public static int GetOneCDF_FileResults(byte[] INBuffer, int linecount_recieved_in, int pages_recieved_in, 
            string cdf_str_in, string temp_str, out int pages_recieved_out, out int linecount_recieved_out, out string cdf_str_out, out string temp_str_out)
        {
            int num_pages;
            char tempchar;
            int i;

            if (INBuffer[1] == 0x86)
            {
                // The page count is little-endian in bytes 4-5; bytes 0x03 and 0x01 give 3 + 256 =
                // 259.
                num_pages = INBuffer[4] + (256 * INBuffer[5]);
                // Text occupies bytes 6-64, so one report holds up to 59 characters.
                for (i = 6; i < 65; i++)
                {
                    tempchar = Convert.ToChar(INBuffer[i]);
                    temp_str += tempchar;
                    // Only a newline commits the pending text; a line without a final '\n' is
                    // never added to cdf_str.
                    if (tempchar == '\n')
                    {
                        cdf_str_in += temp_str;
                        Console.Write(temp_str);
                        temp_str = "";
                        linecount_recieved_in += 1;
                    }
                    if (linecount_recieved_in > (num_pages + 29))
                    {
                        break;
                    }
                }
                // The page counter moves only for a report with the matching command ID.
                pages_recieved_in++;
            }
                // A report with any other command ID leaves every value unchanged. The method
                // returns 1 either way, so the return value cannot show a mismatch.
                pages_recieved_out = pages_recieved_in;
                linecount_recieved_out = linecount_recieved_in;
                cdf_str_out = cdf_str_in;
                temp_str_out = temp_str;
                return 1;
        }






        /// <summary>
        /// Reads back the five-digit limit fields that SendOneLimitsCommand packs. For bank 1, the
        /// voltage high and low are at 4-8 and 9-13. For any other bank, SG high and low are at 4-8
        /// and 9-13 and temperature high and low at 14-18 and 19-23. Values come back without a
        /// decimal point and without CleanString, so zero bytes stay in the strings.
        /// </summary>
        public static int GetOneStringLimitsResults(byte[] INBuffer, 
            out string V_limit_hi, out string V_limit_lo, out string SG_limit_hi, out string SG_limit_lo,
            out string Temp_limit_hi, out string Temp_limit_lo)
        {
            byte[] bytearray = new byte[5];
            byte string_bank;

            ASCIIEncoding encoding = new ASCIIEncoding();
            if (INBuffer[1] == 0x81)
            {
                string_bank = INBuffer[2];
                // The bank byte echoed at offset 2 decides the layout, not the ID the caller
                // requested.
                if (string_bank == 1)
                {
                    bytearray[0] = INBuffer[4];
                    bytearray[1] = INBuffer[5];
                    bytearray[2] = INBuffer[6];
                    bytearray[3] = INBuffer[7];
                    bytearray[4] = INBuffer[8];
                    V_limit_hi = encoding.GetString(bytearray);
                    bytearray[0] = INBuffer[9];
                    bytearray[1] = INBuffer[10];
                    bytearray[2] = INBuffer[11];
                    bytearray[3] = INBuffer[12];
                    bytearray[4] = INBuffer[13];
                    V_limit_lo = encoding.GetString(bytearray);
                    SG_limit_hi = "";
                    SG_limit_lo = "";
                    Temp_limit_hi = "";
                    Temp_limit_lo = "";

                }
                else
                {

                    // Every bank other than 1, including 0, uses the four-field layout.
                    bytearray[0] = INBuffer[4];
                    bytearray[1] = INBuffer[5];
                    bytearray[2] = INBuffer[6];
                    bytearray[3] = INBuffer[7];
                    bytearray[4] = INBuffer[8];
                    SG_limit_hi = encoding.GetString(bytearray);
                    bytearray[0] = INBuffer[9];
                    bytearray[1] = INBuffer[10];
                    bytearray[2] = INBuffer[11];
                    bytearray[3] = INBuffer[12];
                    bytearray[4] = INBuffer[13];
                    SG_limit_lo = encoding.GetString(bytearray);
                    
                    bytearray[0] = INBuffer[14];
                    bytearray[1] = INBuffer[15];
                    bytearray[2] = INBuffer[16];
                    bytearray[3] = INBuffer[17];
                    bytearray[4] = INBuffer[18];
                    Temp_limit_hi = encoding.GetString(bytearray);
                    bytearray[0] = INBuffer[19];
                    bytearray[1] = INBuffer[20];
                    bytearray[2] = INBuffer[21];
                    bytearray[3] = INBuffer[22];
                    bytearray[4] = INBuffer[23];
                    Temp_limit_lo = encoding.GetString(bytearray);

                    V_limit_lo = "";
                    V_limit_hi = "";
                }
                return 1;
            }
            else
            {
                // Mismatch path: all six limits are empty and the method returns 0.
                V_limit_lo = "";
                V_limit_hi = "";
                SG_limit_hi = "";
                SG_limit_lo = "";
                Temp_limit_hi = "";
                Temp_limit_lo = "";
                return 0;
            }

        }

        /// <summary>
        /// Command 0x04 with zero padding and no payload.
        /// </summary>
        public static byte[] GetEraseDeviceCommand()
        {
            byte[] outputreport_bytes = new byte[65];

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x04;                   //CMD ID byte                       //1
            for (uint i = 2; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0x00;               //Fill the rest of the bytes with 0x00.
            }

            return outputreport_bytes;
        }



        /// <summary>
        /// Decodes seven ASCII bytes at offsets 3-9 as the firmware string. It neither checks byte
        /// 1 nor strips zero bytes, and it always returns 1, so any buffer of at least 10 bytes
        /// gives a string.
        /// </summary>
        public static int GetQueryDeviceFirmwareResults(byte[] INBuffer, out string firmware_str)
        {
            byte[] bytearray = new byte[7];


            bytearray[0] = INBuffer[3];
            bytearray[1] = INBuffer[4];
            bytearray[2] = INBuffer[5];
            bytearray[3] = INBuffer[6];
            bytearray[4] = INBuffer[7];
            bytearray[5] = INBuffer[8];
            bytearray[6] = INBuffer[9];
            ASCIIEncoding encoding = new ASCIIEncoding();
            firmware_str = encoding.GetString(bytearray);

            return 1;
        }

        /// <summary>
        /// Reads the packet size from byte 2, a memory-type byte from byte 4, and two 32-bit values
        /// from bytes 5-8 and 9-12. GetProgramPicBuffer takes parameters of the same names. Byte 3
        /// is not read, byte 1 is not checked, and the method always returns 1.
        /// </summary>
        public static int GetQueryDeviceResults(byte[] INBuffer, out byte bytesPerPacket, out byte MemReg_Type, out long MemReg_Address, out long MemReg_Size)
        {
            byte[] bytearray = new byte[4];
            byte[] bytearray1 = new byte[4];


            bytesPerPacket = INBuffer[2];

            MemReg_Type = INBuffer[4];

            bytearray[0] = INBuffer[5];
            bytearray[1] = INBuffer[6];
            bytearray[2] = INBuffer[7];
            bytearray[3] = INBuffer[8];
            bytearray1[0] = INBuffer[9];
            bytearray1[1] = INBuffer[10];
            bytearray1[2] = INBuffer[11];
            bytearray1[3] = INBuffer[12];

            
            // BitConverter uses the machine's byte order, so on little-endian hosts bytes 5-8 are
            // read lowest first. The signed 32-bit result is widened to long, so a value at or
            // above 0x80000000 becomes negative.
            MemReg_Address = BitConverter.ToInt32(bytearray,0);
                       
            MemReg_Size = BitConverter.ToInt32(bytearray1,0);
            

            
            return 1;
        }



        /// <summary>
        /// Builds one program-memory write (0x05) for bytesPerPacket bytes starting at address.
        /// new_address and new_program_data_index return the advanced positions for the next call.
        /// programming_status is set to 0xFF when the region end was reached, else to 0x01 when the
        /// packet held only 0xFF data; otherwise it stays 0. When the end is reached, the command
        /// ID becomes 0x06.
        /// </summary>
        public static byte[] GetProgramPicBuffer(long address, byte[] program_data,
            long program_data_index, long bytesPerPacket, byte bytesPerAddress, long MemReg_Address, long MemReg_Size,
            out byte programming_status, out long new_address, out long new_program_data_index )
        {
            // Layout of the write report: command at 1, address at 2-5, data-byte count at 6, data
            // from byte 9. Bytes 7 and 8 stay 0. Because data starts at 9, one report holds at
            // most 56 data bytes.
            byte[] outputreport_bytes = new byte[65];
            byte[] bytearray;
            byte bytes_per_address_count;
            byte i;

            // Stays true only while every data byte seen is 0xFF or falls in the two-byte-address
            // exception below. The caller uses this, through programming_status 0x01, to tell
            // blank data from data to write.
            bool Write_Flag = true;
            bool Exit_BL_Flag = false;

            programming_status = 0;

            // Counts bytes within the current address, from 1 up to bytesPerAddress, so address
            // advances once per bytesPerAddress data bytes.
            bytes_per_address_count = 0x01;

            outputreport_bytes[0] = 0x0;                    //First and only report ID byte     //0
            outputreport_bytes[1] = 0x05;                   //CMD ID byte                       //1
            // GetBytes on a long gives eight bytes in machine order, and only the first four are
            // sent. On little-endian hosts this is the low 32 bits, lowest byte first.
            bytearray = BitConverter.GetBytes(address);
            outputreport_bytes[2] = bytearray[0];                   //PM Address byte 1
            outputreport_bytes[3] = bytearray[1];                   //PM Address byte 2
            outputreport_bytes[4] = bytearray[2];                   //PM Address byte 3	
            outputreport_bytes[5] = bytearray[3];                   //PM Address byte 4
            for (i = 6; i < 65; i++)                   //pump out the reset of the report
            {
                outputreport_bytes[i] = 0x00;               //Fill the rest of the bytes with 0x00.
            }


            // Each pass copies one data byte, advances program_data_index, and may advance
            // address. The caller must make sure program_data holds bytesPerPacket bytes from the
            // index, or the read throws.
            for (i = 0; i < bytesPerPacket; i++)
            {
                outputreport_bytes[i + 9] = program_data[program_data_index];
                program_data_index++;
                if (outputreport_bytes[i + 9] != 0XFF)
                {

                    // A non-0xFF byte still counts as blank only when bytesPerAddress is 2,
                    // address is odd, and it is the second byte of that address. Every other
                    // non-0xFF byte clears Write_Flag.
                    if (bytesPerAddress == 2)
                    {
                        if (address % 2 != 0)
                        {
                            if (bytes_per_address_count == 2)
                            {

                            }
                            else
                            {
                                Write_Flag = false;
                            }
                        }
                        else
                            Write_Flag = false;

                    }
                    else
                        Write_Flag = false;
                }

                // With bytesPerAddress 2, the count goes 1, 2, and then address moves up by 1 and
                // the count restarts at 1. With bytesPerAddress 1, address moves up on every byte.
                if (bytes_per_address_count == bytesPerAddress)
                {
                    address++;
                    bytes_per_address_count = 1;
                }
                else
                    bytes_per_address_count ++;

                // Stops as soon as address reaches the end of the region, MemReg_Address +
                // MemReg_Size. This can happen partway through a packet.
                if (address >= (MemReg_Address + MemReg_Size))
                {
                        // The break skips the loop's own increment, so i is bumped here to hold
                        // the number of bytes actually copied.
                        i++;
                        // Shifts the copied bytes so they end at byte 64 and zeroes the bytes
                        // below them, 56 positions in all. With bytesPerPacket 56, the source
                        // index is i + 8 - k, so data at 9 to i+8 moves to 65-i to 64, and bytes 9
                        // to 64-i become 0.
                        for (byte k = 0; k < 56; k++)
                        {
                            if(k < i)
                                outputreport_bytes[65 - k - 1] = outputreport_bytes[(i + 65 - bytesPerPacket - k - 1)];
                            else
                                outputreport_bytes[65 - k - 1] = 0;


                        }
                        Exit_BL_Flag = true;
                        break;
                }


            }
            

            
            // Byte 6 tells the receiver how many data bytes the report holds: bytesPerPacket after
            // a full loop, or the shortened count at the region end.
            outputreport_bytes[6] = i;

            // Ending the region takes precedence over the blank check. A final packet is
            // relabelled 0x06 even if all its data is 0xFF.
            if(Write_Flag != true || Exit_BL_Flag == true)
            {
                if (Exit_BL_Flag == true)
                {
                    outputreport_bytes[1] = 0x06;
                    programming_status = 0xFF;
                }
                
                new_address = address;
                new_program_data_index = program_data_index;
                return outputreport_bytes;

}
            else
            {
                // Whole packet counted as blank; the report is still built and returned with
                // command 0x05, and the positions still advance so the caller can move past it.
                programming_status = 0x01;
                new_address = address;
                new_program_data_index = program_data_index;
                return outputreport_bytes;
            }


        }






    }   

}
