/*
 * Panel code-behind that loads its XAML and binds a freshly created DeviceManagePanelViewModel as
 * its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace T.BizControl.Fax
{
    /// <summary>
    /// DeviceManagePanel.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceManagePanel : UserControl
    {
        public DeviceManagePanel()
        {
            InitializeComponent();

            DataContext = new DeviceManagePanelViewModel();
        }
    }
}
