/*
 * Binds each generated ComboBoxItem's IsEnabled to an IsEnabled property on the item's data
 * context, so data items can disable individual entries.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TDXGui.TDXControls {
    public class ExComboBox : ComboBox {
        // fix for Silverlight databinding
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            (element as ComboBoxItem).SetBinding(ComboBoxItem.IsEnabledProperty, new Binding("IsEnabled"));
        }
    }
}
