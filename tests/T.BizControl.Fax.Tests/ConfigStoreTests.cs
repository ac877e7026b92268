/*
 * Checks that the FaxConfig and FaxTask singletons write what they hold to FaxConfig.xml and the
 * day's FaxTask.xml and read it back. The saved files are read straight through FormHelper, apart
 * from either singleton, so the assertions look at what is on disk. Each test starts from
 * TestHost.Reset, which empties the number book, devices, send options and task list and saves
 * them. The tests also pin down failures: an unreadable config throws OException, an unreadable
 * task file loads as an empty list, and a failed task save goes to the registered ILogManager
 * instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FAXCOMEXLib;
using O.Common.Public;
using Xunit;

namespace T.BizControl.Fax.Tests
{
    /// <summary>
    /// FaxConfig.xml 与 FaxTask.xml 的保存和读取
    /// </summary>
    public class ConfigStoreTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one and no
        /// test sees another's saved numbers, devices or tasks.
        /// </summary>
        public ConfigStoreTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void FaxConfigSave_WritesWhatItHoldsToFaxConfigXml()
        {
            FaxConfig.Instance.FaxNumbers.Add(new CustomersPhone { ConfigId = 1, PhoneNum = "88001", Memo = "客户A", Default = 1 });
            FaxConfig.Instance.FaxDevices.Add(new FaxDevice { ModemId = 1, ModemName = TestHost.ConfiguredDevice, Station = "6601", OnOff = true });
            FaxConfig.Instance.FaxTaskConfig.RetryTimes = 3;
            FaxConfig.Instance.FaxTaskConfig.DesiredECM = "禁用";
            FaxConfig.Instance.Save();

            FaxConfig saved = FormHelper.XmlDeserializeObject<FaxConfig>(File.ReadAllText(TestHost.ConfigFile));
            CustomersPhone phone = Assert.Single(saved.FaxNumbers);
            // Boxed ints and strings in the two arrays are compared element by element with
            // Equals, so one assertion checks four fields and names the first one that differs.
            Assert.Equal(new object[] { 1, "88001", "客户A", 1 }, new object[] { phone.ConfigId, phone.PhoneNum, phone.Memo, phone.Default });
            FaxDevice device = Assert.Single(saved.FaxDevices);
            Assert.Equal(new object[] { TestHost.ConfiguredDevice, "6601", true }, new object[] { device.ModemName, device.Station, device.OnOff });
            Assert.Equal(3, saved.FaxTaskConfig.RetryTimes);
            Assert.Equal("禁用", saved.FaxTaskConfig.DesiredECM);

            //读不出的 FaxConfig.xml 不换成空配置，以免下次保存把它覆盖
            File.WriteAllText(TestHost.ConfigFile, "不是配置");
            // Clears FaxConfig's private static field "instance" so the next Instance access has
            // to load the corrupted file again instead of returning the cached object; renaming
            // that field breaks this line at run time, not at compile time.
            typeof(FaxConfig).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Exception error = Record.Exception(() => FaxConfig.Instance);
            // Deleted before the assertion, so the next test's Reset does not meet the unreadable
            // file even when this assertion fails.
            File.Delete(TestHost.ConfigFile);
            Assert.IsType<OException>(error);
        }

        [Fact]
        public void FaxTask_SavedTaskIsReadBackAfterReset_AndAddTaskKeepsOutAKnownId()
        {
            // SendStatus holds the job status as a number (256 is fjsCOMPLETED), and the enum
            // fields check that priority and extended status survive XML.
            FaxTask.Instance.Tasks.Add(new Task { TaskId = "1f", FaxNo = "88001", ConfigFilePath = "a.txt", Priorty = FAX_PRIORITY_TYPE_ENUM.fptHIGH, SendStatus = 256, TaskStatus = FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_COMPLETED });
            FaxTask.Instance.Save();
            // Reset reloads the list from the saved file, so the single task found afterwards
            // proves Save wrote it.
            FaxTask.Instance.Reset();

            Task task = Assert.Single(FaxTask.Instance.Tasks);
            Assert.Equal(new object[] { "1f", "88001", "a.txt", FAX_PRIORITY_TYPE_ENUM.fptHIGH, 256, FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_COMPLETED },
                new object[] { task.TaskId, task.FaxNo, task.ConfigFilePath, task.Priorty, task.SendStatus, task.TaskStatus });

            // The expected numbers show AddTask drops a task whose id "1f" is already listed
            // (99999 never appears) and adds and saves one with a new id ("20" gives 88002 after
            // the reload).
            ConfigOperateFunc.AddTask(new Task { TaskId = "1f", FaxNo = "99999" });
            ConfigOperateFunc.AddTask(new Task { TaskId = "20", FaxNo = "88002" });
            FaxTask.Instance.Reset();
            Assert.Equal(new[] { "88001", "88002" }, FaxTask.Instance.Tasks.Select(p => p.FaxNo));
        }

        [Fact]
        public void FaxTask_UnreadableFileGivesAnEmptyList_AndAFailedSaveIsLogged()
        {
            File.WriteAllText(TestHost.TaskFile, "不是任务");
            FaxTask.Instance.Reset();
            Assert.Empty(FaxTask.Instance.Tasks);

            //保存目录是一个文件：无法建目录，异常记入日志而不抛出
            FaxConfig.Instance.FaxTaskConfig.DocPath = TestHost.TaskFile;
            FaxTask.Instance.Save();
            // Save caught the IOException from creating a directory over an existing file and
            // handed it to TestHost.LogException; Single also proves it was logged once.
            Assert.IsType<IOException>(Assert.Single(TestHost.Instance.Logged));
        }
    }
}
