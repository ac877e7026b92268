/*
 * Shows the fax jobs saved in FaxTask.Instance.Tasks, keeps their status in step with the live
 * outgoing queue that CommFunc.GetAllFaxJobs returns, and lets the user pause, resend,
 * reprioritise or open a job. GetAllFaxTask is the single refresh path. The timer, the
 * constructor, Refresh, Config and every action after it succeeds all call it. It copies live job
 * fields onto the saved tasks, persists them and rebinds ItemsSource. Each action looks up the
 * selected task by TaskId in a fresh copy of the queue, refuses states where the action makes no
 * sense, and then calls CommFunc.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using T.Common.Thread;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;
using FAXCOMEXLib;
using HSUCF.WPF.Core;
using T.BizControl.BaseControl;
using O.Common.Public;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真监视面板VM
    /// </summary>
    public class FaxMonitorPanelViewModel:ViewModelBase
    {
        #region 字段
        /// <summary>
        /// 异步管理器
        /// </summary>
        private AsyncManager _asyncManager = null;
        /// <summary>
        /// 自动刷新计时器
        /// </summary>
        private DispatcherTimer _refreshTimer = new DispatcherTimer();
        #endregion

        #region 属性
        /// <summary>
        /// 传真任务列表
        /// </summary>
        public ObservableCollection<Task> ItemsSource
        {
            get
            {
                return GetValue(() => ItemsSource);
            }
            set
            {
                SetValue(() => ItemsSource, value);
            }
        }
        /// <summary>
        /// 当前选中的传真任务实体
        /// </summary>
        public Task SelectedItem
        {
            get
            {
                return GetValue(() => SelectedItem);
            }
            set
            {
                SetValue(() => SelectedItem, value);
            }
        }
        /// <summary>
        /// 是否启用自动更新传真任务
        /// </summary>
        public bool IsAutoRefresh
        {
            get
            {
                return GetValue(() => IsAutoRefresh);
            }
            set
            {
                SetValue(() => IsAutoRefresh, value);
                // Enabling or disabling the timer here means auto-refresh is controlled only
                // through this property; turning it off stops GetAllFaxTask from running on ticks.
                _refreshTimer.IsEnabled = value;
            }
        }
        /// <summary>
        /// 传真任务刷新时间
        /// </summary>
        public int RefreshInterval
        {
            get
            {
                return GetValue(() => RefreshInterval);
            }
            set
            {
                SetValue(() => RefreshInterval, value);
                // The value is in seconds, so the constructor's 5 makes the timer tick every five
                // seconds.
                _refreshTimer.Interval = TimeSpan.FromSeconds(value);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 暂停传真任务命令
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand, and the same holds for
                // every command below; none of them supplies a can-execute check, so the methods
                // themselves validate the selection.
                return new RelayCommand(
                    () =>
                    {
                        Stop();
                    });
            }
        }
        /// <summary>
        /// 重发传真任务命令
        /// </summary>
        public ICommand ReSendCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ReSend();
                    });
            }
        }
        /// <summary>
        /// 优先发送传真任务
        /// </summary>
        public ICommand PriorSendCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        PriorSend();
                    });
            }
        }
        /// <summary>
        /// 延后发送传真任务
        /// </summary>
        public ICommand DelaySendCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        DelaySend();
                    });
            }
        }
        /// <summary>
        /// 刷新传真任务
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Refresh();
                    });
            }
        }
        /// <summary>
        /// 浏览传真文件命令
        /// </summary>
        public ICommand BrowseCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Browse();
                    });
            }
        }
        /// <summary>
        /// 配置命令
        /// </summary>
        public ICommand ConfigCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Config();
                    });
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public FaxMonitorPanelViewModel()
        {
            // The Tick handler is attached before IsAutoRefresh enables the timer, so the first
            // tick already refreshes; DispatcherTimer ticks run on the UI thread, so GetAllFaxTask
            // can touch the bound collection directly.
            this._refreshTimer.Tick += (sender, e) => GetAllFaxTask();
            this.IsAutoRefresh = true;
            this.RefreshInterval = 5;
            this._asyncManager = new AsyncManager(p => ErrorHandle(p));
            //掉传真组件获取传真任务信息
            GetAllFaxTask();
            
        }
        #endregion

        #region 方法
        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="exception">异常</param>
        private void ErrorHandle(Exception exception)
        {
            // Callers such as Stop already pass an OException, so the shown exception nests their
            // specific message inside this outer one.
            TMessageBox.ShowException(new OException("传真管理",exception, true));
        }
        /// <summary>
        /// 暂停传真任务
        /// </summary>
        private void Stop()
        {
            if (SelectedItem==null)
            {
                TMessageBox.ShowTips("请先选中一条记录");
                return;
            }

            // The queue is read fresh on every action rather than trusting the status last copied
            // onto the task, so the checks below see the current state.
            Dictionary<string, FaxOutgoingJob> AllFaxJobs = CommFunc.GetAllFaxJobs();
            if (AllFaxJobs.ContainsKey(SelectedItem.TaskId))
            {
                FaxOutgoingJob OutgoingJob = AllFaxJobs[SelectedItem.TaskId];
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                {
                    TMessageBox.ShowTips("该传真任务已完成，无需暂停");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsRETRIES_EXCEEDED)
                {
                    TMessageBox.ShowTips("该传真任务已超过最大重试次数，无需暂停");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsFAILED)
                {
                    TMessageBox.ShowTips("该传真任务已失败，无需暂停");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCANCELED)
                {
                    TMessageBox.ShowTips("该传真任务已取消，无需暂停");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCANCELING)
                {
                    TMessageBox.ShowTips("该传真任务正在取消，无需暂停");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsINPROGRESS)
                {
                    TMessageBox.ShowTips("该传真任务正在进行中，无法暂停");
                    return;
                }
                
            }
            
            // When the job is no longer in the queue, none of the status checks run and the pause
            // is attempted anyway, with any failure reported through ErrorHandle.
            try
            {
                //暂停任务
                CommFunc.PauseTask(this.SelectedItem.TaskId);
                //刷新传真任务列表
                this.GetAllFaxTask();
            }
            catch (Exception ex)
            {

                ErrorHandle(new OException("暂停传真任务失败", ex, true));
            }
        }
        /// <summary>
        /// 重新发送传真任务
        /// </summary>
        private void ReSend()
        {
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("请先选中一条记录");
                return;
            }
            // Only a completed job is refused here; failed, cancelled or retry-exceeded jobs fall
            // through to ResendTask.
            Dictionary<string, FaxOutgoingJob> AllFaxJobs = CommFunc.GetAllFaxJobs();
            if (AllFaxJobs.ContainsKey(SelectedItem.TaskId))
            {
                FaxOutgoingJob OutgoingJob = AllFaxJobs[SelectedItem.TaskId];
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                {
                    TMessageBox.ShowTips("该传真任务已完成，无需重发");
                    return;
                }
            }
            try
            {
                //重新发送任务
                CommFunc.ResendTask(this.SelectedItem.TaskId);
                //刷新传真任务列表
                this.GetAllFaxTask();
            }
            catch (Exception ex)
            {

                ErrorHandle(new OException("重新发送传真任务失败", ex, true));
            }
        }

        /// <summary>
        /// 优先发送
        /// </summary>
        private void PriorSend()
        {
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("请先选中一条记录");
                return;
            }
            // Priorty is the value GetAllFaxTask last copied from the queue, so it can lag until
            // the next refresh.
            if (SelectedItem.Priorty == FAX_PRIORITY_TYPE_ENUM.fptHIGH)
            {
                TMessageBox.ShowTips("该任务优先级为“高”，无需优先发送");
                return;
            }
            Dictionary<string, FaxOutgoingJob> AllFaxJobs = CommFunc.GetAllFaxJobs();
            if (AllFaxJobs.ContainsKey(SelectedItem.TaskId))
            {
                FaxOutgoingJob OutgoingJob = AllFaxJobs[SelectedItem.TaskId];
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                {
                    TMessageBox.ShowTips("改传真任务已完成，无需优先发送");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsINPROGRESS)
                {
                    TMessageBox.ShowTips("该传真任务正在进行中，无法优先发送");
                    return ;
                }
                
            }
            try
            {
                // This indexer runs even when the earlier ContainsKey test failed; a missing key
                // then throws inside the try and is shown through ErrorHandle.
                FaxOutgoingJob fojobSend = AllFaxJobs[SelectedItem.TaskId];
                if (fojobSend == null)
                    return;
                string filename = fojobSend.DocumentName;
                //重新设置任务（号码已不在号码簿中时不带接收者名称）
                string unit = FaxConfig.Instance.FaxNumbers.ToList().Find(p => p.PhoneNum == this.SelectedItem.FaxNo)?.Memo;
                // Raising priority is done by submitting the same document to the same number as a
                // new job at fptHIGH; the returned Task replaces the old entry below.
                Task task = CommFunc.SendFax(this.SelectedItem.ConfigFilePath, this.SelectedItem.FaxNo, "sender", filename, unit, FAX_PRIORITY_TYPE_ENUM.fptHIGH);
                //新任务发出后再取消现有的传真任务，发送失败时原任务仍在队列中
                CommFunc.CancelTask(this.SelectedItem.TaskId);
                //删除传真任务（列表移除选中项后 SelectedItem 随之清空，故在用完它之后）
                FaxTask.Instance.Tasks.Remove(this.SelectedItem);
                //添加任务
                ConfigOperateFunc.AddTask(task);
                //刷新任务列表
                this.GetAllFaxTask();
            }
            catch (Exception ex)
            {
                ErrorHandle(new OException("取消传真任务失败", ex, true));
            }
        }
        /// <summary>
        /// 延后发送
        /// </summary>
        private void DelaySend()
        {
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("请先选中一条记录");
                return;
            }
            if (SelectedItem.Priorty == FAX_PRIORITY_TYPE_ENUM.fptLOW)
            {
                TMessageBox.ShowTips("该任务优先级为“低”，无需延后发送");
                return;
            }
            Dictionary<string, FaxOutgoingJob> AllFaxJobs = CommFunc.GetAllFaxJobs();
            if (AllFaxJobs.ContainsKey(SelectedItem.TaskId))
            {
                FaxOutgoingJob OutgoingJob = AllFaxJobs[SelectedItem.TaskId];
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                {
                    TMessageBox.ShowTips("改传真任务已完成，无需延后发送");
                    return;
                }
                if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsINPROGRESS)
                {
                    TMessageBox.ShowTips("该传真任务正在进行中，无法延后发送");
                    return;
                }

            }
            try
            {
                FaxOutgoingJob fojobSend = AllFaxJobs[SelectedItem.TaskId];
                if (fojobSend == null)
                    return;
                string filename = fojobSend.DocumentName;
                //重新设置任务（号码已不在号码簿中时不带接收者名称）
                string unit = FaxConfig.Instance.FaxNumbers.ToList().Find(p => p.PhoneNum == this.SelectedItem.FaxNo)?.Memo;
                // Same replace-and-resubmit sequence as PriorSend, but at fptLOW; the old job is
                // only cancelled after this call returns.
                Task task = CommFunc.SendFax(this.SelectedItem.ConfigFilePath, this.SelectedItem.FaxNo, "sender", filename, unit, FAX_PRIORITY_TYPE_ENUM.fptLOW);
                //新任务发出后再取消现有的传真任务，发送失败时原任务仍在队列中
                CommFunc.CancelTask(this.SelectedItem.TaskId);
                //删除传真任务（列表移除选中项后 SelectedItem 随之清空，故在用完它之后）
                FaxTask.Instance.Tasks.Remove(this.SelectedItem);
                //添加任务
                ConfigOperateFunc.AddTask(task);
                //刷新任务列表
                this.GetAllFaxTask();
            }
            catch (Exception ex)
            {
                ErrorHandle(new OException("取消传真任务失败", ex, true));
            }
        }
        /// <summary>
        /// 刷新传真任务
        /// </summary>
        private void Refresh()
        {
            this.GetAllFaxTask();
        }
        private void Browse()
        {
            if (this.SelectedItem==null)
            {
                TMessageBox.ShowTips("请先选择一条记录");
                return;
            }
            // ConfigFilePath is the path of the file sent as the fax, as PriorSend also passes it
            // to SendFax; it is opened with Process.Start only when it still exists on disk.
            if (File.Exists(this.SelectedItem.ConfigFilePath))
            {
                Process.Start(this.SelectedItem.ConfigFilePath);
            }
            else
            {
                TMessageBox.ShowTips("文件不存在");
                return;
            }
        }
        /// <summary>
        /// 配置
        /// </summary>
        private void Config()
        {
            FaxSendConfigForm form = new FaxSendConfigForm();
            // ShowDialog returns null or false when the form is closed without confirming; only
            // true reapplies the defaults.
            bool? result = form.ShowDialog();
            if (result == true)
            {
                //重新设置默认配置信息
                CommFunc.SetDefaultConfig();
                // FaxTask.Instance is reset only after the new defaults are applied; the list is
                // refreshed whether or not the dialog was confirmed.
                FaxTask.Instance.Reset();
            }
            //刷新任务列表
            this.GetAllFaxTask();
        }
        //获取传真任务，将其关联至传真管理面板
        private void GetAllFaxTask()
        {
            // One snapshot of the live queue, keyed by job id, serves the whole loop, so every
            // task is matched against the same moment.
            Dictionary<string, FaxOutgoingJob> AllFaxJobs = CommFunc.GetAllFaxJobs();
            FaxOutgoingJob OutgoingJob = null;
            foreach (Task task in FaxTask.Instance.Tasks)
            {
                // A task with an empty TaskId, or one whose job has left the queue, takes the else
                // branch and keeps only a final status.
                if (!string.IsNullOrEmpty(task.TaskId) && AllFaxJobs.ContainsKey(task.TaskId))
                {
                    OutgoingJob = AllFaxJobs[task.TaskId];
                    task.SendStatus = (int)OutgoingJob.Status;
                    task.FailCount = OutgoingJob.Retries;
                    task.Priorty = OutgoingJob.Priority;
                    task.TaskStatus = OutgoingJob.ExtendedStatusCode;
                    task.DeviceId = OutgoingJob.DeviceId;
                    // EndTime is set only for completed jobs and keeps just the time of day, for
                    // example 14:05:09, with no date.
                    if (OutgoingJob.Status == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                    {
                        task.EndTime = OutgoingJob.TransmissionEnd.ToString("HH:mm:ss");
                    }
                }
                else
                {
                    // A task already recorded as completed stays completed with a call-completed
                    // extended status; any other missing job is marked cancelled and disconnected.
                    if (task.SendStatus == (int)FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                    {
                        task.SendStatus = (int)FAX_JOB_STATUS_ENUM.fjsCOMPLETED;
                        task.TaskStatus = FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_COMPLETED;
                    }
                    else
                    {
                        task.SendStatus = (int)FAX_JOB_STATUS_ENUM.fjsCANCELED;
                        task.TaskStatus = FAX_JOB_EXTENDED_STATUS_ENUM.fjesDISCONNECTED;
                    }
                }
            }
            // Saving after every refresh persists the copied statuses even when no action was
            // taken.
            FaxTask.Instance.Save();
            // ItemsSource is set to the same collection each time, so additions and removals made
            // elsewhere on FaxTask.Instance.Tasks appear in the bound list.
            this.ItemsSource = FaxTask.Instance.Tasks;
        }
        #endregion




    }
}
