/*
 * Checks that PrineriaResources.Get returns the stored text for a known key, embedded newlines
 * included, and null for a key it does not hold.
 */
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The texts every page and dialog reads through PrineriaResources.
    /// </summary>
    public class ResourceTests
    {
        [Fact]
        public void AKeyReturnsItsTextAndAnUnknownKeyNull()
        {
            // A freshly constructed instance is queried directly, with no setup before Get.
            PrineriaResources resources = new PrineriaResources();

            Assert.Equal("Logout", resources.Get("MainPage_Logout"));
            Assert.Equal("Updates not applied.\nPlease correct the following fields and try again:\n", resources.Get("ApplyChangeMsgBox_FailMsg"));
            Assert.Null(resources.Get("MainPage_NoSuchText"));
        }
    }
}
