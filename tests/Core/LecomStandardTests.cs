using System.Text;
using melleria.protocol.Lecom;
using Xunit;

namespace melleria.Tests.Core
{
    public class LecomStandardTests
    {
        [Fact]
        public void ReadTelegramIsBuilt()
        {
            var read = new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"));
            Assert.Equal(new byte[] { 4, (byte)'1', (byte)'1', (byte)'6', (byte)'7', 5 }, read.Msg);
        }
    }
}
