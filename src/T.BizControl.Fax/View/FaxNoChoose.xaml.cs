/*
 * Dialog that binds a FaxNoChooseViewModel made from the full file path, the file name and the
 * form, then asks it to fill its data source only after the window has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxNoChoose.xaml 的交互逻辑
    /// </summary>
    public partial class FaxNoChoose : BaseFlatForm
    {
        private FaxNoChooseViewModel _dataContext;

        public FaxNoChoose(string fullFileName, string fileName)
        {
            InitializeComponent();
            Loaded += FaxNoChoose_Loaded;
            _dataContext = new FaxNoChooseViewModel(fullFileName, fileName, this);
            DataContext = _dataContext;
        }

        private void FaxNoChoose_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext.InitDataSource();
        }
    }
}
