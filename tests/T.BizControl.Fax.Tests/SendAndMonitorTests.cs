/*
 * Drives sending, monitoring, pausing, resending, priority and delayed sending and send options
 * against the in-process fax service. The constructor resets shared state, configures
 * ConfiguredDevice with station 6601 and adds 88001 as the default number, so every test can send
 * at once. Send mirrors a send dialog: CommFunc.SendFax queues a job and returns its Task, which
 * is then added to FaxTask and saved; the monitor view model shows FaxTask.Instance.Tasks itself.
 * Job state is read from the queue through GetAllFaxJobs, keyed by task id, so the tests compare
 * what the queue holds with what the task list shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FAXCOMEXLib;
using Xunit;

namespace T.BizControl.Fax.Tests
{
    /// <summary>
    /// 发送传真、监视任务、暂停、重发、优先与延后发送、发送配置
    /// </summary>
    public class SendAndMonitorTests
    {
        public SendAndMonitorTests()
        {
            TestHost.Reset();
            TestHost.ConfigureDevice(TestHost.ConfiguredDevice, "6601");
            ConfigOperateFunc.AddCustomersPhone(new CustomersPhone { ConfigId = 1, PhoneNum = "88001", Memo = "客户A", Default = 1 });
        }

        /// <summary>
        /// 如 FaxNoChooseViewModel.Send：发送并把任务加入 FaxTask 保存
        /// </summary>
        private static Task Send(string fileName)
        {
            // Arguments are the document path, the fax number, a sender text, the document name
            // shown in the queue, the memo and the priority.
            Task task = CommFunc.SendFax(TestHost.Document(fileName), "88001", "sender", fileName, "客户A", FAX_PRIORITY_TYPE_ENUM.fptNORMAL);
            FaxTask.Instance.Tasks.Add(task);
            FaxTask.Instance.Save();
            return task;
        }

        private static FaxMonitorPanelViewModel MonitorWithSelected(Task task)
        {
            // SelectedItem is taken from the singleton's list by id, so commands act on the entry
            // the monitor itself holds.
            return new FaxMonitorPanelViewModel { SelectedItem = FaxTask.Instance.Tasks.Single(p => p.TaskId == task.TaskId) };
        }

        private static FAX_JOB_STATUS_ENUM JobStatus(Task task)
        {
            return CommFunc.GetAllFaxJobs()[task.TaskId].Status;
        }

        [Fact]
        public void Send_QueuesTheJobAndSavesItsTask()
        {
            Assert.True(CommFunc.IsEnableDevice());
            Task task = Send("报价单.txt");

            // Sender is 6601, the station of the configured device, not the "sender" text passed
            // in; the 3000-byte document gives a Size of 2, and ConfigFilePath keeps the full
            // path.
            Assert.Equal(new object[] { "88001", TestHost.Document("报价单.txt"), FAX_PRIORITY_TYPE_ENUM.fptNORMAL, "6601", 2L },
                new object[] { task.FaxNo, task.ConfigFilePath, task.Priorty, task.Sender, task.Size });
            FaxOutgoingJob job = CommFunc.GetAllFaxJobs()[task.TaskId];
            Assert.Equal(FAX_JOB_STATUS_ENUM.fjsPENDING, job.Status);
            // The queued job carries the display name passed to SendFax, not the file path.
            Assert.Equal("报价单.txt", job.DocumentName);
            Assert.Contains("<TaskId>" + task.TaskId + "</TaskId>", File.ReadAllText(TestHost.TaskFile));
            //发送时对发送队列的设置已保存到服务
            FaxServer service = new FaxServer();
            service.Connect(Environment.MachineName);
            Assert.True(service.Folders.OutgoingQueue.Branding);

            //直接查询任务后，连接已断开
            Assert.Equal(task.Sender, CommFunc.GetTask(task.TaskId).Sender);
            // Reads CommFunc's private static field faxHelperEX and its private field
            // insFaxServerClassEX by name; both names must match those classes or the test fails
            // at run time.
            object helper = typeof(CommFunc).GetField("faxHelperEX", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            FaxServer server = (FaxServer)typeof(FaxHelperEX).GetField("insFaxServerClassEX", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper);
            // Folders throws InvalidOperationException only when the connection is closed, so this
            // proves GetTask disconnected after querying.
            Assert.Throws<InvalidOperationException>(() => server.Folders);
        }

        [Fact]
        public void Send_UsesTheFirstEnabledDevicesNumber_AndRefusesAMissingFile()
        {
            // With the first configured device off and OtherDevice configured after it with 6602,
            // the sender comes from the first enabled device in FaxConfig order.
            FaxConfig.Instance.FaxDevices[0].OnOff = false;
            TestHost.ConfigureDevice(TestHost.OtherDevice, "6602");
            Assert.Equal("6602", Send("a.txt").Sender);

            Assert.Throws<FileNotFoundException>(() => CommFunc.SendFax(Path.Combine(TestHost.Instance.Root, "无此文件.txt"), "88001", "sender", "无此文件.txt", "客户A", FAX_PRIORITY_TYPE_ENUM.fptNORMAL));
            // Only the job from a.txt is queued: the missing file was refused before anything
            // reached the queue.
            Assert.Single(CommFunc.GetAllFaxJobs());
        }

        [Fact]
        public void Monitor_ListsTheTasksWithTheQueuesStatus()
        {
            Task queued = Send("a.txt");
            Task cancelled = Send("b.txt");
            Task completed = Send("c.txt");
            CommFunc.CancelTask(cancelled.TaskId);
            CommFunc.CancelTask(completed.TaskId);
            // Set by hand after cancelling, so the expected row shows a stored completed status is
            // kept and shown as call completed, while the other cancelled task shows as cancelled
            // and disconnected.
            completed.SendStatus = (int)FAX_JOB_STATUS_ENUM.fjsCOMPLETED;

            FaxMonitorPanelViewModel vm = new FaxMonitorPanelViewModel();

            Assert.Same(FaxTask.Instance.Tasks, vm.ItemsSource);
            Assert.Equal(new[] { "fjsPENDING fjesNONE", "fjsCANCELED fjesDISCONNECTED", "fjsCOMPLETED fjesCALL_COMPLETED" },
                vm.ItemsSource.Select(p => (FAX_JOB_STATUS_ENUM)p.SendStatus + " " + p.TaskStatus));
            // The pending task reports device 1, the id of ConfiguredDevice in the service.
            Assert.Equal(1, vm.ItemsSource[0].DeviceId);
        }

        [Fact]
        public void Monitor_RefreshesByHandAndByItselfWhileAutoRefreshIsOn()
        {
            Task task = Send("a.txt");
            // Auto refresh starts on (it is switched off below), and the 1.5-second dispatcher
            // runs are expected to contain at least one automatic refresh at this interval.
            FaxMonitorPanelViewModel vm = new FaxMonitorPanelViewModel { RefreshInterval = 1 };

            CommFunc.PauseTask(task.TaskId);
            // A manual refresh picks up the pause made straight on the queue.
            vm.RefreshCommand.Execute(null);
            Assert.Equal((int)FAX_JOB_STATUS_ENUM.fjsPAUSED, vm.ItemsSource[0].SendStatus);

            CommFunc.ResendTask(task.TaskId);
            // No refresh command here: the resend only shows up if a timer refresh ran while the
            // dispatcher was pumped.
            TestHost.RunDispatcher(TimeSpan.FromSeconds(1.5));
            Assert.Equal((int)FAX_JOB_STATUS_ENUM.fjsPENDING, vm.ItemsSource[0].SendStatus);

            vm.IsAutoRefresh = false;
            CommFunc.PauseTask(task.TaskId);
            TestHost.RunDispatcher(TimeSpan.FromSeconds(1.5));
            // Still pending after the pause, because with auto refresh off no timer refresh copies
            // the queue state into the list.
            Assert.Equal((int)FAX_JOB_STATUS_ENUM.fjsPENDING, vm.ItemsSource[0].SendStatus);
        }

        [Fact]
        public void Stop_PausesTheQueuedJob()
        {
            Task task = Send("a.txt");
            FaxMonitorPanelViewModel vm = MonitorWithSelected(task);

            vm.StopCommand.Execute(null);

            // Both the queued job and the selected list entry must change; checking one alone
            // would miss a command that updates only the other.
            Assert.Equal(FAX_JOB_STATUS_ENUM.fjsPAUSED, JobStatus(task));
            Assert.Equal((int)FAX_JOB_STATUS_ENUM.fjsPAUSED, vm.SelectedItem.SendStatus);
        }

        [Fact]
        public void ReSend_RestartsThePausedJob()
        {
            Task task = Send("a.txt");
            CommFunc.PauseTask(task.TaskId);
            FaxMonitorPanelViewModel vm = MonitorWithSelected(task);

            vm.ReSendCommand.Execute(null);

            Assert.Equal(FAX_JOB_STATUS_ENUM.fjsPENDING, JobStatus(task));
            Assert.Equal((int)FAX_JOB_STATUS_ENUM.fjsPENDING, vm.SelectedItem.SendStatus);
        }

        [Fact]
        public void PriorSendAndDelaySend_ReplaceTheJobWithOneOfHighThenLowPriority()
        {
            Task task = Send("报价单.txt");
            FaxMonitorPanelViewModel vm = MonitorWithSelected(task);
            //号码已从号码簿删除，仍发往任务的号码
            FaxConfig.Instance.FaxNumbers.Clear();

            // Replaces the selected task with one of high priority: the old task and its job are
            // gone, and the single new task keeps the old number, path and document name even
            // though the number book is now empty.
            vm.PriorSendCommand.Execute(null);
            Task prior = Assert.Single(FaxTask.Instance.Tasks);
            Dictionary<string, FaxOutgoingJob> jobs = CommFunc.GetAllFaxJobs();
            Assert.Equal(new[] { prior.TaskId }, jobs.Keys);
            Assert.Equal(new object[] { FAX_PRIORITY_TYPE_ENUM.fptHIGH, "88001", task.ConfigFilePath, "报价单.txt" },
                new object[] { prior.Priorty, prior.FaxNo, prior.ConfigFilePath, jobs[prior.TaskId].DocumentName });

            // The old task no longer exists, so the new one is selected before delaying it.
            vm.SelectedItem = prior;
            vm.DelaySendCommand.Execute(null);
            Task delayed = Assert.Single(FaxTask.Instance.Tasks);
            Assert.Equal(new[] { delayed.TaskId }, CommFunc.GetAllFaxJobs().Keys);
            Assert.NotEqual(prior.TaskId, delayed.TaskId);
            // The delayed task gets a new id and a low-priority job, again replacing the one
            // before it.
            Assert.Equal(FAX_PRIORITY_TYPE_ENUM.fptLOW, CommFunc.GetAllFaxJobs()[delayed.TaskId].Priority);
            FaxTask.Instance.Reset();
            // Reloading from the file shows the replacement was saved, not only changed in memory.
            Assert.Equal(delayed.TaskId, Assert.Single(FaxTask.Instance.Tasks).TaskId);
        }

        [Fact]
        public void SendOptions_ReachTheFaxServiceAndMoveTheTaskFiles()
        {
            Send("a.txt");
            string docPath = Path.Combine(TestHost.Instance.Root, "FaxDocs");

            //如发送配置对话框确定后，监视面板的 Config
            ConfigOperateFunc.UpdateFaxTaskConfig(new FaxTaskConfig { DesiredBPS = 14400, DesiredECM = "启用", RetryTimes = 3, DailWait = 10, MaxFailTimes = 4, DocPath = docPath });
            // Pushes the saved options into the service: RetryTimes becomes Retries and DailWait
            // becomes RetryDelay, which is why the next assertion expects 3 and 10.
            CommFunc.SetDefaultConfig();
            FaxTask.Instance.Reset();

            FaxServer server = new FaxServer();
            server.Connect(Environment.MachineName);
            Assert.Equal(new[] { 3, 10 }, new[] { server.Configuration.Retries, server.Configuration.RetryDelay });
            Assert.Contains("<DailWait>10</DailWait>", File.ReadAllText(TestHost.ConfigFile));
            // Empty after the reload because tasks are now looked up under the new DocPath, which
            // has no task file yet; the task sent before the change is not brought along.
            Assert.Empty(FaxTask.Instance.Tasks);
            Task task = Send("b.txt");
            FaxTask.Instance.Reset();
            Assert.Equal(task.TaskId, Assert.Single(FaxTask.Instance.Tasks).TaskId);
            Assert.True(File.Exists(Path.Combine(docPath, "Fax\\20261210\\FaxTask.xml")));
        }
    }
}
