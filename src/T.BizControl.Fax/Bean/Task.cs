/*
 * Holds one fax job as a row of bindable values. Every property reads and writes through the base
 * class's GetValue and SetValue, passing a lambda that names the property itself rather than using
 * a backing field. The DisplayName and Browsable attributes give each column its label and mark it
 * as visible to components that read these attributes. Task objects live in FaxTask.Tasks, so
 * their public properties are what FaxTask writes to and reads back from its daily XML file.
 */
namespace T.BizControl.Fax
{
    using FAXCOMEXLib;
    using System.ComponentModel;

    /// <summary>
    /// Inside this namespace the name Task means this class and not System.Threading.Tasks.Task.
    /// FaxTask uses it unqualified as the element type of its collection.
    /// </summary>
    public class Task : ViewModelBase
    {
        /// <summary>
        /// 日期
        /// </summary>
        [DisplayName("日期")]
        [Browsable(true)]
        public string Date
        {
            get
            {
                // Date is kept as text, not as a DateTime, so any parsing, ordering or format
                // checking is left to the code that fills it.
                return GetValue(() => Date);
            }
            set
            {
                SetValue(() => Date, value);
            }
        }


        /// <summary>
        /// 任务编号
        /// </summary>
        [Browsable(true)]
        [DisplayName("任务编号")]
        public string TaskId
        {
            get
            {
                return GetValue(() => TaskId);
            }
            set
            {
                SetValue(()=>TaskId,value);
            }
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        [DisplayName("设备编号")]
        [Browsable(true)]
        public int DeviceId
        {
            get
            {
                return GetValue(() => DeviceId);
            }
            set
            {
                SetValue(() => DeviceId, value);
            }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [DisplayName("优先级")]
        [Browsable(true)]
        public FAX_PRIORITY_TYPE_ENUM Priorty
        {
            get
            {
                // The priority uses the fax COM library's own priority enum, so stored and
                // displayed values are that enum's members rather than plain numbers.
                return GetValue(() => Priorty);
            }
            set
            {
                SetValue(() => Priorty, value);
            }
        }

        /// <summary>
        /// 传真号码
        /// </summary>
        [Browsable(true)]
        [DisplayName("传真号码")]
        public string FaxNo
        {
            get
            {
                return GetValue(() => FaxNo);
            }
            set
            {
                SetValue(() => FaxNo, value);
            }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        [Browsable(true)]
        [DisplayName("传真文件路径")]
        public string ConfigFilePath
        {
            get
            {
                // The display label calls this the fax file path, while the summary calls it a
                // file name; FaxTask itself never reads it.
                return GetValue(() => ConfigFilePath);
            }
            set
            {
                SetValue(() => ConfigFilePath, value);
            }
        }

        /// <summary>
        /// 发送者
        /// </summary>
        [DisplayName("发送者")]
        [Browsable(true)]
        public string Sender
        {
            get
            {
                return GetValue(() => Sender);
            }
            set
            {
                SetValue(() => Sender, value);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [DisplayName("发送状态")]
        [Browsable(true)]
        public int SendStatus
        {
            get
            {
                // SendStatus is a plain int kept separate from TaskStatus, which holds the fax
                // library's extended job status enum.
                return GetValue(() => SendStatus);
            }
            set
            {
                SetValue(() => SendStatus, value);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Browsable(true)]
        [DisplayName("任务状态")]
        public FAX_JOB_EXTENDED_STATUS_ENUM TaskStatus
        {
            get
            {
                return GetValue(() => TaskStatus);
            }
            set
            {
                SetValue(() => TaskStatus, value);
            }
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        [DisplayName("失败次数")]
        [Browsable(true)]
        public int FailCount
        {
            get
            {
                // Nothing in this class caps or resets FailCount. A limit such as
                // FaxTaskConfig.MaxFailTimes has to be applied by the code that changes it.
                return GetValue(() => FailCount);
            }
            set
            {
                SetValue(() => FailCount, value);
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Browsable(true)]
        [DisplayName("开始时间")]
        public string BeginTime
        {
            get
            {
                // BeginTime and EndTime are strings like Date, so nothing here keeps EndTime later
                // than BeginTime.
                return GetValue(() => BeginTime);
            }
            set
            {
                SetValue(() => BeginTime, value);
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Browsable(true)]
        [DisplayName("结束时间")]
        public string EndTime
        {
            get
            {
                return GetValue(() => EndTime);
            }
            set
            {
                SetValue(() => EndTime, value);
            }
        }

        /// <summary>
        /// 文件大小(KB)
        /// </summary>
        [DisplayName("文件大小(KB)")]
        [Browsable(true)]
        public long Size
        {
            get
            {
                // Size is in kilobytes according to its display label and is held as a long.
                return GetValue(() => Size);
            }
            set
            {
                SetValue(() => Size, value);
            }
        }
    }
}
