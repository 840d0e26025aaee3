/*
 * Reads and sets the grid's vertical scroll position as a 0–100 percentage through its automation
 * scroll provider, and turns mouse-wheel movement into small line steps. Each public path first
 * calls getProvider, which returns null while the grid is disabled. In that state reads return 0,
 * and writes and wheel scrolling do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Input;

namespace TDXGui.TDXControls
{
    public class ScrollDataGrid : DataGrid
    {
        public double getScrollPosition()
        {
            double pos = 0;

            IScrollProvider scrollProv = this.getProvider();

            if (scrollProv != null)
            {
                // This can be -1 when the grid has nothing to scroll vertically.
                pos = scrollProv.VerticalScrollPercent;                
            }

            return pos;
        }

        public void setScrollPosition(double pos)
        {
            // Clamps to the 0–100 percent range the provider accepts, so 130 becomes 100 and -5
            // becomes 0.
            if (pos < 0) { pos = 0; }
            if (pos > 100) { pos = 100; }

            IScrollProvider scrollProv = this.getProvider();

            if (scrollProv != null)
            {
                if (scrollProv.VerticallyScrollable)
                {
                    // The -1 leaves the horizontal position unchanged.
                    scrollProv.SetScrollPercent(-1, pos);
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            IScrollProvider scrollProv = this.getProvider();

            if (scrollProv != null)
            {
                ScrollAmount scroll = ScrollAmount.NoAmount;

                // A negative delta (wheel turned toward the user) moves down one small step and a
                // positive delta moves up one; a zero delta keeps NoAmount.
                if (e.Delta < 0)
                {
                    scroll = ScrollAmount.SmallIncrement;
                }
                else if (e.Delta > 0)
                {
                    scroll = ScrollAmount.SmallDecrement;
                }


                if (scrollProv.VerticallyScrollable)
                {
                    // The horizontal position stays untouched.
                    scrollProv.Scroll(ScrollAmount.NoAmount, scroll);
                }
            }
        }

        private IScrollProvider getProvider()
        {
            IScrollProvider scrollProv = null;
            if (this.IsEnabled)
            {
                AutomationPeer peer = FrameworkElementAutomationPeer.FromElement(this);

                if (peer == null)
                {
                    // Creates a peer when none exists yet, so that the scroll pattern can be
                    // queried.
                    peer = FrameworkElementAutomationPeer.CreatePeerForElement(this);
                }

                scrollProv = peer.GetPattern(PatternInterface.Scroll) as IScrollProvider;
            }

            return scrollProv;
        }
    }
}
