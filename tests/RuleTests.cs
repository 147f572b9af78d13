/*
 * Checks the rules the jobs rest on. The per-string request builders split an id into bank and
 * index. Decoders reject a reply whose byte 1 is another command and return placeholders. Bank 1
 * replies fill only the v fields, and empty limit arguments are sent as defaults. Further tests
 * cover filename and download edge cases and which data bytes decide a program packet's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CVRPlus_USER_USB;
using Xunit;
using static JobTests;

// The rules the jobs rest on, related cases grouped.
public class RuleTests
{
    /// <summary>
    /// Maps each command byte to a builder taking only the id; builders with extra arguments are
    /// wrapped with fixed values.
    /// </summary>
    static readonly Dictionary<byte, Func<int, byte[]>> PerStringCommands = new()
    {
        [0x81] = USBCOMMClass.GetOneStringLimitsCommand,
        [0x84] = USBCOMMClass.GetOneStringInfoCommand,
        [0x85] = id => USBCOMMClass.SendOneLimitsCommand(id, "", "", "", "", "", ""),
        [0x86] = USBCOMMClass.GetOneCDF_FileCommand,
        [0x87] = USBCOMMClass.GetOneStrStatsCommand,
        [0x89] = USBCOMMClass.GetDeleteOneStrCommand,
        [0x90] = id => USBCOMMClass.SendOneFileNameCommand(id, "str1.adf"),
        [0x91] = USBCOMMClass.GetOneFilenameCommand,
    };

    /// <summary>
    /// One theory case per key, eight in all.
    /// </summary>
    public static IEnumerable<object[]> PerStringCommandIds => PerStringCommands.Keys.Select(id => new object[] { id });

    [Theory]
    [MemberData(nameof(PerStringCommandIds))]
    public void PerStringCommands_SplitStringIdIntoBankAndIndex(byte command)
    {
        // Byte 2 is id / 8 and byte 3 is id % 8: 7 gives 0,7 and 8 gives 1,0.
        Assert.Equal(new byte[] { 0, command, 0, 7 }, PerStringCommands[command](7)[..4]);
        Assert.Equal(new byte[] { 0, command, 1, 0 }, PerStringCommands[command](8)[..4]);
    }

    [Fact]
    public void ReplyDecoders_ReturnZeroWithPlaceholders_WhenByte1DoesNotEchoTheirCommand()
    {
        // Command 0x80 followed by text that would decode as a valid payload, so a decoder
        // returning 0 proves it checked byte 1.
        byte[] other = Reply(0x80, 2, "\u0001\u00002612130945str1.adf");
        Assert.Equal(0, USBCOMMClass.SetDateTimeConfirmation(other));
        Assert.Equal(0, USBCOMMClass.SendOneLimitsResults(other));
        Assert.Equal(0, USBCOMMClass.SendOneFileNameResults(other));
        Assert.Equal(0, USBCOMMClass.GetDeleteOneStrResults(other));
        Assert.Equal(0, USBCOMMClass.GetDateTimeResults(other,
            out var year, out var month, out var day, out var hour, out var minute, out var date, out var time));
        // The clock decoder returns a fixed placeholder date, 01/01/00 00:00, rather than empty
        // strings.
        Assert.Equal(new[] { "00", "01", "01", "00", "00", "01/01/00", "00:00" }, new[] { year, month, day, hour, minute, date, time });
        Assert.Equal(0, USBCOMMClass.GetCVRStringInfoResults(other, out int count, out string lastDate, out string lastTime));
        Assert.Equal((0, "", ""), (count, lastDate, lastTime));
        Assert.All(Limits(other, out int limitsResult), s => Assert.Equal("", s));
        Assert.All(Stats(other, out int statsResult), s => Assert.Equal("", s));
        Assert.Equal((0, 0), (limitsResult, statsResult));
        Assert.Equal(0, USBCOMMClass.GetOneFilenameResults(other, out string name));
        Assert.Equal("", name);
    }

    [Fact]
    public void VoltageBankReplies_CarryOnlyVoltageFields()
    {
        byte[] limits = Reply(0x81, 4, "14400" + "11800" + "99999");
        // A 1 in byte 2 marks bank 1: vHi and vLo are read from the first two 5-character fields,
        // and the third is ignored.
        limits[2] = 1;
        Assert.Equal(new[] { "14400", "11800", "", "", "", "" }, Limits(limits, out int result));
        Assert.Equal(1, result);

        byte[] stats = Reply(0x87, 4, "12.500" + "003" + "11.900" + "017" + "12.200" + "97.60" + "1.250");
        stats[2] = 1;
        // The six v fields have widths 6, 3, 6, 3, 6 and 5, filling bytes 4-32; the trailing
        // "1.250" is not read.
        Assert.Equal(new[] { "12.500", "003", "11.900", "017", "12.200", "97.60", "", "", "", "", "", "", "", "", "", "" }, Stats(stats, out result));
        Assert.Equal(1, result);
    }

    [Fact]
    public void SendOneLimitsCommand_SendsDefaultsForEmptyArguments()
    {
        byte[] sgAndTemperature = USBCOMMClass.SendOneLimitsCommand(0, "", "", "", "", "", "");
        AssertReport(sgAndTemperature, 0x85, 24, 0xFF);
        // Bank 0 sends four defaults in bytes 4-23, so padding starts at 24.
        Assert.Equal("02000" + "00000" + "02000" + "00000", Text(sgAndTemperature, 4, 20));

        // Id 8 is bank 1: the voltage defaults are sent, and the four s and t arguments are
        // ignored.
        byte[] voltage = USBCOMMClass.SendOneLimitsCommand(8, "", "", "1.250", "1.100", "077.5", "032.0");
        AssertReport(voltage, 0x85, 14, 0xFF);
        Assert.Equal("20000" + "00000", Text(voltage, 4, 10));
    }

    [Fact]
    public void FilenameReply_WithoutUsableName_GivesEmptyName()
    {
        // Under 5 characters, without ".adf", and with no NUL in bytes 4-64.
        foreach (string text in new[] { ".adf", "str1.txt", new string('a', 57) + ".adf" })
        {
            // The command matches, so the decoder still returns 1; only the name is cleared. The
            // 61-character name fills bytes 4-64.
            Assert.Equal(1, USBCOMMClass.GetOneFilenameResults(Reply(0x91, 4, text), out string name));
            Assert.Equal("", name);
        }
    }

    [Fact]
    public void FileDownload_StopsAfterPageCountPlus29Lines()
    {
        // 30 lines and a part line in the first packet; the second holds the 40th line in its 10th byte.
        string file = new string('\n', 30) + new string('x', 29) + new string('\n', 59);
        // Page count 10 ends the result at the 40th newline (30 + 10), keeping 59 + 10 = 69
        // characters and dropping the other 49 newlines.
        Assert.Equal((2, 40, file[..69]), Download(10, file));
    }

    [Fact]
    public void FileDownload_LeavesEverythingAsItWas_ForAReplyThatIsNot0x86()
    {
        // The inputs are chosen to differ from anything the 0x87 text would produce, so unchanged
        // outputs show the reply was ignored.
        USBCOMMClass.GetOneCDF_FileResults(Reply(0x87, 6, "c,3\n"), 1, 1, "a,1\n", "b,",
            out int pages, out int lines, out string cdf, out string part);
        Assert.Equal((1, 1, "a,1\n", "b,"), (pages, lines, cdf, part));
    }

    [Theory]
    [InlineData(1, 56, 1, 0x01)] // all 0xFF
    [InlineData(2, 28, 1, 0x00)] // 2 bytes per address, data only in the packet's second half
    [InlineData(2, 3, 4, 0x01)]  // only the second byte of each odd address, which is not counted
    public void ProgramPacket_StatusJudgesTheDataBytesCopied(byte bytesPerAddress, int from, int step, byte status)
    {
        byte[] image = Enumerable.Repeat((byte)0xFF, 200).ToArray();
        // With from = 56 the loop writes nothing, leaving the packet all 0xFF.
        for (int n = from; n < 56; n += step)
            image[n] = 0x11;
        // A size of 100 makes this a first packet that is not the last, so the expected status
        // depends only on the data: 0x01 when all the bytes it counts are 0xFF, and 0x00
        // otherwise.
        USBCOMMClass.GetProgramPicBuffer(0x1000, image, 0, 56, bytesPerAddress, 0x1000, 100, out byte result, out _, out _);
        Assert.Equal(status, result);
    }
}
