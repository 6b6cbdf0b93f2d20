/*
 * Two captured hex packets, one with three TAG06 records and one with an empty TAG06 block, go
 * through Generic.Analysis and then TAG.ConvertTag06, and the tests check the IMEI and the tag
 * serial numbers. Other tests check that a truncated packet is rejected, and that TakePacket keeps
 * a partial packet in the buffer until later reads complete it, then splits back-to-back packets.
 */
using System;
using System.Linq;
using TZONE.AVL19.Protocols;
using Xunit;

public class GenericTests
{
    const string ThreeTags = "545A006F24240153011000000863835025559464110103080A22001609011BED79245964A9110103080A22000A0000550C00000604396F04222C000DAAC000151701A2048700000000002400030B06161154000E100132FF2006161152000E080096FF4606161151000E1E0101FF1400097AE60D0A";
    const string NoTags = "545A004B24240153011000000863835025559464110103080A22001609011BED79245964A9110103080A22000A0000550C00000604396F04222C000DAAC000151701A20487000000000000000A1C150D0A";

    [Fact]
    public void DecodesImeiAndTagSerialNumbers()
    {
        var gx19 = new Generic().Analysis(Convert.FromHexString(ThreeTags));
        Assert.Equal("863835025559464", gx19.IMEI);
        var tag19List = new TAG().ConvertTag06(gx19.Tag06List);
        Assert.Equal(new[] { "06161154", "06161152", "06161151" }, tag19List.Select(t => t.SN));
    }

    [Fact]
    public void EmptyTag06BlockGivesNoTags()
    {
        var gx19 = new Generic().Analysis(Convert.FromHexString(NoTags));
        Assert.Equal("863835025559464", gx19.IMEI);
        Assert.Empty(new TAG().ConvertTag06(gx19.Tag06List));
    }

    [Fact]
    public void SplitPacketGivesNull()
    {
        var data = Convert.FromHexString(ThreeTags);
        // Half the bytes no longer equal the length field plus six, so Analysis returns null
        // before reading any blocks.
        Assert.Null(new Generic().Analysis(data.Take(data.Length / 2).ToArray()));
    }

    [Fact]
    public void TakePacketWaitsForWholePacketsAcrossReads()
    {
        var three = Convert.FromHexString(ThreeTags);
        var buffer = three.Take(50).ToArray();
        // These fifty bytes start with TZ but are fewer than the declared length, so nothing is
        // taken and buffer keeps them for the next read.
        Assert.Null(Generic.TakePacket(ref buffer));

        buffer = buffer.Concat(three.Skip(50)).Concat(Convert.FromHexString(NoTags)).ToArray();
        Assert.Equal(three, Generic.TakePacket(ref buffer));
        Assert.Equal("863835025559464", new Generic().Analysis(Generic.TakePacket(ref buffer)).IMEI);
        Assert.Empty(buffer);
        // An emptied buffer also yields null.
        Assert.Null(Generic.TakePacket(ref buffer));
    }
}
