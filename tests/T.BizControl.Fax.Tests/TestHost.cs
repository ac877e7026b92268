/*
 * Acts as the host program for the fax tests: one object is registered in GContext as IAppPath,
 * IAppSession and ILogManager, with its config directory inside a new folder under the temp path.
 * It also sets FAX_DEVICES, which the in-process fax service reads only the first time it is used,
 * so the object must exist before any CommFunc call; every test class here calls Reset first, and
 * Reset touches Instance before CommFunc. The helpers give the paths of FaxConfig.xml and the
 * day's FaxTask.xml, put shared state back to empty, configure a service device the way the device
 * panel would, write documents to send, and pump the WPF dispatcher so timers fire. Logged keeps
 * each exception the library logs, for tests to inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using O.Common.GlobalContext;
using Xunit;

// 本库保存单实例（FaxConfig、FaxTask、传真服务），测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace T.BizControl.Fax.Tests
{
    /// <summary>
    /// 测试宿主：像宿主程序一样在 GContext 登记 IAppPath、IAppSession、ILogManager，目录在临时文件夹中
    /// </summary>
    internal class TestHost : IAppPath, IAppSession, ILogManager
    {
        /// <summary>
        /// 配置在 FaxConfig 中的设备
        /// </summary>
        internal const string ConfiguredDevice = "Fax Modem A";
        /// <summary>
        /// 传真服务有、FaxConfig 中没有的设备
        /// </summary>
        internal const string OtherDevice = "Fax Modem B";

        /// <summary>
        /// Built on first use of TestHost; the constructor's side effects (environment variable,
        /// directory, GContext registrations) happen once per test run.
        /// </summary>
        internal static readonly TestHost Instance = new TestHost();

        /// <summary>
        /// A GUID in "N" format (32 hex digits) gives each run its own folder, so files left by
        /// earlier runs are never read.
        /// </summary>
        internal readonly string Root = Path.Combine(Path.GetTempPath(), "FaxTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by LogException and cleared by Reset, so a test sees only what was logged since
        /// it started.
        /// </summary>
        internal readonly List<Exception> Logged = new List<Exception>();

        private TestHost()
        {
            Environment.SetEnvironmentVariable("FAX_DEVICES", ConfiguredDevice + ";" + OtherDevice);
            // Four levels below Root so that ConfigFile's three Parent steps still end inside
            // Root.
            ConfigPath = Path.Combine(Root, "Host", "App", "Data", "Config");
            Directory.CreateDirectory(ConfigPath);
            GContext.Register<IAppPath>(this);
            GContext.Register<IAppSession>(this);
            GContext.Register<ILogManager>(this);
        }

        public string ConfigPath { get; private set; }

        /// <summary>
        /// Fixed business date; TaskFile repeats it as a folder name, so both must change together.
        /// </summary>
        public BizDate BizDate { get; } = new BizDate { BusinessDate = 20261210 };

        public void LogException(string className, string methodName, Exception exception)
        {
            Logged.Add(exception);
        }

        /// <summary>
        /// FaxConfig.xml：配置目录往上三级下的 Config\Fax
        /// </summary>
        internal static string ConfigFile
        {
            // From Root\Host\App\Data\Config, three Parent steps give Root\Host, so the file is
            // Root\Host\Config\Fax\FaxConfig.xml; the "\\" literal assumes Windows separators.
            get { return Path.Combine(new DirectoryInfo(Instance.ConfigPath).Parent.Parent.Parent.FullName + "\\Config", "Fax", "FaxConfig.xml"); }
        }

        /// <summary>
        /// 今天的 FaxTask.xml（未设保存目录时）
        /// </summary>
        internal static string TaskFile
        {
            // Default location used while FaxTaskConfig has no DocPath: ConfigPath\Fax\<business
            // date>\FaxTask.xml.
            get { return Path.Combine(Instance.ConfigPath, "Fax\\20261210\\FaxTask.xml"); }
        }

        /// <summary>
        /// 每个测试开始时：清空发送队列、号码簿、设备、发送配置和今天的任务，服务设备恢复允许发送
        /// </summary>
        internal static void Reset()
        {
            Instance.Logged.Clear();
            // The tests expect a cancelled job to drop out of GetAllFaxJobs (a later Assert.Single
            // after one Send), so cancelling each key empties the shared queue.
            foreach (string jobId in CommFunc.GetAllFaxJobs().Keys)
            {
                CommFunc.CancelTask(jobId);
            }
            foreach (var device in CommFunc.GetAllDevices().Values)
            {
                // Device Id is what UpdateDeviceStatus takes; re-enabling undoes any test that
                // turned sending off in the service.
                CommFunc.UpdateDeviceStatus(true, device.Id);
            }
            FaxConfig.Instance.FaxNumbers.Clear();
            FaxConfig.Instance.FaxDevices.Clear();
            // Replaced and saved before FaxTask is reset, so the task list is reloaded from the
            // default location rather than a DocPath an earlier test set.
            FaxConfig.Instance.FaxTaskConfig = new FaxTaskConfig();
            FaxConfig.Instance.Save();
            FaxTask.Instance.Reset();
            // Emptied and saved after the reload, so the default task file also starts empty for
            // the next test.
            FaxTask.Instance.Tasks.Clear();
            FaxTask.Instance.Save();
        }

        /// <summary>
        /// 如设备面板新增设备：把服务设备配置进 FaxConfig，本机号码为 station
        /// </summary>
        internal static FaxDevice ConfigureDevice(string deviceName, string station)
        {
            // Single throws if the name is missing from the service list or appears twice; ModemId
            // follows FAX_DEVICES order, starting at 1.
            FaxDevice device = CommFunc.GetFaxDevices().Single(p => p.ModemName == deviceName);
            device.Station = station;
            // Writes the station to the service first (a test expects it back as the device's
            // TSID), then adds the device to FaxConfig and saves it, as the device panel does.
            CommFunc.SetDeviceConfig(device);
            FaxConfig.Instance.FaxDevices.Add(device);
            FaxConfig.Instance.Save();
            return device;
        }

        /// <summary>
        /// 写一个待发送的文件
        /// </summary>
        internal static string Document(string fileName)
        {
            string path = Path.Combine(Instance.Root, "Docs", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // 3000 ASCII characters give a 3000-byte file, which the send test expects to come out
            // as a Size of 2.
            File.WriteAllText(path, new string('x', 3000));
            return path;
        }

        /// <summary>
        /// 在当前线程运行调度器一段时间，让计时器触发
        /// </summary>
        internal static void RunDispatcher(TimeSpan duration)
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherTimer stop = new DispatcherTimer { Interval = duration };
            // The stop timer stops itself on its first tick and ends the nested loop, so PushFrame
            // returns after about the given time.
            stop.Tick += (sender, e) => { stop.Stop(); frame.Continue = false; };
            stop.Start();
            // Runs a nested message loop on this thread until the frame is ended, letting any
            // DispatcherTimer created on this thread, such as a monitor's auto refresh, fire
            // meanwhile.
            Dispatcher.PushFrame(frame);
        }
    }
}
