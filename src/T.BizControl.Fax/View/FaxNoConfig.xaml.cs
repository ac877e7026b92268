/*
 * Dialog code-behind that loads its XAML and binds a FaxNoConfigViewModel, which receives the form
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxNoConfig.xaml 的交互逻辑
    /// </summary>
    public partial class FaxNoConfig : BaseFlatForm
    {
        public FaxNoConfig()
        {
            InitializeComponent();
            DataContext = new FaxNoConfigViewModel(this);
        }
    }
}
