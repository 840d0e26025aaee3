/*
 * Uses xUnit to check that setting Lcn or HDLcn on an LCNService held in an LCNServiceList throws
 * a ValidationException with a set message for a non-number, an out-of-range value or a number
 * another service holds, and accepts the allowed values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TDXGui.DataModel;
using Xunit;

namespace TDXGui.Tests
{
    /// <summary>
    /// The LCN and HD LCN rules that NetworkPage's grid enforces when a number is edited.
    /// </summary>
    public class LcnTests
    {
        [Fact]
        public void LcnRejectsANonNumberARangeErrorAndADuplicate()
        {
            RejectsNonNumberRangeAndDuplicate((service, value) => service.Lcn = value);
        }

        [Fact]
        public void HDLcnRejectsANonNumberARangeErrorAndADuplicate()
        {
            RejectsNonNumberRangeAndDuplicate((service, value) => service.HDLcn = value);
        }

        /// <summary>
        /// The setter comes in as a delegate, so one body runs the same cases against both
        /// properties.
        /// </summary>
        private static void RejectsNonNumberRangeAndDuplicate(Action<LCNService, string> set)
        {
            LCNServiceList list = new LCNServiceList();
            LCNService first = new LCNService { Sid = "1" };
            LCNService second = new LCNService { Sid = "2" };
            list.LCNServices.Add(first);
            list.LCNServices.Add(second);
            list.InitList();

            set(first, "5");
            Assert.Equal("LCN must contain only numbers", Assert.Throws<ValidationException>(() => set(second, "five")).Message);
            // 1025 is one past the accepted top of 1024, and -1 is one below the bottom of 0.
            Assert.Equal("Invalid range", Assert.Throws<ValidationException>(() => set(second, "1025")).Message);
            Assert.Equal("Invalid range", Assert.Throws<ValidationException>(() => set(second, "-1")).Message);
            // Here second asks for 5, which first took above, so the duplicate check fires.
            Assert.Equal("LCN in use", Assert.Throws<ValidationException>(() => set(second, "5")).Message);

            // 0 may be shared, 1024 is the top of the range, and an empty value means none.
            set(first, "0");
            set(second, "0");
            set(second, "1024");
            set(second, "");
        }
    }
}
