/*
 * Edit form that binds a FaxConfigEditViewModel built from the form itself, the add-or-edit flag
 * and the CustomersPhone entity being edited.
 */
using System.Windows;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// FaxConfigEditForm.xaml 的交互逻辑
    /// </summary>
    public partial class FaxConfigEditForm : BaseFlatForm
    {
        public FaxConfigEditForm(bool isAdd, CustomersPhone entity)
        {
            InitializeComponent();
            DataContext = new FaxConfigEditViewModel(this, isAdd, entity);
        }
    }
}
