// 替身：Windows 传真服务的 COM 接口 FAXCOMEXLib 的传真文档与发送任务（本机没有传真服务）。只含本库调用的成员。
// 替身不拨号：提交的任务留在发送队列中，直到被暂停、重新开始或取消。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FAXCOMEXLib
{
    public class FaxSender
    {
        public string FaxNumber { get; set; }
    }

    public class FaxRecipients
    {
        internal readonly List<string> FaxNumbers = new List<string>();

        /// <summary>
        /// The recipient name is discarded and nothing is returned, unlike FAXCOMEXLib, where Add
        /// returns a FaxRecipient that keeps the name.
        /// </summary>
        public void Add(string bstrFaxNumber, string bstrRecipientName)
        {
            FaxNumbers.Add(bstrFaxNumber);
        }
    }

    /// <summary>
    /// 传真文档
    /// </summary>
    public class FaxDocument
    {
        private readonly FaxSender _sender = new FaxSender();
        private readonly FaxRecipients _recipients = new FaxRecipients();

        public FaxSender Sender
        {
            get { return _sender; }
        }

        public FaxRecipients Recipients
        {
            get { return _recipients; }
        }

        public FAX_PRIORITY_TYPE_ENUM Priority { get; set; }

        /// <summary>
        /// 要发送的文件
        /// </summary>
        public string Body { get; set; }

        public string DocumentName { get; set; }

        public FAX_SCHEDULE_TYPE_ENUM ScheduleType { get; set; }

        public DateTime ScheduleTime { get; set; }

        /// <summary>
        /// 提交到发送队列，每个收件人一个任务
        /// </summary>
        /// <returns>任务编号数组 string[]</returns>
        public object ConnectedSubmit(FaxServer pFaxServer)
        {
            pFaxServer.CheckConnected();
            if (!File.Exists(Body))
            {
                throw new FileNotFoundException("传真文件不存在", Body);
            }
            int size = (int)new FileInfo(Body).Length;
            return Recipients.FaxNumbers.Select(number =>
            {
                FaxOutgoingJob job = new FaxOutgoingJob
                {
                    Id = FaxService.NewJobId(),
                    Priority = Priority,
                    ScheduledTime = ScheduleTime,
                    Sender = new FaxSender { FaxNumber = Sender.FaxNumber },
                    Size = size,
                    DocumentName = DocumentName
                };
                job.Queue();
                FaxService.Jobs.Add(job);
                return job.Id;
            }).ToArray();
        }
    }

    /// <summary>
    /// 发送队列中的任务
    /// </summary>
    public class FaxOutgoingJob
    {
        public string Id { get; internal set; }

        public FAX_JOB_STATUS_ENUM Status { get; private set; }

        public FAX_JOB_EXTENDED_STATUS_ENUM ExtendedStatusCode { get; private set; }

        public FAX_PRIORITY_TYPE_ENUM Priority { get; internal set; }

        public int Retries { get; internal set; }

        public int DeviceId { get; private set; }

        public DateTime ScheduledTime { get; internal set; }

        public DateTime TransmissionEnd { get; internal set; }

        public FaxSender Sender { get; internal set; }

        /// <summary>
        /// 文件大小（字节）
        /// </summary>
        public int Size { get; internal set; }

        public string DocumentName { get; internal set; }

        public void Pause()
        {
            Status = FAX_JOB_STATUS_ENUM.fjsPAUSED;
        }

        public void Restart()
        {
            Queue();
        }

        /// <summary>
        /// 取消：任务离开发送队列
        /// </summary>
        public void Cancel()
        {
            FaxService.Jobs.Remove(this);
        }

        /// <summary>
        /// 排队等待第一个允许发送的设备，没有时为无线路
        /// </summary>
        internal void Queue()
        {
            ServiceDevice device = FaxService.Devices.Find(p => p.SendEnabled);
            DeviceId = device == null ? 0 : device.Id;
            Status = device == null ? FAX_JOB_STATUS_ENUM.fjsNOLINE : FAX_JOB_STATUS_ENUM.fjsPENDING;
            ExtendedStatusCode = FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE;
        }
    }
}
