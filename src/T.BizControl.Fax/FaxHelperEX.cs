/*
 * Wraps the Windows Fax Service COM API (FAXCOMEXLib) for the local machine. It sends, inspects
 * and controls outgoing jobs, lists devices, and changes device and queue settings. Each public
 * method opens a new connection through Connect, does its work and disconnects, mostly in a
 * finally block, and the connection lives in one instance field that every Connect overwrites.
 * Retry settings and the sender number come from FaxConfig.Instance, and SendFax reads the
 * submitted job back through GetTask to build the Task it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FAXCOMEXLib;
using System.ServiceProcess;
using O.Common.Public;

namespace T.BizControl.Fax
{
    public class FaxHelperEX
    {
        #region 全局变量

        /// <summary>
        /// The current connection, valid only between a method's Connect and Disconnect calls.
        /// </summary>
        private FaxServer insFaxServerClassEX;


        #endregion 全局变量


        #region Connect()

        /// <summary>
        /// 连接函数 连接传真服务器
        /// </summary>
        private void Connect()
        {
            try
            {
                insFaxServerClassEX = new FaxServer();
                // Connects to the fax server on this computer by its machine name; any failure is
                // rethrown as OException carrying the original message.
                insFaxServerClassEX.Connect(System.Environment.MachineName);
            }
            catch (Exception ex)
            {
                throw new OException("无法连接到传真服务器", ex.Message, true);
            }


        }
        #endregion Connect()

        #region SetDefaultConfig()

        /// <summary>
        /// 设置队列参数（重试的次数和下次重试的时间）
        /// </summary>
        public void SetDefaultConfig()
        {
            Connect();
            // Sets the server-wide retry count and retry delay from FaxTaskConfig and saves them
            // to the service's configuration.
            insFaxServerClassEX.Configuration.Retries = FaxConfig.Instance.FaxTaskConfig.RetryTimes;
            insFaxServerClassEX.Configuration.RetryDelay = FaxConfig.Instance.FaxTaskConfig.DailWait;
            insFaxServerClassEX.Configuration.Save();
            insFaxServerClassEX.Disconnect();
        }
        #endregion SetDefaultConfig()

        #region SendFax()

        /// <summary>
        /// 发送传真 需设置设备的TSID
        /// </summary>
        /// <param name="parFileName">文件的绝对路径</param>
        /// <param name="parFaxNumber">接受传真的电话号码</param>
        /// <param name="parSenderName">发送者姓名。传真上“发自：”处的内容</param>
        /// <param name="parDisplayName">文件名</param>
        /// <param name="parRecipientName">接收者姓名</param>
        /// <param name="priority">传真任务优先级。枚举类型</param>
        /// <returns>任务标示</returns>
        public Task SendFax(string parFileName, string parFaxNumber, string parSenderName, string parDisplayName,
            string parRecipientName, FAX_PRIORITY_TYPE_ENUM priority)
        {
            Task task = new Task();
            Connect();
            try
            {
                FaxDocument faxDocument = new FaxDocument();
                this.SetOutgoingQueue(insFaxServerClassEX);
                // The sender number is the Station of the first FaxConfig device with OnOff set;
                // with none set, indexing the empty list throws ArgumentOutOfRangeException before
                // anything is submitted.
                faxDocument.Sender.FaxNumber = FaxConfig.Instance.FaxDevices.Where(p => p.OnOff).ToList()[0].Station;
                faxDocument.Priority = priority;
                faxDocument.Recipients.Add(parFaxNumber, parRecipientName);
                faxDocument.Body = parFileName;
                faxDocument.DocumentName = parDisplayName;
                // Scheduling for a specific time equal to now makes the job due at once.
                faxDocument.ScheduleType = FAX_SCHEDULE_TYPE_ENUM.fstSPECIFIC_TIME;
                faxDocument.ScheduleTime = DateTime.Now;
                // ConnectedSubmit returns one job id per recipient, and with the single recipient
                // added above, the first id is this job.
                object objRetId = faxDocument.ConnectedSubmit(insFaxServerClassEX);
                string[] jobIds = objRetId as string[];
                string jobId = jobIds[0];
                insFaxServerClassEX.Disconnect();
                // GetTask opens its own connection and re-reads the job, so the Task shows the
                // queue state right after submission. The file path and number are added
                // afterwards because GetTask does not fill them.
                task = this.GetTask(jobId);
                task.ConfigFilePath = parFileName;
                task.FaxNo = parFaxNumber;
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
            return task;
        }

        #endregion SendFax()

        #region GetTask

        public Task GetTask(string taskId)
        {
            this.Connect();
            Task task = new Task();
            FaxOutgoingQueue queue = insFaxServerClassEX.Folders.OutgoingQueue;
            // Refresh reloads the queue so that a job submitted moments ago is found; the finally
            // disconnects even when the lookup fails.
            queue.Refresh();
            try
            {
                FaxOutgoingJob job = queue.GetJob(taskId);
                task.TaskId = taskId;
                // Date and time are split out of ScheduledTime; for example, a job scheduled at
                // 14:05:09 gets BeginTime "14:05:09".
                task.Date = job.ScheduledTime.ToString("yyyy-MM-dd");
                task.BeginTime = job.ScheduledTime.ToString("HH:mm:ss");
                task.DeviceId = job.DeviceId;
                task.FailCount = job.Retries;
                task.Sender = job.Sender.FaxNumber;
                task.Priorty = job.Priority;
                // SendStatus keeps the raw status enum value as an int, and TaskStatus holds the
                // extended status code.
                task.SendStatus = (int)job.Status;
                task.TaskStatus = job.ExtendedStatusCode;
                // Integer division gives whole kilobytes rounded down, so 5000 bytes becomes 4.
                task.Size = job.Size / 1024; 
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
            return task;
        }
        #endregion

        #region SetOutgoingQueue()


        /// <summary>
        /// 根据传真配置信息，设置传真队列
        /// </summary>
        /// <param name="objFaxServer"></param>
        public void SetOutgoingQueue(FaxServer objFaxServer)
        {
            FaxOutgoingQueue outgoingQueue = objFaxServer.Folders.OutgoingQueue;
            // Refresh comes first so that Save writes back the server's current values for the
            // properties not set here.
            outgoingQueue.Refresh();
            outgoingQueue.Retries = FaxConfig.Instance.FaxTaskConfig.RetryTimes; //传送传真失败后，重试发送传真的次数。  
            outgoingQueue.RetryDelay = FaxConfig.Instance.FaxTaskConfig.DailWait; //重试发送传真的间隔时间，即经过多长时间才第二次尝试发送传真。
            // Makes every fax carry the sending device's TSID, which SetDeviceConfig sets from
            // FaxDevice.Station.
            outgoingQueue.UseDeviceTSID = true;       //指定是否每份传真文件都应使用设备的 TSID （供传真接受站点标识。）。
            outgoingQueue.Branding = true;
            outgoingQueue.Save(); //保存以上更改
        }

        #endregion SetOutgoingQueue()

        #region PauseOutgoingQueue()

        /// <summary>
        /// 暂停特定的传真任务
        /// </summary>
        /// <param name="taskId">任务标示</param>
        public void PauseOutgoingQueue(string taskId)
        {
            this.Connect();
            FaxOutgoingQueue queue = insFaxServerClassEX.Folders.OutgoingQueue;
            // The other job commands follow the same pattern: refresh the queue, look up the job
            // by id, act on it, and disconnect in the finally whether or not the action succeeds.
            queue.Refresh();
            try
            {
                FaxOutgoingJob job = queue.GetJob(taskId);
                job.Pause();
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
        }

        #endregion PauseOutgoingQueue()

        #region CancelOutgoingQueue()

        /// <summary>
        /// 取消特点的传真任务
        /// </summary>
        /// <param name="taskId">任务标示</param>
        public void CancelOutgoingQueue(string taskId)
        {
            this.Connect();
            FaxOutgoingQueue queue = insFaxServerClassEX.Folders.OutgoingQueue;
            queue.Refresh();
            try
            {
                FaxOutgoingJob job = queue.GetJob(taskId);
                job.Cancel();
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
        }
        #endregion

        #region ResendOutgoingQueue

        public void ResendOutgoingQueue(string taskId)
        {
            this.Connect();
            FaxOutgoingQueue queue = insFaxServerClassEX.Folders.OutgoingQueue;
            queue.Refresh();
            try
            {
                FaxOutgoingJob job = queue.GetJob(taskId);
                job.Restart();
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
        }
        #endregion

        #region GetTaskDeviceId()

        public int GetTaskDeviceId(string taskId)
        {
            int deviceId = 0;
            this.Connect();
            FaxOutgoingQueue queue = insFaxServerClassEX.Folders.OutgoingQueue;
            queue.Refresh();
            try
            {
                FaxOutgoingJob job = queue.GetJob(taskId);
                // The id of the device the service chose for the job, in the same numbering as
                // FaxDevice.ModemId.
                deviceId = job.DeviceId;
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
            return deviceId;
        }
        #endregion

        #region GetFaxJob

        /// <summary>
        /// 获取当前发送队列中的任务
        /// </summary>
        /// <returns>传真任务队列</returns>
        public Dictionary<string, FaxOutgoingJob> GetFaxJob()
        {
            Dictionary<string, FaxOutgoingJob> _faxOutgoingJobQueue = new Dictionary<string, FaxOutgoingJob>();
            this.Connect();
            FaxOutgoingJobs faxJobs = insFaxServerClassEX.Folders.OutgoingQueue.GetJobs();

            if (faxJobs != null && faxJobs.Count > 0)
            {
                // The COM collection is 1-based, so the index runs from 1 to Count inclusive.
                for (int i = 1; i <= faxJobs.Count; i++)
                {
                    FaxOutgoingJob faxJob = faxJobs[i];
                    if (faxJob != null)
                    {
                        // Keyed by job id, the same string the other job methods take.
                        _faxOutgoingJobQueue.Add(faxJob.Id, faxJob);
                    }
                }
            }
            insFaxServerClassEX.Disconnect();
            return _faxOutgoingJobQueue;
        }

        #endregion GetFaxJob()

        #region GetAllDevices

        /// <summary>
        /// 获取当前系统的所有传真设备
        /// </summary>
        /// <returns>key为设备名称</returns>
        public Dictionary<string, IFaxDevice> GetAllDevices()
        {
            Dictionary<string, IFaxDevice> deviceByName = new Dictionary<string, IFaxDevice>();

            this.Connect();
            try
            {
                FaxDevices faxDevices = insFaxServerClassEX.GetDevices();

                for (int i = 1; i <= faxDevices.Count; i++)
                {
                    IFaxDevice faxDevice = faxDevices[i];
                    // Keyed by DeviceName; Dictionary.Add throws ArgumentException if two devices
                    // report the same name.
                    deviceByName.Add(faxDevice.DeviceName, faxDevice);
                }
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
            return deviceByName;
        }

        #endregion GetAllDevices

        #region SetDeviceConfig()

        /// <summary>
        /// 设置传真端口
        /// </summary>
        /// <param name="device"></param>
        public void SetDeviceConfig(FaxDevice device)
        {
            this.Connect();
            try
            {
                FaxDevices faxDevices = insFaxServerClassEX.GetDevices();
                for (int i = 1; i <= faxDevices.Count; i++)
                {
                     IFaxDevice faxDevice = faxDevices[i];
                     // Matches by name; each matching device is set to answer incoming calls
                     // automatically, given the FaxDevice Station as its TSID, and saved on its
                     // own.
                     if (faxDevice.DeviceName == device.ModemName)
                    {
                        faxDevice.ReceiveMode = FAX_DEVICE_RECEIVE_MODE_ENUM.fdrmAUTO_ANSWER;
                        faxDevice.TSID = device.Station;
                        faxDevice.Save();
                    }
                }
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
        }
         #endregion SetDeviceConfig()
 
        #region UpdateDeviceStatus()

        /// <summary>
        /// 更新传真设备状态
        /// </summary>
        /// <param name="newStatus"></param>
        /// <param name="deviceId"></param>
        public void UpdateDeviceStatus(bool newStatus, int deviceId)
        {
            this.Connect();
            try
            {
                FaxDevices faxDevices = insFaxServerClassEX.GetDevices();
                for (int i = 1; i <= faxDevices.Count; i++)
                {
                    IFaxDevice faxDevice = faxDevices[i];
                    // Matches by numeric Id; SendEnabled is what GetFaxDevices shows as OnOff and
                    // what IsEnableDevice checks.
                    if (faxDevice.Id == deviceId)
                    {
                        faxDevice.SendEnabled = newStatus;
                        faxDevice.Save();
                    }
                }
            }
            finally
            {
                insFaxServerClassEX.Disconnect();
            }
        }
        #endregion
    }
}
