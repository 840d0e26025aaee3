// Stand-in for the outside SLControls library (see README), written from TDXGui's calls only: a
// window that is shown over a panel of the page (RootView), with a header bar and a close button.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SLControls
{
    public class SLWindow : ContentControl
    {
        private Grid overlay;
        private bool? dialogResult;

        public event EventHandler Closed;

        /// <summary>
        /// The panel the window is shown over.
        /// </summary>
        public Panel RootView { get; set; }

        /// <summary>
        /// A resizable window fills RootView; otherwise it keeps its own size, centred.
        /// </summary>
        public bool IsResizable { get; set; }

        public Brush HeaderPanelBackground { get; set; }

        /// <summary>
        /// Setting it closes the window.
        /// </summary>
        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Close();
            }
        }

        public SLWindow()
        {
            IsResizable = true;
            HeaderPanelBackground = new SolidColorBrush(Colors.LightGray);
        }

        public void Show()
        {
            if (overlay != null)
            {
                return;
            }

            Button closeButton = new Button { Content = "X", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(2) };
            closeButton.Click += (s, e) => Close();

            Grid frame = new Grid { Background = new SolidColorBrush(Colors.White) };
            frame.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            frame.RowDefinitions.Add(new RowDefinition());
            frame.Children.Add(new Border { Background = HeaderPanelBackground, Child = closeButton });
            Grid.SetRow(this, 1);
            frame.Children.Add(this);

            Border window = new Border { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(1), Margin = new Thickness(20), Child = frame };
            if (!IsResizable)
            {
                window.HorizontalAlignment = HorizontalAlignment.Center;
                window.VerticalAlignment = VerticalAlignment.Center;
            }

            overlay = new Grid();
            overlay.Children.Add(new Rectangle { Fill = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)) });
            overlay.Children.Add(window);

            Grid grid = RootView as Grid;
            if (grid != null)
            {
                Grid.SetRowSpan(overlay, Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(overlay, Math.Max(1, grid.ColumnDefinitions.Count));
            }
            RootView.Children.Add(overlay);
        }

        public void Close()
        {
            if (overlay == null)
            {
                return;
            }

            RootView.Children.Remove(overlay);
            ((Panel)Parent).Children.Remove(this);
            overlay = null;

            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
    }
}
