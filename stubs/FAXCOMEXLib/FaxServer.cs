// 替身：Windows 传真服务的 COM 接口 FAXCOMEXLib（本机没有传真服务）。只含本库调用的成员。
// 一个进程一个传真服务：每个连接上的 FaxServer 看到同一组设备、同一个发送队列和同一份配置。
// 设备取自设置 FAX_DEVICES（环境变量，设备名以 ; 分隔），在第一次使用服务时读取。
using System;
using System.Collections.Generic;
using System.Linq;

namespace FAXCOMEXLib
{
    /// <summary>
    /// 进程内唯一的传真服务：设备、发送队列和队列配置
    /// </summary>
    internal static class FaxService
    {
        internal static readonly List<ServiceDevice> Devices = LoadDevices();
        internal static readonly List<FaxOutgoingJob> Jobs = new List<FaxOutgoingJob>();
        internal static int Retries;
        internal static int RetryDelay;
        internal static bool Branding;
        private static long _lastJobId = DateTime.Now.Ticks;

        /// <summary>
        /// 新任务编号，进程重启后也不与以前的重复
        /// </summary>
        internal static string NewJobId()
        {
            return (++_lastJobId).ToString("x");
        }

        private static List<ServiceDevice> LoadDevices()
        {
            string names = Environment.GetEnvironmentVariable("FAX_DEVICES") ?? string.Empty;
            return names.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select((name, index) => new ServiceDevice(index + 1, name.Trim()))
                .ToList();
        }
    }

    /// <summary>
    /// 传真服务器连接
    /// </summary>
    public class FaxServer
    {
        private bool _connected;
        private FaxConfiguration _configuration;
        private FaxFolders _folders;

        /// <summary>
        /// The server name is ignored in this stub and Connect always succeeds; the Windows fax
        /// service's Connect opens a connection to the named server and throws when it cannot reach
        /// it.
        /// </summary>
        public void Connect(string bstrServerName)
        {
            _connected = true;
        }

        public void Disconnect()
        {
            _connected = false;
        }

        /// <summary>
        /// 队列配置，同一连接每次取得同一个对象
        /// </summary>
        public FaxConfiguration Configuration
        {
            get { CheckConnected(); return _configuration ?? (_configuration = new FaxConfiguration()); }
        }

        public FaxFolders Folders
        {
            get { CheckConnected(); return _folders ?? (_folders = new FaxFolders()); }
        }

        public FaxDevices GetDevices()
        {
            CheckConnected();
            return new FaxDevices(FaxService.Devices.Select(device => (IFaxDevice)new ServiceDevice(device)).ToList());
        }

        internal void CheckConnected()
        {
            if (!_connected)
            {
                throw new InvalidOperationException("未连接传真服务器");
            }
        }
    }

    /// <summary>
    /// 队列配置：重试次数与重试间隔（分钟），Save 后保存到服务
    /// </summary>
    public class FaxConfiguration
    {
        internal FaxConfiguration()
        {
            Refresh();
        }

        public int Retries { get; set; }

        public int RetryDelay { get; set; }

        public virtual void Refresh()
        {
            Retries = FaxService.Retries;
            RetryDelay = FaxService.RetryDelay;
        }

        public virtual void Save()
        {
            FaxService.Retries = Retries;
            FaxService.RetryDelay = RetryDelay;
        }
    }

    public class FaxFolders
    {
        private readonly FaxOutgoingQueue _outgoingQueue = new FaxOutgoingQueue();

        public FaxOutgoingQueue OutgoingQueue
        {
            get { return _outgoingQueue; }
        }
    }

    /// <summary>
    /// 发送队列：队列配置（发送者标志也在 Save 后保存到服务）与队列中的任务
    /// </summary>
    public class FaxOutgoingQueue : FaxConfiguration
    {
        /// <summary>
        /// Neither Save nor Refresh carries UseDeviceTSID to or from the service in this stub, so
        /// its value stays with this object; the Windows fax service's outgoing queue stores it on
        /// Save with its other settings.
        /// </summary>
        public bool UseDeviceTSID { get; set; }

        public bool Branding { get; set; }

        public override void Refresh()
        {
            base.Refresh();
            Branding = FaxService.Branding;
        }

        public override void Save()
        {
            base.Save();
            FaxService.Branding = Branding;
        }

        /// <summary>
        /// 取队列中的任务，不在队列中时抛出异常
        /// </summary>
        public FaxOutgoingJob GetJob(string bstrJobId)
        {
            FaxOutgoingJob job = FaxService.Jobs.Find(p => p.Id == bstrJobId);
            if (job == null)
            {
                throw new ArgumentException("发送队列中没有任务" + bstrJobId);
            }
            return job;
        }

        public FaxOutgoingJobs GetJobs()
        {
            return new FaxOutgoingJobs(FaxService.Jobs.ToList());
        }
    }

    /// <summary>
    /// 集合，索引从 1 开始
    /// </summary>
    public class FaxCollection<T>
    {
        private readonly List<T> _items;

        internal FaxCollection(List<T> items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index - 1]; }
        }
    }

    public class FaxDevices : FaxCollection<IFaxDevice>
    {
        internal FaxDevices(List<IFaxDevice> items) : base(items)
        {
        }
    }

    public class FaxOutgoingJobs : FaxCollection<FaxOutgoingJob>
    {
        internal FaxOutgoingJobs(List<FaxOutgoingJob> items) : base(items)
        {
        }
    }

    /// <summary>
    /// 传真设备
    /// </summary>
    public interface IFaxDevice
    {
        string DeviceName { get; }
        int Id { get; }
        bool SendEnabled { get; set; }
        bool SendingNow { get; }
        string TSID { get; set; }
        FAX_DEVICE_RECEIVE_MODE_ENUM ReceiveMode { get; set; }
        void Save();
    }

    /// <summary>
    /// 服务中的设备；交给调用者的是副本，Save 时把设置写回服务
    /// </summary>
    internal class ServiceDevice : IFaxDevice
    {
        private readonly ServiceDevice _saved;

        internal ServiceDevice(int id, string deviceName)
        {
            Id = id;
            DeviceName = deviceName;
            SendEnabled = true;
            TSID = string.Empty;
            ReceiveMode = FAX_DEVICE_RECEIVE_MODE_ENUM.fdrmNO_ANSWER;
        }

        internal ServiceDevice(ServiceDevice saved) : this(saved.Id, saved.DeviceName)
        {
            _saved = saved;
            SendEnabled = saved.SendEnabled;
            TSID = saved.TSID;
            ReceiveMode = saved.ReceiveMode;
        }

        public string DeviceName { get; private set; }

        public int Id { get; private set; }

        public bool SendEnabled { get; set; }

        /// <summary>
        /// 替身不拨号，设备从不在发送中
        /// </summary>
        public bool SendingNow
        {
            get { return false; }
        }

        public string TSID { get; set; }

        public FAX_DEVICE_RECEIVE_MODE_ENUM ReceiveMode { get; set; }

        public void Save()
        {
            _saved.SendEnabled = SendEnabled;
            _saved.TSID = TSID;
            _saved.ReceiveMode = ReceiveMode;
        }
    }
}
