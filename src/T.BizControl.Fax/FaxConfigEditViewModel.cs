/*
 * Backs a modal dialog for entering or editing one fax number record. The constructor fills the
 * bound fields from an existing CustomersPhone, or leaves them empty for a new one. The confirm or
 * cancel command then closes the owning window with a dialog result. On confirm, a new
 * CustomersPhone is built from the bound fields and exposed through FaxNoConfigEntity, which the
 * caller reads after ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Input;
using HSUCF.WPF.Core;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真配置编辑VM
    /// </summary>
    public class FaxConfigEditViewModel : ViewModelBase
    {
        /// <summary>
        /// The window this model closes. It must have been opened with ShowDialog, because WPF only
        /// allows DialogResult to be set on a window shown modally.
        /// </summary>
        private Window _window = null;
        #region 属性
        /// <summary>
        /// 传真号配置对象
        /// </summary>
        public CustomersPhone FaxNoConfigEntity
        {
            get
            {
                return GetValue(() => FaxNoConfigEntity);
            }
            set
            {
                SetValue(() => FaxNoConfigEntity, value);
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return GetValue(() => Title);
            }
            set
            {
                SetValue(() => Title, value);
            }
        }
        /// <summary>
        /// 传真号码
        /// </summary>
        public string PhoneNum
        {
            get
            {
                return GetValue(() => PhoneNum);
            }
            set
            {
                SetValue(() => PhoneNum, value);
            }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string Memo
        {
            get
            {
                return GetValue(() => Memo);
            }
            set
            {
                SetValue(() => Memo, value);
            }
        }
        /// <summary>
        /// 是否默认
        /// </summary>
        public bool Default
        {
            get
            {
                return GetValue(() => Default);
            }
            set
            {
                SetValue(() => Default, value);
            }
        }
        /// <summary>
        /// 传真号编辑
        /// </summary>
        public bool FaxNoEnable
        {
            get
            {
                return GetValue(() => FaxNoEnable);
            }
            set
            {
                SetValue(() => FaxNoEnable, value);
            }
        }
        #endregion

        #region 构造函数
        public FaxConfigEditViewModel(Window window, bool isAdd,CustomersPhone entity)
        {
            this._window = window;

            // In add mode entity is never read, so callers may pass null; in edit mode it must be
            // non-null. FaxNoEnable is true only when adding.
            if (isAdd)
            {
                this.Title = "新增";
                this.FaxNoEnable = true;
            }
            else
            {
                this.Title = "修改";
                this.FaxNoEnable = false;
                this.PhoneNum = entity.PhoneNum;
                this.Memo = entity.Memo;
                // The stored flag is an int and only 1 maps to true, so 0 or any other value shows
                // as not default.
                this.Default = (entity.Default == 1);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand that calls Confirm.
                return new RelayCommand(
                    () =>
                    {
                        Confirm();
                    });
            }
        }
        /// <summary>
        /// 取消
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
        /// Builds a fresh CustomersPhone from the bound fields instead of changing the object given
        /// to the constructor, turning Default back into 1 or 0; no ConfigId is set on it. The
        /// entity is stored before DialogResult is set, so it is already in place when the caller's
        /// ShowDialog returns.
        /// </summary>
        private void Confirm()
        {
           
            //构造传真号码配置实体
            this.FaxNoConfigEntity = new CustomersPhone() { PhoneNum = this.PhoneNum, Memo = this.Memo, Default = this.Default ? 1 : 0 };
            

            _window.DialogResult = true;
            this._window.Close();
        }
        //取消
        private void Cancel()
        {
            // FaxNoConfigEntity is left as it was; the list model only reads it when the dialog
            // result is true.
            this._window.DialogResult = false;
            this._window.Close();
        }
        #endregion
    }
}
