/*
 * Checks Modbus_process alone with fixed byte arrays: frame building and CRC, function-code lookup
 * and each reply check.
 */
using System;
using Modbus;
using Xunit;

public class ProcessTests
{
    readonly Modbus_process m = new Modbus_process();

    [Fact]
    public void FrameEndsInModbusCrcAndRefusesTextThatIsNotHex()
    {
        byte[] frame = m.setframe_Final(new[] { "01", "03", "00", "00", "00", "0A" });
        // The expected CRC is 0xCDC5, sent low byte first.
        Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }, frame);
        // Convert.ToByte throws on a field that is not hex, and setframe_Final lets it through.
        Assert.Throws<FormatException>(() => m.setframe_Final(new[] { "07", "ZZ" }));
    }

    [Theory]
    [InlineData("G", "05")]
    [InlineData("BUZZER", "08")]
    [InlineData("02", "02")]
    public void FunctionCodeComesFromLetterMemberNameOrCodeItself(string cmd, string code)
    {
        Assert.Equal(code, m.getfunction(cmd));
    }

    [Fact]
    public void ReplyChecksRefuseAnotherSlaveAnotherPinLowValueAndShortReply()
    {
        byte[] high = { 0x07, 0x05, 0x03, 0x01, 0x00, 0x00 };
        // The slave keeps its trailing space, since the check joins slave and function directly
        // into "07 05 ".
        Assert.True(m.getdataread(high, "07 ", "05", 3));
        Assert.False(m.getdataread(high, "08 ", "05", 3));
        Assert.False(m.getdataread(high, "07 ", "05", 2));
        Assert.False(m.read_sensor(new byte[] { 0x07, 0x05, 0x03, 0x00, 0x00, 0x00 }, "07 ", "05", 3));
        // A short reply becomes empty text, so the check fails instead of indexing past the end.
        Assert.False(m.read_sensor(new byte[0], "07 ", "05", 3));

        Assert.True(m.setdataread(high, "07 ", "05"));
        Assert.False(m.setdataread(high, "07 ", "08"));
        Assert.False(m.setdataread(new byte[] { 0x07, 0x05 }, "07 ", "05"));

        // Value 0x24 is binary 00100100: bits 2 and 5 are set, so pin 5 passes and pin 4 fails.
        byte[] port = { 0x07, 0x06, 0x00, 0x24, 0x00, 0x00 };
        Assert.True(m.getiodataread(port, "07 ", "06", 5));
        Assert.False(m.getiodataread(port, "07 ", "06", 4));
        Assert.False(m.getiodataread(port, "1A ", "06", 5));
        // setdataread fails first on the empty reply, so buffer[3] is never read.
        Assert.False(m.getiodataread(new byte[0], "07 ", "06", 5));
    }
}
