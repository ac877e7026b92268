/*
 * Bindable phone-book entry, stored in FaxConfig.FaxNumbers and written to the XML config file;
 * values live in ViewModelBase through GetValue/SetValue, keyed by the property expression.
 * PhoneNum is the key ConfigOperateFunc uses to find duplicates and to find the entry to update.
 */
namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真电话集
    /// </summary>
    public class CustomersPhone :  ViewModelBase
    {
        #region 字段

        /// <summary>
        /// 序号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("序号")]
        public int ConfigId
        {
            get
            {
                return GetValue<int>(() => this.ConfigId);
            }
            set
            {
                SetValue<int>(() => this.ConfigId, value);
            }
         }

        /// <summary>
        /// 电话号码
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("传真号")]
        public string PhoneNum
        {
            get
            {
                // Compared as exact strings when adding or updating, so the same number written
                // with different spacing counts as a different entry.
                return GetValue<string>(() => this.PhoneNum);
            }
            set
            {
                SetValue<string>(() => this.PhoneNum, value);
            }
         }

        /// <summary>
        /// //备注
        /// </summary>
        [System.ComponentModel.DisplayName("备注")]
         [System.ComponentModel.Browsable(true)]
        public string Memo
        {
            get
            {
                return GetValue<string>(() => this.Memo);
            }
            set
            {
                SetValue<string>(() => this.Memo, value);
            }
         }

        /// <summary>
        /// //是否是默认的传线路
        /// </summary>
        [System.ComponentModel.DisplayName("默认")]
         [System.ComponentModel.Browsable(true)]
        public int Default
        {
            get
            {
                // Integer flag: 1 marks the default entry. ResetCustomersPhone sets every 1 back
                // to 0, and UpdateCustomersPhone copies the value from the edited entry.
                return GetValue<int>(() => this.Default);
            }
            set
            {
                SetValue<int>(() => this.Default, value);
            }
         }

        #endregion
    }
}
