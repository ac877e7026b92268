/*
 * Panel code-behind that only loads its XAML; it sets no DataContext itself.
 */
using System.Windows.Controls;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxManagePanel.xaml 的交互逻辑
    /// </summary>
    public partial class FaxManagePanel : UserControl
    {
        public FaxManagePanel()
        {
            InitializeComponent();
        }
    }
}
