/*
 * Tests the library's request builders and reply decoders, one test per job. Each test builds a
 * request and checks it with AssertReport, then decodes a reply that Reply lays out as a 65-byte
 * buffer with the command at byte 1 and ASCII text at a chosen offset. Limits and Stats gather
 * each decoder's many out parameters into one array so a whole result compares in one assertion;
 * RuleTests imports these helpers statically. Download and the bootloader test chain calls,
 * passing each call's outputs into the next.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CVRPlus_USER_USB;
using Xunit;

// One test for each job in the library's job list: each builds the request with the library and
// decodes a reply laid out as the device sends it.
public class JobTests
{
    internal static byte[] Reply(byte command, int at, string text)
    {
        // Bytes not written stay zero, so a short text is followed by NULs up to byte 64; the
        // caller must keep at + text.Length within 65.
        byte[] reply = new byte[65];
        reply[1] = command;
        for (int i = 0; i < text.Length; i++)
            reply[at + i] = (byte)text[i];
        return reply;
    }

    /// <summary>
    /// padFrom is where the payload ends: Beep pads bytes 2-64 with 0xFF, while the bootloader
    /// commands pad with 0x00.
    /// </summary>
    internal static void AssertReport(byte[] report, byte command, int padFrom, byte pad)
    {
        Assert.Equal(65, report.Length);
        Assert.Equal(new byte[] { 0, command }, report[..2]);
        Assert.All(report[padFrom..], b => Assert.Equal(pad, b));
    }

    internal static string Text(byte[] report, int at, int length) => Encoding.ASCII.GetString(report, at, length);

    internal static string[] Limits(byte[] reply, out int result)
    {
        // The six strings come back in out-parameter order, so index 0-1 hold vHi and vLo and 4-5
        // hold tHi and tLo.
        result = USBCOMMClass.GetOneStringLimitsResults(reply, out var vHi, out var vLo, out var sgHi, out var sgLo, out var tHi, out var tLo);
        return new[] { vHi, vLo, sgHi, sgLo, tHi, tLo };
    }

    internal static string[] Stats(byte[] reply, out int result)
    {
        // Sixteen outputs: six v fields, then five s and five t fields, kept in that order by the
        // returned array.
        result = USBCOMMClass.GetOneStringStatsResults(reply,
            out var v1, out var v2, out var v3, out var v4, out var v5, out var v6,
            out var s1, out var s2, out var s3, out var s4, out var s5,
            out var t1, out var t2, out var t3, out var t4, out var t5);
        return new[] { v1, v2, v3, v4, v5, v6, s1, s2, s3, s4, s5, t1, t2, t3, t4, t5 };
    }

    // Feeds a file to GetOneCDF_FileResults in 59-byte packets, each call taking the last one's outputs.
    internal static (int pages, int lines, string cdf) Download(int pageCount, string file)
    {
        // Zero counts and empty text make the first packet start a fresh file.
        int pages = 0, lines = 0;
        string cdf = "", part = "";
        // A 0x86 reply carries text in bytes 6-64, which is 59 bytes per packet.
        for (int at = 0; at < file.Length; at += 59)
        {
            // The last packet may be shorter: a 72-character file goes as 59 + 13.
            byte[] packet = Reply(0x86, 6, file.Substring(at, Math.Min(59, file.Length - at)));
            // The page count goes little-endian in bytes 4-5, e.g. 10 gives 0x0A, 0x00.
            packet[4] = (byte)pageCount;
            packet[5] = (byte)(pageCount >> 8);
            // The inputs are read before the out writes, so each call gets the previous packet's
            // values and returns the updated ones into the same locals.
            Assert.Equal(1, USBCOMMClass.GetOneCDF_FileResults(packet, lines, pages, cdf, part, out pages, out lines, out cdf, out part));
        }
        return (pages, lines, cdf);
    }

    [Fact]
    public void ParseHexDigits()
    {
        // Both letter cases are read as hex: 0x1Aff is 6655.
        Assert.Equal(0x1Aff, Sub.StringToHex("1Aff"));
        Assert.Equal(0, Sub.StringToHex(""));
        // 256 or more characters, and a character below '0', which counts as its code - 0x30 wrapped to 16 bits.
        var longInput = Task.Run(() => Sub.StringToHex("1A".PadLeft(300, '0')));
        // Waiting at most 10 seconds makes a call that never returns fail the test instead of
        // hanging it.
        Assert.True(longInput.Wait(10000));
        // Leading zeros add nothing, so the result is 0x1A = 26.
        Assert.Equal(26, longInput.Result);
        // ' ' is 0x20, and 0x20 - 0x30 wrapped to 16 bits is 0xFFF0; with two digits after it, it
        // counts at 0x100.
        Assert.Equal(0x1A + 0xFFF0 * 0x100, Sub.StringToHex(" 1A"));
    }

    [Fact]
    public void AddAndMultiply()
    {
        Assert.Equal(5, AddClass.Add(2, 3));
        Assert.Equal(-6, MultiplyClass.Muliply(2, -3));
    }

    [Fact]
    public void Beep() => AssertReport(USBCOMMClass.GetBeepCommand(), 0x80, 2, 0xFF);

    [Fact]
    public void ReadFirmwareVersion()
    {
        // The firmware request has no payload; only the command and the 0xFF padding are sent.
        AssertReport(USBCOMMClass.GetQueryDeviceFirmwareCommand(), 0x37, 2, 0xFF);
        // The version string starts at byte 3, and the zero bytes after it are not part of the
        // result.
        Assert.Equal(1, USBCOMMClass.GetQueryDeviceFirmwareResults(Reply(0x37, 3, "V1.02.3"), out string firmware));
        Assert.Equal("V1.02.3", firmware);
    }

    [Fact]
    public void SetClock()
    {
        // The five fields go as ten ASCII digits in bytes 2-11, year first, and padding starts at
        // 12.
        byte[] report = USBCOMMClass.SendDateTime("26", "12", "13", "09", "45");
        AssertReport(report, 0x82, 12, 0xFF);
        Assert.Equal("2612130945", Text(report, 2, 10));
        // The confirmation needs only byte 1 to echo 0x82.
        Assert.Equal(1, USBCOMMClass.SetDateTimeConfirmation(Reply(0x82, 2, "")));
    }

    [Fact]
    public void ReadClock()
    {
        AssertReport(USBCOMMClass.GetDateTimeCommand(), 0x83, 2, 0xFF);
        // The reply uses the same ten-digit layout as the set-clock request.
        Assert.Equal(1, USBCOMMClass.GetDateTimeResults(Reply(0x83, 2, "2612130945"),
            out var year, out var month, out var day, out var hour, out var minute, out var date, out var time));
        Assert.Equal(new[] { "26", "12", "13", "09", "45" }, new[] { year, month, day, hour, minute });
        // The date is rebuilt month/day/year: "2612130945" gives "12/13/26" and "09:45".
        Assert.Equal("12/13/26", date);
        Assert.Equal("09:45", time);
    }

    [Fact]
    public void ReadStringLimits()
    {
        byte[] request = USBCOMMClass.GetOneStringLimitsCommand(3);
        AssertReport(request, 0x81, 4, 0xFF);
        // Id 3 goes as bank 0, index 3 in bytes 2-3.
        Assert.Equal(new byte[] { 0, 3 }, request[2..4]);
        string[] limits = Limits(Reply(0x81, 4, "01250" + "01100" + "00775" + "00320"), out int result);
        Assert.Equal(1, result);
        // A bank 0 reply fills only the last four fields, read as 5-character runs from bytes 4,
        // 9, 14 and 19; vHi and vLo stay empty.
        Assert.Equal(new[] { "", "", "01250", "01100", "00775", "00320" }, limits);
    }

    [Fact]
    public void WriteStringLimits()
    {
        // Id 9 is bank 1, index 1, so only the first two limit arguments are used.
        byte[] request = USBCOMMClass.SendOneLimitsCommand(9, "14.400", "11.800", "", "", "", "");
        AssertReport(request, 0x85, 14, 0xFF);
        Assert.Equal(new byte[] { 1, 1 }, request[2..4]);
        // The decimal point is dropped: "14.400" goes as "14400", and the two values fill bytes
        // 4-13.
        Assert.Equal("1440011800", Text(request, 4, 10));
        Assert.Equal(1, USBCOMMClass.SendOneLimitsResults(Reply(0x85, 2, "")));
    }

    [Fact]
    public void ReadStringReadingCountAndLastReadingTime()
    {
        byte[] request = USBCOMMClass.GetOneStringInfoCommand(2);
        AssertReport(request, 0x84, 4, 0xFF);
        Assert.Equal(new byte[] { 0, 2 }, request[2..4]);
        // The date is at bytes 6-13, two bytes are skipped, and the time is at 16-20.
        byte[] reply = Reply(0x84, 6, "12/13/26" + "xx" + "09:45");
        // The count is little-endian in bytes 4-5: 0x2C + 0x01 * 256 = 300.
        reply[4] = 0x2C;
        reply[5] = 0x01;
        Assert.Equal(1, USBCOMMClass.GetCVRStringInfoResults(reply, out int count, out string date, out string time));
        Assert.Equal((300, "12/13/26", "09:45"), (count, date, time));
    }

    [Fact]
    public void ReadStringStatistics()
    {
        byte[] request = USBCOMMClass.GetOneStrStatsCommand(0);
        AssertReport(request, 0x87, 4, 0xFF);
        Assert.Equal(new byte[] { 0, 0 }, request[2..4]);
        // Field widths alternate 5 and 3 from byte 4 (4-8, 9-11, 12-16 ... 41-45); "4\0\0" shows a
        // 3-byte field cut at its first NUL.
        byte[] reply = Reply(0x87, 4, "1.280" + "4\0\0" + "1.210" + "011" + "1.250" + "077.5" + "002" + "071.0" + "009" + "074.2");
        string[] stats = Stats(reply, out int result);
        Assert.Equal(1, result);
        Assert.Equal(new[] { "", "", "", "", "", "", "1.280", "4", "1.210", "011", "1.250", "077.5", "002", "071.0", "009", "074.2" }, stats);
        // CleanString keeps only the text before the first NUL.
        Assert.Equal("12.5", USBCOMMClass.CleanString("12.5\0xx"));
    }

    [Fact]
    public void WriteStringFileName()
    {
        byte[] request = USBCOMMClass.SendOneFileNameCommand(1, "str1.adf");
        AssertReport(request, 0x90, 13, 0xFF);
        Assert.Equal(new byte[] { 0, 1 }, request[2..4]);
        // The name is followed by a NUL, so padding starts at 4 + 8 + 1 = 13.
        Assert.Equal("str1.adf\0", Text(request, 4, 9));
        Assert.Equal(1, USBCOMMClass.SendOneFileNameResults(Reply(0x90, 2, "")));
    }

    [Fact]
    public void ReadStringFileName()
    {
        byte[] request = USBCOMMClass.GetOneFilenameCommand(12);
        AssertReport(request, 0x91, 4, 0xFF);
        // Id 12 is 8 + 4, so it goes as bank 1, index 4.
        Assert.Equal(new byte[] { 1, 4 }, request[2..4]);
        Assert.Equal(1, USBCOMMClass.GetOneFilenameResults(Reply(0x91, 4, "str1.adf"), out string name));
        Assert.Equal("str1.adf", name);
    }

    [Fact]
    public void DownloadStringDataFile()
    {
        byte[] request = USBCOMMClass.GetOneCDF_FileCommand(5);
        AssertReport(request, 0x86, 4, 0xFF);
        Assert.Equal(new byte[] { 0, 5 }, request[2..4]);
        // 8 lines of 9 characters: the 7th line is split between the two packets.
        string file = string.Concat(Enumerable.Range(1, 8).Select(n => $"r{n},12.50\n"));
        // The expected page count equals the number of packets, and the joined text is the whole
        // file.
        Assert.Equal((2, 8, file), Download(0, file));
    }

    [Fact]
    public void DeleteStringData()
    {
        byte[] request = USBCOMMClass.GetDeleteOneStrCommand(8);
        AssertReport(request, 0x89, 4, 0xFF);
        // Id 8 goes as bank 1, index 0.
        Assert.Equal(new byte[] { 1, 0 }, request[2..4]);
        Assert.Equal(1, USBCOMMClass.GetDeleteOneStrResults(Reply(0x89, 2, "")));
    }

    [Fact]
    public void UpdateFirmwareThroughBootloader()
    {
        AssertReport(USBCOMMClass.EnterBootloaderModeCommand(), 0x88, 2, 0xFF);
        // The bootloader commands pad with 0x00, not 0xFF.
        AssertReport(USBCOMMClass.GetQueryDeviceCommand(), 0x02, 2, 0x00);
        // 56 bytes per packet, memory type 1, a region of 100 addresses at 0x1000.
        byte[] query = Reply(0x02, 2, "");
        query[2] = 56;
        query[4] = 1;
        // Byte 6 = 0x10 gives start 0x1000, so the address is little-endian from byte 5; byte 9
        // gives the size.
        query[6] = 0x10;
        query[9] = 100;
        Assert.Equal(1, USBCOMMClass.GetQueryDeviceResults(query, out byte perPacket, out byte type, out long start, out long size));
        Assert.Equal((56, 1, 0x1000L, 100L), (perPacket, type, start, size));
        AssertReport(USBCOMMClass.GetEraseDeviceCommand(), 0x04, 2, 0x00);

        byte[] image = Enumerable.Range(0, 100).Select(n => (byte)n).ToArray();
        // With one byte per address, the next address is 0x1000 + 56 = 0x1038 and index is 56.
        // Status 0 means more packets follow.
        byte[] first = USBCOMMClass.GetProgramPicBuffer(start, image, 0, perPacket, 1, start, size, out byte status, out long next, out long index);
        Assert.Equal((0, 0x1038L, 56L), (status, next, index));
        // The packet holds command 0x05, the address little-endian in bytes 2-5 and the byte count
        // in 6; data fills bytes 9-64.
        Assert.Equal(new byte[] { 0x05, 0x00, 0x10, 0x00, 0x00, 56 }, first[1..7]);
        Assert.Equal(image[..56], first[9..]);

        // Resuming from the returned address and index leaves 100 - 56 = 44 bytes.
        byte[] last = USBCOMMClass.GetProgramPicBuffer(next, image, index, perPacket, 1, start, size, out status, out next, out index);
        Assert.Equal((0xFF, 0x1064L, 100L), (status, next, index));
        // The last packet uses command 0x06 and status 0xFF, and next is 0x1000 + 100 = 0x1064.
        Assert.Equal(new byte[] { 0x06, 0x38, 0x10, 0x00, 0x00, 44 }, last[1..7]);
        // The 44 data bytes are right-aligned: 12 zero bytes at 9-20, then data at 21-64.
        Assert.Equal(new byte[12], last[9..21]);
        Assert.Equal(image[56..], last[21..]);
        // A last packet of only 0xFF data still ends the region.
        byte[] blankTail = image[..56].Concat(Enumerable.Repeat((byte)0xFF, 44)).ToArray();
        last = USBCOMMClass.GetProgramPicBuffer(0x1038, blankTail, 56, perPacket, 1, start, size, out status, out _, out _);
        Assert.Equal((0x06, 0xFF), (last[1], status));

        AssertReport(USBCOMMClass.GetResetDeviceCommand(), 0x08, 2, 0x00);
    }
}
