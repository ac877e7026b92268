/*
 * Monitor panel code-behind that loads its XAML and binds a new FaxMonitorPanelViewModel as its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxMonitorPanel.xaml 的交互逻辑
    /// </summary>
    public partial class FaxMonitorPanel : UserControl
    {
        public FaxMonitorPanel()
        {
            InitializeComponent();

            DataContext = new FaxMonitorPanelViewModel();
        }
    }
}
