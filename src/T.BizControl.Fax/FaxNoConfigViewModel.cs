/*
 * Drives the fax number list window, whose list is taken from FaxConfig.Instance.FaxNumbers. Add,
 * modify and delete each open a dialog or confirmation, pass the result to SetCustomerPhone with
 * an operation code, and then reload the list. Add and modify open FaxConfigEditForm and read the
 * CustomersPhone back from its FaxConfigEditViewModel data context only when ShowDialog returns
 * true. BtnStatus is set false for the duration of each operation and restored in a finally block,
 * so it returns to true even after an early return or an exception.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using T.BizControl.BaseControl;
using HSUCF.WPF.Core;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真号配置VM
    /// </summary>
    public class FaxNoConfigViewModel:ViewModelBase
    {
        #region 变量
        private Window _window;

        #endregion

        #region 属性
        /// <summary>
        /// 列表数据源
        /// </summary>
        public ObservableCollection<CustomersPhone> ItemsSource
        {
            get
            {
                return GetValue(() => ItemsSource);
            }
            set
            {
                SetValue(() => ItemsSource, value);
            }
        }
        /// <summary>
        /// 选中的传真号配置记录
        /// </summary>
        public CustomersPhone SelectedItem
        {
            get
            {
                return GetValue(() => SelectedItem);
            }
            set
            {
                SetValue(() => SelectedItem, value);
            }
        }
        /// <summary>
        /// Starts true in the constructor and is false only while an add, modify or delete is
        /// running.
        /// </summary>
        public bool BtnStatus
        {
            get
            {
                return GetValue(() => BtnStatus);
            }
            set
            {
                SetValue(() => BtnStatus, value);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 新增命令
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Add();
                    });
            }
        }
        /// <summary>
        /// 修改命令
        /// </summary>
        public ICommand ModifyCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Modify();
                    });
            }
        }
        /// <summary>
        /// 删除命令
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Delete();
                    });
            }
        }
        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Confirm();
                    });
            }
        }
        #endregion

        #region 构造

        public FaxNoConfigViewModel(Window window)
        {
            this.BtnStatus = true;
            this._window = window;            
            // Fills ItemsSource during construction, before any command can run.
            this.SearchAllFaxConfig();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 查询所有可用的传真号配置
        /// </summary>
        private void SearchAllFaxConfig()
        {
            // Called again after every change so the bound list is read afresh from the shared
            // FaxConfig instance.
            this.ItemsSource = FaxConfig.Instance.FaxNumbers;
        }
        /// <summary>
        /// 新增传真号配置
        /// </summary>
        private void Add()
        {
            CustomersPhone entity = null;
            try
            {
                SetButtonStatus(false);
                // Add mode takes no entity, so null is passed.
                FaxConfigEditForm form = new FaxConfigEditForm(true,null);
                if (form.ShowDialog() == true)
                {
                    // The cast assumes the form's data context is a FaxConfigEditViewModel; the
                    // entity it holds was built by that model's Confirm.
                    FaxConfigEditViewModel vm = (FaxConfigEditViewModel)form.DataContext;
                    entity = vm.FaxNoConfigEntity;
                    if (entity == null)
                        return;
                    //保存配置信息
                    SetCustomerPhone(entity, 0);
                    //查询传真号配置信息
                    SearchAllFaxConfig();
                }
            }
            finally
            {
                SetButtonStatus(true);
            }
        }
        /// <summary>
        /// 修改传真号配置
        /// </summary>
        private void Modify()
        {
            CustomersPhone entity = null;
            try
            {
                SetButtonStatus(false);
                // Returning here still runs the finally block, so BtnStatus goes back to true.
                if (this.SelectedItem == null)
                    return;
                // The selected item is only read by the edit model to fill its fields; the list
                // entry itself is not changed by the dialog.
                FaxConfigEditForm form = new FaxConfigEditForm(false,this.SelectedItem);
                if (form.ShowDialog() == true)
                {
                    FaxConfigEditViewModel vm = (FaxConfigEditViewModel)form.DataContext;
                    entity = vm.FaxNoConfigEntity;
                    if (entity == null)
                        return;
                    //修改配置信息
                    SetCustomerPhone(entity, 1);
                    //查询传真号配置信息
                    SearchAllFaxConfig();
                }
            }
            finally
            {
                SetButtonStatus(true);
            }
        }
        /// <summary>
        /// 删除传真号配置
        /// </summary>
        private void Delete()
        {
            SetButtonStatus(false);
            try
            {
                if (this.SelectedItem == null)
                    return;
                // Nothing is deleted unless the user answers Yes.
                if (TMessageBox.ShowWarningYesNo(string.Format("您确定要删除传真号为{0}的配置吗", this.SelectedItem.PhoneNum), FocusedBoxButton.NotDefaultCancel) == MessageBoxResult.Yes)
                {
                    // The selected object itself is passed on, unlike add and modify, which pass
                    // an entity newly built by the edit dialog.
                    CustomersPhone entity = this.SelectedItem;
                    //删除配置信息
                    SetCustomerPhone(entity, 2);
                    //查询传真号配置信息
                    SearchAllFaxConfig();
                }
            }
            finally
            {
                SetButtonStatus(true);
            }

        }
        /// <summary>
        /// 确定
        /// </summary>
        private void Confirm()
        {
            // Closes this window with a true result. Each operation has already called
            // SetCustomerPhone, so nothing further is applied here.
            this._window.DialogResult = true;
            this._window.Close();
        }
        /// <summary>
        /// 设置传真号配置
        /// </summary>
        /// <param name="entity">传真号配置实体</param>
        /// <param name="model">操作类型0表示新增,1表示编辑，2表示删除</param>
        private void SetCustomerPhone(CustomersPhone entity,int model)
        {
            
                // Model codes other than 0, 1 or 2 match no case and do nothing.
                switch (model)
                {
                    case 0:
                        // When the new record is marked default (1), ResetCustomersPhone is called
                        // before the record is added.
                        if (entity.Default == 1)
                        {
                            ConfigOperateFunc.ResetCustomersPhone();
                        }

                        int i = 1;
                        if (FaxConfig.Instance.FaxNumbers.Count > 0)
                        {
                            // The new ConfigId is one more than the highest existing one, not the
                            // count. With IDs 1, 3 and 7 it becomes 8, and an empty list gives 1.
                            // It reads FaxConfig.Instance.FaxNumbers directly, not ItemsSource.
                            i = FaxConfig.Instance.FaxNumbers.OrderByDescending(p => p.ConfigId).First().ConfigId + 1;
                        }
                        entity.ConfigId = i;

                        ConfigOperateFunc.AddCustomersPhone(entity);
                        break;
                    case 1:
                        if (entity.Default == 1)
                        {
                            // Same default handling as in the add case, done before the update.
                            ConfigOperateFunc.ResetCustomersPhone();
                        }
                        ConfigOperateFunc.UpdateCustomersPhone(entity);
                        break;
                    case 2:
                        ConfigOperateFunc.DeleteCustomersPhone(entity);
                        break;
                }
        }
        private void SetButtonStatus(bool status)
        {
            this.BtnStatus = status;
        }
        #endregion
    }
}
