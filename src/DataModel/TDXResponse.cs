using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel.DataAnnotations;

namespace TDXGui.DataModel
{
    /// <summary>
    /// Success and ErrorCode are set independently, so nothing here forces them to agree.
    /// </summary>
    public class TDXResponse
    {
        public bool Success
        {
            get;
            set;
        }

        public ErrorCode ErrorCode
        {
            get;
            set;
        }

        /// <summary>
        /// Untyped payload; the reader must know which command produced it to cast it.
        /// </summary>
        public object Data
        {
            get;
            set;
        }
    }
}
