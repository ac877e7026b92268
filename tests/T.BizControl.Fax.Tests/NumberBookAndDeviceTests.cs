/*
 * Checks the fax number book kept through ConfigOperateFunc and the fax devices handled through
 * CommFunc. Number book results are read back from the saved FaxConfig.xml, and device results
 * from the in-process fax service, whose two devices come from TestHost's FAX_DEVICES list, with
 * only ConfiguredDevice entered in FaxConfig by a test. The tests fix the rules of one default
 * number, matching by phone number, listing only configured devices that the service knows, and
 * counting only configured devices when deciding whether sending is possible.
 */
using System.IO;
using System.Linq;
using O.Common.Public;
using Xunit;

namespace T.BizControl.Fax.Tests
{
    /// <summary>
    /// 传真号码簿与传真设备
    /// </summary>
    public class NumberBookAndDeviceTests
    {
        public NumberBookAndDeviceTests()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// Renders each saved entry as "ConfigId PhoneNum Memo Default" joined by ';', e.g. "1
        /// 88001 &lt;memo&gt; 1;2 88002 &lt;memo&gt; 0", so one string comparison checks the whole
        /// book in order.
        /// </summary>
        private static string SavedNumbers()
        {
            FaxConfig saved = FormHelper.XmlDeserializeObject<FaxConfig>(File.ReadAllText(TestHost.ConfigFile));
            return string.Join(";", saved.FaxNumbers.Select(p => p.ConfigId + " " + p.PhoneNum + " " + p.Memo + " " + p.Default));
        }

        [Fact]
        public void NumberBook_AddModifyDelete_KeepsOneDefaultInFaxConfigXml()
        {
            //如 FaxNoConfigViewModel.SetCustomerPhone：新增的默认号码先清除原默认
            ConfigOperateFunc.ResetCustomersPhone();
            ConfigOperateFunc.AddCustomersPhone(new CustomersPhone { ConfigId = 1, PhoneNum = "88001", Memo = "客户A", Default = 1 });
            // Same phone number as the entry above, so the expected book still holds only ConfigId
            // 1: adding a number that is already listed is ignored.
            ConfigOperateFunc.AddCustomersPhone(new CustomersPhone { ConfigId = 2, PhoneNum = "88001", Memo = "重复", Default = 0 });
            Assert.Equal("1 88001 客户A 1", SavedNumbers());

            ConfigOperateFunc.ResetCustomersPhone();
            ConfigOperateFunc.AddCustomersPhone(new CustomersPhone { ConfigId = 2, PhoneNum = "88002", Memo = "客户B", Default = 1 });
            // ResetCustomersPhone cleared entry 1's default before entry 2 was added as default,
            // giving "1 ... 0;2 ... 1".
            Assert.Equal("1 88001 客户A 0;2 88002 客户B 1", SavedNumbers());

            ConfigOperateFunc.ResetCustomersPhone();
            // No ConfigId is given, so the update finds its entry by PhoneNum and keeps ConfigId
            // 1; entry 2 lost its default in the reset just above.
            ConfigOperateFunc.UpdateCustomersPhone(new CustomersPhone { PhoneNum = "88001", Memo = "客户A总部", Default = 1 });
            // 99999 matches no entry, and the expected book is unchanged by it, so an unmatched
            // update neither adds an entry nor moves the default.
            ConfigOperateFunc.UpdateCustomersPhone(new CustomersPhone { PhoneNum = "99999", Memo = "不在簿中", Default = 1 });
            Assert.Equal("1 88001 客户A总部 1;2 88002 客户B 0", SavedNumbers());

            // The entry is taken from FaxConfig itself, so deletion is given the very object held
            // in the book.
            ConfigOperateFunc.DeleteCustomersPhone(FaxConfig.Instance.FaxNumbers.Single(p => p.PhoneNum == "88002"));
            Assert.Equal("1 88001 客户A总部 1", SavedNumbers());
        }

        [Fact]
        public void DevicePanel_ListsTheConfiguredServiceDevicesWithTheServiceState()
        {
            // Service devices are listed in FAX_DEVICES order with ModemId 1 and 2, the ids the
            // tests below pass to UpdateDeviceStatus.
            Assert.Equal(new[] { "1 " + TestHost.ConfiguredDevice, "2 " + TestHost.OtherDevice }, CommFunc.GetFaxDevices().Select(p => p.ModemId + " " + p.ModemName));
            TestHost.ConfigureDevice(TestHost.ConfiguredDevice, "6601");
            // ModemId 9 exists only in FaxConfig, not in the service, and the panel below is
            // expected to leave it out.
            FaxConfig.Instance.FaxDevices.Add(new FaxDevice { ModemId = 9, ModemName = "不在服务中的设备", OnOff = true });
            // Turns off sending for service device 1 after it was configured, so the panel must
            // take OnOff from the service, not from the value saved when it was added.
            CommFunc.UpdateDeviceStatus(false, 1);

            DeviceManagePanelViewModel vm = new DeviceManagePanelViewModel();

            FaxDevice device = Assert.Single(vm.ItemSource);
            // OnOff is false to match the service state set above, and Station 6601 is the number
            // given when the device was configured.
            Assert.Equal(new object[] { TestHost.ConfiguredDevice, 1, false, "6601" }, new object[] { device.ModemName, device.ModemId, device.OnOff, device.Station });
            Assert.Equal("6601", CommFunc.GetAllDevices()[TestHost.ConfiguredDevice].TSID);
        }

        [Fact]
        public void UpdateDeviceStatus_SwitchesSending_AndOnlyConfiguredDevicesCount()
        {
            TestHost.ConfigureDevice(TestHost.ConfiguredDevice, "6601");

            CommFunc.UpdateDeviceStatus(false, 1);
            Assert.False(CommFunc.GetAllDevices()[TestHost.ConfiguredDevice].SendEnabled);
            Assert.True(CommFunc.GetAllDevices()[TestHost.OtherDevice].SendEnabled);
            // False although OtherDevice can still send: it is not in FaxConfig, so only the
            // disabled configured device counts.
            Assert.False(CommFunc.IsEnableDevice());

            CommFunc.UpdateDeviceStatus(true, 1);
            Assert.True(CommFunc.IsEnableDevice());
        }
    }
}
