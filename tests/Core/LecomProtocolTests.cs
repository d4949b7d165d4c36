/*
 * Checks LecomProtocol's request records and its converter: a Read and a Write each build a send
 * frame from a unit id and a code and then take a reply, a hex reply converts to a number, a text
 * and bytes, and a UnitId with no argument lists its addresses.
 */
using System.Linq;
using System.Text;
using melleria.protocol.Lecom;
using Xunit;

namespace melleria.Tests.Core
{
    /// <summary>
    /// The request records and the converter of LecomProtocol.
    /// </summary>
    public class LecomProtocolTests
    {
        [Fact]
        public void ReadAndWriteExchangeTheirRecords()
        {
            var read = new LecomProtocol.Read();
            Assert.True(read.SetSendMessage("test", new LecomProtocol.UnitId("11"), new LecomProtocol.Code("67")));
            // The read's frame holds the digits of the unit id "11" and the code "67" as ASCII,
            // between bytes 4 and 5; a read carries no value.
            Assert.Equal(new byte[] { 4, (byte)'1', (byte)'1', (byte)'6', (byte)'7', 5 }, read.SendMessage.Data);
            // The reply repeats the code "67" and then the signed value, so Execute gives 1 and
            // ResultInt becomes -123.
            Assert.Equal(1, read.Execute(LecomStandardTests.Reply("67-123")));
            Assert.Equal(-123, read.ReceiveMessage.ResultInt);

            var write = new LecomProtocol.Write();
            Assert.True(write.SetSendMessage("test", new LecomProtocol.UnitId("11"), new LecomProtocol.Code("67"), "42"));
            // The single byte 6 is enough of a reply for the write's Execute to give 1.
            Assert.Equal(1, write.Execute(new byte[] { 6 }));
        }

        [Fact]
        public void HexRepliesKeepEveryDigit()
        {
            // After the code "9A" and the H, the digits are read as hex: "101F" gives 0x101F,
            // which is 4127.
            byte[] reply = LecomStandardTests.Reply("9AH101F");
            var converter = new LecomProtocol.Converter();
            Assert.True(converter.ConvertToBin(reply, out long number));
            Assert.Equal(0x101F, number);
            // The string and byte[] overloads keep the digits as written instead of turning them
            // into a number.
            Assert.True(converter.ConvertToBin(reply, out string text));
            Assert.Equal("101F", text);
            Assert.True(converter.ConvertToBin(reply, out byte[] bytes));
            Assert.Equal(Encoding.ASCII.GetBytes("101F"), bytes);

            var read = new LecomProtocol.ReadBin();
            read.SetSendMessage("test", new LecomProtocol.UnitId("11"), new LecomProtocol.Code("9A"));
            Assert.Equal(1, read.Execute(reply));
            Assert.Equal(0x101F, read.ReceiveMessage.ResultInt);
        }

        [Fact]
        public void UnitIdListsEverySingleAddressOnce()
        {
            // A UnitId made without an argument lists 90 distinct addresses, "96" among them.
            var list = new LecomProtocol.UnitId().IdList;
            Assert.Equal(90, list.Distinct().Count());
            Assert.Contains("96", list);
        }
    }
}
