/*
 * Backs the dialog where the user picks a fax number for one file. It lists the configured
 * FaxNumbers and preselects the first of them. On Send it checks that the fax service and an
 * enabled device exist, then submits the file at normal priority. The new job is appended to the
 * saved task list and the window closes with DialogResult true. Cancel closes it with false.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using T.BizControl.BaseControl;
using FAXCOMEXLib;
using HSUCF.WPF.Core;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真号选择VM
    /// </summary>
    public class FaxNoChooseViewModel:ViewModelBase
    {
        #region 变量
        /// <summary>
        /// DialogResult can only be set on a window opened with ShowDialog, so the owning window
        /// must be shown that way for Send and Cancel to close it.
        /// </summary>
        private Window _window;
        /// <summary>
        /// 传真文件全路径
        /// </summary>
        private string _fullFileName = string.Empty;
        /// <summary>
        /// 传真文件名
        /// </summary>
        private string _fileName = string.Empty;
        #endregion
        #region 属性
        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<CustomersPhone> ItemSource
        {
            get
            {
                return GetValue(() => ItemSource);
            }
            set
            {
                SetValue(() => ItemSource, value);
            }
        }
        /// <summary>
        /// 当前选中记录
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
        #endregion

        #region 构造函数
        /// <summary>
        /// 输入类的构造函数
        /// </summary>
        /// <param name="fullFileName">传真文件全路径</param>
        /// <param name="fileName">传真文件名称</param>
        /// <param name="window">所属窗体</param>
        public FaxNoChooseViewModel(string fullFileName,string fileName,Window window)
        {
            this._window = window;
            this._fullFileName = fullFileName;
            this._fileName = fileName;
            //初始化数据源
            InitDataSource();
        }
        #endregion

        #region 命令
        /// <summary>
        /// 发送命令
        /// </summary>
        public ICommand SendCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Send();
                    });
            }
        }
        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Cancel();
                    });
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 发送
        /// </summary>
        private void Send()
        {
            // The checks run from the most basic to the most specific, so the user sees the first
            // missing prerequisite: a selection, then the fax service, then configured devices,
            // then one switched on, then CommFunc.IsEnableDevice.
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("请先指定发送的传真号");
                return;
            }
            if(CommFunc.ConfirmFaxService()==false)
            {
                TMessageBox.ShowTips("请先安装Windows传真服务");
                return;
            }
            if(FaxConfig.Instance.FaxDevices.Count==0)
            {
                TMessageBox.ShowTips("请先配置传真设备");
                return;
            }
            if (FaxConfig.Instance.FaxDevices.ToList().FindAll(p => p.OnOff).ToList().Count == 0)
            {
                TMessageBox.ShowTips("未可以使用的传真设备");
                return;
            }
            if (CommFunc.IsEnableDevice() == false)
            {
                TMessageBox.ShowTips("没有可以使用的传真设备");
                return;
            }
            //发送传真            
            Task task = CommFunc.SendFax(this._fullFileName, this.SelectedItem.PhoneNum, "sender", this._fileName, this.SelectedItem.Memo, FAX_PRIORITY_TYPE_ENUM.fptNORMAL);
            //将该传真任务添加到传真任务中
            FaxTask.Instance.Tasks.Add(task);
            // Saving right after the add means the monitor panel finds the new job on its next
            // refresh, even if this process ends first.
            FaxTask.Instance.Save();
            // Setting DialogResult tells the caller the fax was submitted; Close follows
            // explicitly.
            this._window.DialogResult = true;
            this._window.Close();
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            this._window.DialogResult = false;
            this._window.Close();
        }
        /// <summary>
        /// 初始化数据源
        /// </summary>
        public void InitDataSource()
        {
            // OrderByDescending is stable, so entries with the largest Default value come first
            // and ties keep their configured order.
            ObservableCollection<CustomersPhone> data = new ObservableCollection<CustomersPhone>(FaxConfig.Instance.FaxNumbers.OrderByDescending(p=>p.Default).ToList());
            ItemSource = data;
            // With an empty number list nothing is selected, and Send then stops at its first
            // check.
            SelectedItem = (data.Count > 0) ? data[0] : null;
        }
        #endregion
    }
}
