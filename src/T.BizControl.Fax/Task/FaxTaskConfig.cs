/*
 * Holds the fax sending settings as bindable values read and written through the base class's
 * GetValue and SetValue. FaxTask reaches these settings through FaxConfig.Instance.FaxTaskConfig
 * and uses DocPath to decide where the daily task files go.
 */
namespace T.BizControl.Fax
{
    public class FaxTaskConfig : ViewModelBase
    {
        /// <summary>
        /// 默认协商速度
        /// </summary>
        public int DesiredBPS
        {
            get
            {
                return GetValue(() => DesiredBPS);
            }
            set
            {
                SetValue(() => DesiredBPS, value);
            }
        }

        /// <summary>
        /// ECM模式
        /// </summary>
        public string DesiredECM
        {
            // DesiredECM is held as a string rather than a bool or an enum, so the code that reads
            // it decides which values are accepted.
            get
            {
                return GetValue(() => DesiredECM);
            }
            set
            {
                SetValue(() => DesiredECM, value);
            }
        }

        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes
        {
            get
            {
                return GetValue(() => RetryTimes);
            }
            set
            {
                SetValue(() => RetryTimes, value);
            }
        }

        /// <summary>
        /// 拨号间隔
        /// </summary>
        public int DailWait
        {
            get
            {
                return GetValue(() => DailWait);
            }
            set
            {
                SetValue(() => DailWait, value);
            }
        }

        /// <summary>
        /// 最大失败次数
        /// </summary>
        public int MaxFailTimes
        {
            // Nothing in this class ties this limit to Task.FailCount or to RetryTimes; they are
            // separate values.
            get
            {
                return GetValue(() => MaxFailTimes);
            }
            set
            {
                SetValue(() => MaxFailTimes, value);
            }
        }

        /// <summary>
        /// 保存目录
        /// </summary>
        public string DocPath
        {
            // When this is null or empty, FaxTask falls back to the application's config path.
            // Otherwise FaxTask creates its Fax subfolders beneath this directory.
            get
            {
                return GetValue(() => DocPath);
            }
            set
            {
                SetValue(() => DocPath, value);
            }
        }
    }
}
