/*
 * Backs the fax send settings dialog. The constructor's InitSource fills the properties from
 * FaxConfig.Instance.FaxTaskConfig, or from built-in defaults when that is null. SetDefault must
 * run afterwards (the form calls it on Loaded) to force the mode into its option list. Confirm
 * validates the wait time, passes a new FaxTaskConfig to ConfigOperateFunc.UpdateFaxTaskConfig and
 * closes the owning window with DialogResult true; Cancel closes it with false, and Browse only
 * changes DocPath.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using HSUCF.WPF.Core;
using System.Windows.Forms;
using T.BizControl.BaseControl;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真发送配置ViewModel
    /// </summary>
    public class FaxSendConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Owning dialog; Confirm and Cancel set its DialogResult, which WPF only allows when the
        /// window was opened with ShowDialog.
        /// </summary>
        private Window _window;

        #region Property
        /// <summary>
        /// DesiredECM数据源
        /// </summary>
        public ObservableCollection<string> DesiredECMSource
        {
            // Holds the two options set in InitSource; SetDefault checks DesiredECM against this
            // list.
            get { return GetValue(() => DesiredECMSource); }
            set { SetValue(() => DesiredECMSource, value); }
        }
        /// <summary>
        /// 每秒传输速率
        /// </summary>
        public int DesiredBPS
        {
            // Not read from the stored config: InitSource sets 14400, and that is what Confirm
            // saves unless the view changes it.
            get { return GetValue(() => DesiredBPS); }
            set { SetValue(() => DesiredBPS, value); }
        }
        /// <summary>
        /// 模式
        /// </summary>
        public string DesiredECM
        {
            get { return GetValue(() => DesiredECM); }
            set { SetValue(() => DesiredECM, value); }
        }
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes
        {
            get { return GetValue(() => RetryTimes); }
            set
            {
                SetValue(() => RetryTimes, value);
                // Keeps MaxFailTimes one above the retry count on every set, e.g. RetryTimes 5
                // gives MaxFailTimes 6, overwriting any value assigned before.
                MaxFailTimes = RetryTimes + 1;
            }
        }
        /// <summary>
        /// 重试等待时间
        /// </summary>
        public string DailWait
        {
            // Held as text and parsed only in Confirm, so a non-integer entry is rejected there
            // rather than on input.
            get { return GetValue(() => DailWait); }
            set { SetValue(() => DailWait, value); }
        }
        /// <summary>
        /// 最大拨打次数（重试次数+1）
        /// </summary>
        public int MaxFailTimes
        {
            get { return GetValue(() => MaxFailTimes); }
            set { SetValue(() => MaxFailTimes, value); }
        }
        /// <summary>
        /// 发送文件保存路径
        /// </summary>
        public string DocPath
        {
            get { return GetValue(() => DocPath); }
            set { SetValue(() => DocPath, value); }
        }
        #endregion
        #region Constructor and Command
        /// <summary>
        /// 构造函数
        /// </summary>
        public FaxSendConfigViewModel(Window window)
        {
            _window = window;

            // Values are loaded here, before the view binds, while the mode correction waits for
            // SetDefault.
            InitSource();
        }
        /// <summary>
        /// 确认命令
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                // Each read of the property returns a new RelayCommand wrapping Confirm.
                return new RelayCommand(() =>
                {
                    Confirm();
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
                return new RelayCommand(() =>
                {
                    Cancel();
                });
            }
        }
        /// <summary>
        /// 浏览命令
        /// </summary>
        public ICommand BrowseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Browse();
                });
            }
        }
        #endregion
        #region Private Method
        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            int dailWait;
            // A blank or non-integer wait time shows a tip and returns with the window still open
            // and nothing saved; e.g. "5s" fails, while "5" passes as 5.
            if (!int.TryParse(this.DailWait, out dailWait))
            {
                TMessageBox.ShowTips("重试间隔请输入整数");
                return;
            }
            // MaxFailTimes saved here is the value last derived by the RetryTimes setter, unless
            // the view set it later.
            ConfigOperateFunc.UpdateFaxTaskConfig(new FaxTaskConfig() { DesiredBPS = this.DesiredBPS, DesiredECM = this.DesiredECM, RetryTimes = this.RetryTimes, DailWait = dailWait, MaxFailTimes = this.MaxFailTimes, DocPath = this.DocPath });
            // DialogResult is set before Close so the caller of ShowDialog receives true.
            _window.DialogResult = true;
            _window.Close();
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            _window.DialogResult = false;
            _window.Close();
        }
        /// <summary>
        /// 浏览文件夹
        /// </summary>
        private void Browse()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择文件路径";
            // Cancelling the folder dialog leaves DocPath unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                DocPath = dialog.SelectedPath;
            }
            dialog.Dispose();
        }
        /// <summary>
        /// 初始化数据源
        /// </summary>
        private void InitSource()
        {
            DesiredECMSource = new ObservableCollection<string> { "启用", "禁用" };

            DesiredBPS = 14400;
            if (FaxConfig.Instance.FaxTaskConfig != null)
            {
                // A stored zero counts as unset: a wait of 0 becomes "5" and 0 retries become 5.
                DailWait = FaxConfig.Instance.FaxTaskConfig.DailWait == 0 ? "5" : FaxConfig.Instance.FaxTaskConfig.DailWait.ToString();
                MaxFailTimes = FaxConfig.Instance.FaxTaskConfig.MaxFailTimes == 0 ? 6 : FaxConfig.Instance.FaxTaskConfig.MaxFailTimes;
                // Assigned after MaxFailTimes, so its setter overwrites that value: stored
                // MaxFailTimes 10 with RetryTimes 3 ends as 4, and stored RetryTimes 0 ends as 5
                // with MaxFailTimes 6.
                RetryTimes = FaxConfig.Instance.FaxTaskConfig.RetryTimes == 0 ? 5 : FaxConfig.Instance.FaxTaskConfig.RetryTimes;
                DocPath = FaxConfig.Instance.FaxTaskConfig.DocPath;
                // The stored mode may be null or a value outside DesiredECMSource; SetDefault
                // corrects that later.
                DesiredECM = FaxConfig.Instance.FaxTaskConfig.DesiredECM;
            }
            else
            {
                // Without a stored config, the same defaults as the zero cases apply and DocPath
                // is empty.
                DailWait = "5";
                MaxFailTimes = 6;
                RetryTimes = 5;
                DocPath = "";
                DesiredECM = "启用";
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 设置默认值（已读取的模式不在选项中时取第一项）
        /// </summary>
        public void SetDefault()
        {
            // Example: a stored null mode is not contained, so DesiredECM becomes "启用", the first
            // option; the null fallback applies only when the source list is empty.
            if (!DesiredECMSource.Contains(DesiredECM))
            {
                DesiredECM = DesiredECMSource.Count > 0 ? DesiredECMSource[0] : null;
            }
        }
        #endregion
    }
}
