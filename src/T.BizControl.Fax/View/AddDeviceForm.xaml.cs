/*
 * Dialog code-behind that builds an AddDeviceViewModel from the given device collection, mode
 * value and the form itself, binds it as DataContext, and calls its SetDefault only once the
 * window has loaded.
 */
using System.Collections.ObjectModel;
using System.Windows;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// AddDeviceForm.xaml 的交互逻辑
    /// </summary>
    public partial class AddDeviceForm : BaseFlatForm
    {
        private AddDeviceViewModel _dataContext;

        public AddDeviceForm(ObservableCollection<FaxDevice> devices,int model)
        {
            InitializeComponent();
            Loaded += AddDeviceForm_Loaded;
            _dataContext = new AddDeviceViewModel(devices,model, this);
            DataContext = _dataContext;
        }

        private void AddDeviceForm_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext.SetDefault();
        }
    }
}
