using System;
using System.IO;
using System.Linq;
using Xunit;

namespace tests
{
    public class SerialTests
    {
        [Fact]
        public void WordWrittenIsReadBack()
        {
            using (Board b = new Board())
            {
                Assert.Equal("52", b.Pub.isp.ispName);
                Assert.Equal("0x12345678", b.Pub.write_reg("10001c00", "0x12345678", "0x0", "0x0", "0xffffffff"));
                Assert.Equal("98041234567" + "8ee", b.Pub.op_port("1110001c00", 7));
                Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, b.Read("memory", 0x10001c00, 4));
            }
        }
    }
}
