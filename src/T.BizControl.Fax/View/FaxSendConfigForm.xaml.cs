/*
 * Dialog that binds a FaxSendConfigViewModel, which reads stored settings when constructed and
 * closes this form on confirm or cancel; SetDefault runs after load to correct a mode value
 * missing from the options.
 */
using System.Windows;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxSendConfigForm.xaml 的交互逻辑
    /// </summary>
    public partial class FaxSendConfigForm : BaseFlatForm
    {
        private FaxSendConfigViewModel _dataContext;

        public FaxSendConfigForm()
        {
            InitializeComponent();
            _dataContext = new FaxSendConfigViewModel(this);
            Loaded += FaxSendConfigForm_Loaded;
            DataContext = _dataContext;
        }

        private void FaxSendConfigForm_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext.SetDefault();
        }
    }
}
