/*
 * Checks the XML sent over the socket: a serialized TDXRequest must match a fixed element layout,
 * and a literal TDXResponse must deserialize to the expected values.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    public class WireFormatTests
    {
        [Fact]
        public void RequestSerializesAndResponseDeserializesAsTheSocketExchangesThem()
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadFrontend;
            request.Params.Add(new Param { Identify = "Slot", Value = "2" });

            // As TDXSocketConnection.SendRequestFromList writes it.
            StringBuilder sent = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sent))
            {
                new XmlSerializer(typeof(TDXRequest)).Serialize(writer, request);
            }
            // With no ^ anchor, the pattern lets through the XML declaration and any extra root
            // attributes such as namespaces, while CMD 13 and the Param attributes must appear
            // exactly.
            Assert.Matches("<TDXRequest [^>]*CMD=\"13\"[^>]*><Params><Param Identify=\"Slot\" Value=\"2\" /></Params></TDXRequest>$", sent.ToString());

            // The escaped Result text reads back as literal markup, and CMD 0 and code 4 map to
            // Login and InvalidLogin.
            string reply = "<TDXResponse CMD=\"0\"><Result>&lt;LoginInfo/&gt;</Result><Error Code=\"4\" /></TDXResponse>";
            TDXResponse response = (TDXResponse)new XmlSerializer(typeof(TDXResponse)).Deserialize(new StringReader(reply));

            Assert.Equal(Commands.Login, response.CMD);
            Assert.Equal(ErrorCode.InvalidLogin, response.Error.Code);
            Assert.Equal("<LoginInfo/>", response.Result);
        }
    }
}
