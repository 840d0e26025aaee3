using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace TDXGui.NavigationPages
{
    public class BaseNavigationPage : Page, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is subscribed; otherwise the call
        /// does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The view's group whose Name is name, or null when no row has that group key yet.
        /// </summary>
        protected static CollectionViewGroup GroupNamed(PagedCollectionView view, string name)
        {
            foreach (CollectionViewGroup group in view.Groups)
                if (name.Equals(group.Name))
                    return group;
            return null;
        }
    }
}
