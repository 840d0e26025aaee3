using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The channel plans that the front-end and back-end setup pages offer for a System choice.
    /// </summary>
    public class ChannelPlanTests
    {
        [Theory]
        [InlineData("B/G", "PALBG", "DVBTBG")]
        [InlineData("I", "PALI", "DVBTI")]
        [InlineData("D/K", "PALDK", "DVBTDK")]
        [InlineData("L", "PALL", "DVBTL")]
        [InlineData("Australian B", "PALBAustralian", "DVBTBAustralian")]
        [InlineData("New Zealand B/G", "PALBGNewZealand", "DVBTBGNewZealand")]
        public void EachSystemNameOfTheComboSelectsItsTables(string system, string pal, string dvbt)
        {
            ChannelList channelList = new ChannelList(system);

            Assert.Same(typeof(ChannelList).GetProperty(pal).GetValue(channelList), channelList.CurrentPAL);
            Assert.Same(typeof(ChannelList).GetProperty(dvbt).GetValue(channelList), channelList.CurrentDVBT);
        }

        [Fact]
        public void ANameOutsideThePlansSelectsNone()
        {
            ChannelList channelList = new ChannelList("NTSC");

            Assert.Null(channelList.CurrentPAL);
            Assert.Null(channelList.CurrentDVBT);
        }

        [Fact]
        public void AChannelsLeadingNumberIsFoundInTheChosenPlan()
        {
            Assert.Equal(32, new ChannelList("B/G").GetIndex("S21"));
            Assert.Equal(17, new ChannelList("I").GetIndex("S21"));
            Assert.Equal(0, new ChannelList("B/G").GetIndex("X99"));
        }
    }
}
