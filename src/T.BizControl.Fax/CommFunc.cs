/*
 * Static facade that the rest of the program calls for fax work. Its fax members forward to one
 * shared FaxHelperEX, which opens and closes its own connection to the local fax service on each
 * call, so callers make no connect or disconnect step. Job methods take the job id string the
 * service assigned, which SendFax and GetTask return in Task.TaskId. GetFaxDevices and
 * IsEnableDevice combine live device data from the service with the stored FaxConfig device list.
 * ConfirmFaxService checks the Windows service list directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceProcess;
using FAXCOMEXLib;


namespace T.BizControl.Fax
{
    public class CommFunc
    {
        /// <summary>
        /// Shared by all static members; FaxHelperEX replaces its server connection on every call,
        /// so no connection carries over from one call to the next.
        /// </summary>
        private static FaxHelperEX faxHelperEX = new FaxHelperEX();
        #region 信息操作

        /// <summary>
        /// 发送传真 需设置设备的TSID
        /// </summary>
        /// <param name="filePath">文件的绝对路径</param>
        /// <param name="faxNumber">接收传真的电话号码</param>
        /// <param name="senderName">参数 发送者姓名。传真上“发自：”处的内容</param>
        /// <param name="fileName">文件名</param>
        /// <param name="recipientName">接收者姓名</param>
        /// <param name="priority">传真任务优先级。枚举类型</param>
        /// <returns>传真任务</returns>
        public static Task SendFax(string filePath, string faxNumber, string senderName, string fileName, string recipientName, FAX_PRIORITY_TYPE_ENUM priority)
        {
            // The sender number is taken from the first FaxConfig device with OnOff set, so with
            // none set the call throws.
            return faxHelperEX.SendFax(filePath, faxNumber, senderName, fileName, recipientName, priority);
        }

        /// <summary>
        /// 获得类Task的结构
        /// </summary>
        /// <param name="taskId">传真任务Id</param>
        /// <returns>任务结构</returns>
        public static Task GetTask(string taskId)
        {
            return faxHelperEX.GetTask(taskId);
        }

        /// <summary>
        /// 设置传真队列参数
        /// </summary>
        public static void SetDefaultConfig()
        {
            // Reads FaxTaskConfig.RetryTimes and DailWait from FaxConfig at call time, so values
            // saved by UpdateFaxTaskConfig reach the server through this call or through SendFax.
            faxHelperEX.SetDefaultConfig();
        }

        #endregion

        #region 传真机相关

        /// <summary>
        /// 获取当前所有的任务
        /// </summary>
        /// <returns>key：任务Id value：传真任务</returns>
        public static Dictionary<string, FaxOutgoingJob> GetAllFaxJobs()
        {
            // Keyed by job id; the helper has already disconnected from the server when this
            // returns.
            return faxHelperEX.GetFaxJob();
        }

        /// <summary>
        /// 得到所有传真设备端口
        /// </summary>
        /// <returns>key：设备名称 value：传真设备</returns>
        public static Dictionary<string, IFaxDevice> GetAllFaxPorts()
        {
            return faxHelperEX.GetAllDevices();
        }

        /// <summary>
        /// 暂停任务
        /// </summary>
        /// <param name="taskId">传真任务Id</param>
        public static void PauseTask(string taskId)
        {
            faxHelperEX.PauseOutgoingQueue(taskId);
        }

        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="taskId">任务Id</param>
        public static void CancelTask(string taskId)
        {
            faxHelperEX.CancelOutgoingQueue(taskId);
        }

        /// <summary>
        /// 重发任务
        /// </summary>
        /// <param name="taskId">传真任务Id</param>
        public static void ResendTask(string taskId)
        {
            faxHelperEX.ResendOutgoingQueue(taskId);
        }
        /// <summary>
        /// 查询选中任务所使用的线路
        /// </summary>
        /// <param name="taskId">单据Id</param>
        /// <returns>使用的线路</returns>
        public static int GetTaskDeviceId(string taskId)
        {
            // Gives the server's device id for the job, in the same numbering as FaxDevice.ModemId
            // from GetFaxDevices.
            return faxHelperEX.GetTaskDeviceId(taskId);
        }
        #endregion

        #region 传真设备无关
        /// <summary>
        /// 获得传真设备
        /// </summary>
        /// <returns>传真设备集合</returns>
        public static ObservableCollection<FaxDevice> GetFaxDevices()
        {
            // Copies each live device into a new FaxDevice: OnOff from SendEnabled, Status from
            // SendingNow and Station from TSID. Config-only fields such as DailPre and Init keep
            // their defaults, and the result is not stored in FaxConfig.
            ObservableCollection<FaxDevice> _devices = new ObservableCollection<FaxDevice>();
            Dictionary<string, IFaxDevice> deviceByName = faxHelperEX.GetAllDevices();
            IFaxDevice device;
            FaxDevice _device;
            foreach (var pair in deviceByName)
            {
                device = pair.Value;
                _device = new FaxDevice();
                _device.ModemName = device.DeviceName;
                _device.ModemId = device.Id;
                _device.OnOff = device.SendEnabled;
                _device.Status = device.SendingNow;
                _device.Station = device.TSID;
                _devices.Add(_device);
            }
            return _devices;
        }

        public static Dictionary<string, IFaxDevice> GetAllDevices()
        {
            return faxHelperEX.GetAllDevices();
        }

        public static void SetDeviceConfig(FaxDevice device)
        {
            faxHelperEX.SetDeviceConfig(device);
        }

        public static void UpdateDeviceStatus(bool newStatus, int deviceId)
        {
            faxHelperEX.UpdateDeviceStatus(newStatus, deviceId);
        }

        /// <summary>
        /// 查看服务是否安装
        /// </summary>
        /// <returns></returns>
        public static bool ConfirmFaxService()
        {
            bool sign = false;
            ServiceController[] services = ServiceController.GetServices();
            foreach (var item in services)
            {
                // True if any installed service is named exactly "Fax"; this shows the service is
                // installed, not that it is running.
                if (item.ServiceName == "Fax")
                {
                    sign = true;
                }
            }
            return sign;
        }
        /// <summary>
        /// 查看是否有可用的传真线路 **
        /// </summary>
        /// <returns></returns>
        public static bool IsEnableDevice()
        {
            bool sign = false;
            var deviceByName = faxHelperEX.GetAllDevices();
            IFaxDevice device;
            // Only devices listed in FaxConfig count, matched to live devices by ModemName, and a
            // configured name the server lacks is skipped. Returns false when the config list is
            // empty.
            foreach (var configDevice in FaxConfig.Instance.FaxDevices)
            {
                if (deviceByName.ContainsKey(configDevice.ModemName))
                {
                    device = deviceByName[configDevice.ModemName];
                    if (device.SendEnabled)
                    {
                        sign = true;
                        break;
                    }
                }
            }
            return sign;
        }
        #endregion
    }
}
