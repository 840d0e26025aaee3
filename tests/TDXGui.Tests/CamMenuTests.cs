using System.Collections.Generic;
using System.Linq;
using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The MMI dialogue that CAModulMMIPage sends to and decodes from a CA module.
    /// </summary>
    public class CamMenuTests
    {
        // Title "Top", subtitle "Sub", bottom "Bot", choices "One" and "Two".
        private const string MenuBody = "24029F880303546F709F8803035375629F880303426F749F8803034F6E659F88030354776F";

        [Fact]
        public void TheApdusThePageSendsEncodeToTheirHexStrings()
        {
            Assert.Equal("9F802200", new MmiEnterMenu().ToString());
            Assert.Equal("9F88000100", new MmiMessageClose().ToString());
            Assert.Equal("9F880803013132", new MmiMessageAnsw { Answer = true, AnswerText = "12" }.ToString());
            Assert.Equal("9F88080100", new MmiMessageAnsw { Answer = false }.ToString());
            Assert.Equal("9F880B0102", new MmiMessageMenuAnsw { SelectedMenu = 2 }.ToString());

            // 201 body bytes take the long form: 0x81, then one length byte 0xC9.
            string longAnswer = new MmiMessageAnsw { Answer = true, AnswerText = new string('A', 200) }.ToString();
            Assert.Equal("9F880881C901" + string.Concat(Enumerable.Repeat("41", 200)), longAnswer);
        }

        [Fact]
        public void MenuAndListMessagesFromTheCamDecodeAndEncodeAgain()
        {
            MmiMessageMenu menu = new MmiMessageMenu("9F8809" + MenuBody);
            Assert.Equal("Top", menu.TitleText);
            Assert.Equal("Sub", menu.SubTitleText);
            Assert.Equal("Bot", menu.BottomText);
            Assert.Equal(new List<string> { "One", "Two" }, menu.ChoiceList);
            Assert.Equal("9F8809" + MenuBody, menu.ToString());

            MmiMessageMenuList list = new MmiMessageMenuList("9F880C" + MenuBody);
            Assert.Equal("Top", list.TitleText);
            Assert.Equal(new List<string> { "One", "Two" }, list.TextList);
            Assert.Equal("9F880C" + MenuBody, list.ToString());
        }

        [Fact]
        public void AMenuLongerThan127BytesGoesThroughTheLongLengthForm()
        {
            MmiMessageMenu menu = new MmiMessageMenu { TitleText = "T", SubTitleText = "S", BottomText = "B" };
            for (int i = 0; i < 12; i++)
            {
                menu.ChoiceList.Add("Choice " + i);
            }

            string hex = menu.ToString();
            Assert.StartsWith("9F880981", hex);
            Assert.Equal(menu.ChoiceList, new MmiMessageMenu(hex).ChoiceList);
        }

        [Fact]
        public void EnquiryAndDelayedCloseFromTheCamDecode()
        {
            MmiMessageEnq enquiry = new MmiMessageEnq("9F880705010450494E");
            Assert.True(enquiry.BlindAnswer);
            Assert.Equal(4, enquiry.AnswerTextLength);
            Assert.Equal("PIN", enquiry.EnqText);

            Assert.Equal(5, new MmiMessageClose("9F8800020105").DelaySec);
            Assert.Null(new MmiMessageClose("9F88000100").DelaySec);
        }
    }
}
