/*
 * Checks that DataConvert packs a four-letter id such as ATRQ into the uint that BitConverter
 * reads from its letters' bytes, and unpacks that uint to the same text.
 */
using System;
using Xunit;

namespace CameraModule.Tests
{
    public class DataConvertTests
    {
        [Fact]
        public void FourLetterIdRoundTripsThroughThePostedUint()
        {
            uint posted = DataConvert.ConvertStringToUint(MessageInfo.AutoFocusRequest);

            Assert.Equal(BitConverter.ToUInt32(new[] { (byte)'A', (byte)'T', (byte)'R', (byte)'Q' }, 0), posted);
            Assert.Equal("ATRQ", DataConvert.ConvertUintToString(posted));
        }
    }
}
