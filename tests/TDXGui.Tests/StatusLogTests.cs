/*
 * Checks the line StatusEvent.ToString gives for each event type: fixed types print "timestamp:
 * phrase", types 3 and 4 quote MsgText inside their phrase, type 99 prints MsgText unchanged, and
 * type 5 turns a hexadecimal MsgText into a "timestamp MMI: text" line with no colon after the
 * timestamp.
 */
using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The lines StatusLogWindow lists for the events of a unit.
    /// </summary>
    public class StatusLogTests
    {
        [Theory]
        [InlineData(1, "", "12:00: Card inserted")]
        [InlineData(2, "", "12:00: Card removed")]
        [InlineData(3, "News", "12:00: Failed to descramble \"News\"")]
        [InlineData(4, "News", "12:00: Descrambling \"News\" success")]
        [InlineData(10, "", "12:00: Frontend inserted")]
        [InlineData(11, "", "12:00: Frontend lock")]
        [InlineData(12, "", "12:00: Frontend lost signal")]
        [InlineData(20, "", "12:00: Mux overloaded")]
        [InlineData(21, "", "12:00: Mux load ok")]
        [InlineData(99, "Fan", "12:00: Fan")]
        [InlineData(5, "9F88000100", "12:00 MMI: Closed")]
        [InlineData(5, "9F8803024F4B", "12:00 MMI: __OK")]
        public void AnEventOfEachKindReadsAsItsText(int eventType, string msgText, string expected)
        {
            // Timestamp is fixed at 12:00 in every row, so each case differs only in EventType and
            // MsgText.
            StatusEvent statusEvent = new StatusEvent { EventType = eventType, Timestamp = "12:00", MsgText = msgText };

            Assert.Equal(expected, statusEvent.ToString());
        }
    }
}
