using System.Collections.Generic;
using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The copy that LinkIPSettingsWindow edits and the comparison that decides whether the link
    /// settings are sent.
    /// </summary>
    public class IPAddressSettingsTests
    {
        [Fact]
        public void TheCopyEqualsItsSourceUntilAnAddressOrASubUnitChanges()
        {
            IPAddressSettings source = new IPAddressSettings
            {
                MainLink1IP = "10.0.0.1",
                MainLink1SubNet = "255.255.0.0",
                Sub1Aux2IP = "10.1.0.4",
                Sub2Aux2IP = "10.2.0.4",
                IsSwitchedNetwork = true,
                DefaultGatewayLink = "1"
            };
            IPAddressSettings copy = new IPAddressSettings(source);

            Assert.True(copy.isEqual(source));

            copy.Sub2Aux2IP = "10.2.0.5";
            Assert.False(copy.isEqual(source));

            copy = new IPAddressSettings(source);
            copy.Sub1Present = true;
            Assert.False(copy.isEqual(source));
        }

        [Fact]
        public void TheListOfAddressesHoldsEveryLinkAndAuxAddress()
        {
            IPAddressSettings settings = new IPAddressSettings
            {
                MainLink1IP = "10.0.0.1", MainLink2IP = "10.0.0.2", MainAux1IP = "10.0.0.3", MainAux2IP = "10.0.0.4",
                Sub1Link1IP = "10.1.0.1", Sub1Link2IP = "10.1.0.2", Sub1Aux1IP = "10.1.0.3", Sub1Aux2IP = "10.1.0.4",
                Sub2Link1IP = "10.2.0.1", Sub2Link2IP = "10.2.0.2", Sub2Aux1IP = "10.2.0.3", Sub2Aux2IP = "10.2.0.4"
            };

            Assert.Equal(new List<string> { "10.0.0.1", "10.0.0.2", "10.0.0.3", "10.0.0.4",
                                            "10.1.0.1", "10.1.0.2", "10.1.0.3", "10.1.0.4",
                                            "10.2.0.1", "10.2.0.2", "10.2.0.3", "10.2.0.4" },
                         settings.getListOfIpAddresses());
        }
    }
}
