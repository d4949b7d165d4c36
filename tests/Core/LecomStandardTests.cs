/*
 * Checks LecomStandard's telegram builders and reply parsers byte by byte. Read, Write, ReadBin
 * and ReadLarge each build their request in Msg from a UnitId and a Code. Execute then takes a raw
 * reply and returns 1 or an eErrorCode value, and ResultData holds the same code. Reply frames
 * plain text the way these tests expect a unit to answer, so a good reply can be built and then
 * spoiled on purpose. Code and UnitId are checked on their own at the end.
 */
using System.Linq;
using System.Text;
using melleria.protocol.Lecom;
using Xunit;

namespace melleria.Tests.Core
{
    /// <summary>
    /// The Lecom telegrams of LecomStandard as the serial plug-in sends and parses them.
    /// </summary>
    public class LecomStandardTests
    {
        /// <summary>
        /// STX, the text, ETX and the BCC over everything after STX.
        /// </summary>
        internal static byte[] Reply(string Text)
        {
            // The body is the text followed by ETX (3). For "67123" the bytes are
            // '6','7','1','2','3',3.
            byte[] body = Encoding.ASCII.GetBytes(Text).Concat(new byte[] { 3 }).ToArray();
            // The BCC is the XOR of every body byte, starting from 0, so STX is not part of it.
            byte bcc = body.Aggregate((byte)0, (a, b) => (byte)(a ^ b));
            // The finished frame is STX (2), the body, then the BCC.
            return new byte[] { 2 }.Concat(body).Concat(new[] { bcc }).ToArray();
        }

        [Fact]
        public void ReadBuildsTheRequestAndParsesTheReply()
        {
            var read = new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"));
            // A read request for unit 11 and code "67" is EOT (4), the two address digits, the two
            // code characters and ENQ (5), with no BCC.
            Assert.Equal(new byte[] { 4, (byte)'1', (byte)'1', (byte)'6', (byte)'7', 5 }, read.Msg);

            // The reply echoes the code "67" and then carries the value 123.
            Assert.Equal(1, read.Execute(Reply("67123")));
            var result = (LecomStandard.ResultData)read.ResultData;
            Assert.Equal(1, result.ErrorCode);
            Assert.Contains("123", Encoding.ASCII.GetString(result.Msg));
        }

        [Fact]
        public void ReadRejectsAWrongBcc()
        {
            var read = new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"));
            byte[] reply = Reply("67123");
            // XOR with 0x55 changes only the final BCC byte and leaves the text intact, so only
            // the checksum test can fail.
            reply[reply.Length - 1] ^= 0x55;
            Assert.Equal((int)LecomStandard.eErrorCode.cERROR_INCORRECT_BCC, read.Execute(reply));
            Assert.Equal((int)LecomStandard.eErrorCode.cERROR_INCORRECT_BCC, ((LecomStandard.ResultData)read.ResultData).ErrorCode);
        }

        [Fact]
        public void WriteIsAcknowledgedOrRefused()
        {
            var write = new LecomStandard.Write(new UnitId(11), new LecomStandard.Code("67"), "42");
            // After EOT, "11" and STX, a write carries the same bytes that Reply("6742") has after
            // its STX: code, value, ETX and BCC.
            Assert.Equal(Reply("6742").Skip(1).ToArray(), write.Msg.Skip(4).ToArray());
            Assert.Equal("\u000411\u0002", Encoding.ASCII.GetString(write.Msg, 0, 4));
            // A single ACK (6) counts as success.
            Assert.Equal(1, write.Execute(new byte[] { 6 }));

            // With no value the frame holds only the code "9>".
            var noValue = new LecomStandard.Write(new UnitId(11), new LecomStandard.Code("9>"));
            Assert.Equal(Reply("9>").Skip(1).ToArray(), noValue.Msg.Skip(4).ToArray());

            // The value may also be given as an int. The single 0x15 byte is NAK.
            var refused = new LecomStandard.Write(new UnitId(11), new LecomStandard.Code("67"), 42);
            Assert.Equal((int)LecomStandard.eErrorCode.cERROR_TRANSMIT_NAK, refused.Execute(new byte[] { 0x15 }));
        }

        [Fact]
        public void ReadBinReportsAnUnknownCode()
        {
            var read = new LecomStandard.ReadBin(new UnitId(11), new LecomStandard.Code("9A"));
            Assert.Equal(1, read.Execute(Reply("9AH00FF")));

            var unknown = new LecomStandard.ReadBin(new UnitId(11), new LecomStandard.Code("9A"));
            // This reply has STX and the echoed code, but EOT in place of data.
            Assert.Equal((int)LecomStandard.eErrorCode.cERROR_UNKNOWN_CODE, unknown.Execute(new byte[] { 2, (byte)'9', (byte)'A', 4 }));
        }

        [Fact]
        public void ReadLargeHandsBackItsError()
        {
            var read = new LecomStandard.ReadLarge(new UnitId(11), new LecomStandard.Code("L1"), 64);
            // A lone NAK to a large read yields a negative result, and ResultData keeps the same
            // code.
            int result = read.Execute(new byte[] { 0x15 });
            Assert.True(result < 0);
            Assert.Equal(result, ((LecomStandard.ResultData)read.ResultData).ErrorCode);
        }

        [Fact]
        public void CodeStepsAndUnitIdListsSingleAddresses()
        {
            Assert.Equal("68", new LecomStandard.Code("67").GetNextCode());
            // The test expects two control characters to read back from Value as "00".
            Assert.Equal("00", new LecomStandard.Code("\u0001\u0001").Value);
            var id = new UnitId(11);
            Assert.Equal(new byte[] { (byte)'1', (byte)'1' }, id.GetBytes);
            // The test expects IdList to hold 90 distinct entries, none of them "10".
            Assert.Equal(90, id.IdList.Distinct().Count());
            Assert.DoesNotContain("10", id.IdList);
        }
    }
}
