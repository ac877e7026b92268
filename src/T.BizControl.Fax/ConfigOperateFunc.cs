/*
 * Edits the saved fax settings held by the FaxConfig and FaxTask singletons and writes them to
 * disk after each change. The add methods scan the stored list for a duplicate key (TaskId,
 * ModemName or PhoneNum) and, when one is found, do nothing, not even save. Updates copy chosen
 * fields onto the stored object, so other references to it stay valid.
 */
using System.Collections.Generic;
using System.Linq;

namespace T.BizControl.Fax
{
    public class ConfigOperateFunc
    {
        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="task"></param>
        public static void AddTask(Task task)
        {
            // Linear scan; a task whose TaskId is already stored is skipped without error, so
            // callers cannot tell a skip from an add.
            bool sign = false;
            foreach (var _task in FaxTask.Instance.Tasks)
            {
                if (_task.TaskId == task.TaskId)
                {
                    sign = true;
                    break;
                }
            }
            if (!sign)
            {
                FaxTask.Instance.Tasks.Add(task);
                FaxTask.Instance.Save();
            }
        }

        /// <summary>
        /// 添加传真机
        /// </summary>
        /// <param name="device"></param>
        public static void AddFaxDevice(FaxDevice device)
        {
            bool sign = false;
            foreach (var existedDevice in FaxConfig.Instance.FaxDevices)
            {
                // Devices are matched by ModemName alone, with an ordinal, case-sensitive string
                // compare.
                if (existedDevice.ModemName == device.ModemName)
                {
                    sign = true;
                    break;
                }
            }
            if (!sign)
            {
                FaxConfig.Instance.FaxDevices.Add(device);
                FaxConfig.Instance.Save();
            }

        }

        /// <summary>
        /// 添加客户电话本记录
        /// </summary>
        /// <param name="customersPhone"></param>
        public static void AddCustomersPhone(CustomersPhone customersPhone)
        {
            bool sign = false;
            foreach (var customerPhone in FaxConfig.Instance.FaxNumbers)
            {
                if (customerPhone.PhoneNum == customersPhone.PhoneNum)
                {
                    sign = true;
                    break;
                }
            }
            if (!sign)
            {
                FaxConfig.Instance.FaxNumbers.Add(customersPhone);
                FaxConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 修改一条客户电话本记录
        /// </summary>
        /// <param name="customersPhone"></param>
        public static void UpdateCustomersPhone(CustomersPhone customersPhone)
        {
            // Only Memo and Default are copied onto the first stored entry with the same PhoneNum.
            // ConfigId keeps its stored value, and nothing is saved when no entry matches.
            if (FaxConfig.Instance.FaxNumbers.ToList().Exists(p => p.PhoneNum == customersPhone.PhoneNum))
            {
                CustomersPhone phone = FaxConfig.Instance.FaxNumbers.First(p => p.PhoneNum == customersPhone.PhoneNum);
                phone.Memo = customersPhone.Memo;
                phone.Default = customersPhone.Default;
                FaxConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 重置默认客户电话本联系人
        /// </summary>
        public static void ResetCustomersPhone()
        {
            foreach (var customerPhone in FaxConfig.Instance.FaxNumbers)
            {
                // Clears only entries marked 1, leaving any other Default value as it is; the file
                // is saved even when nothing changed.
                if (customerPhone.Default == 1)
                {
                    customerPhone.Default = 0;
                }
            }
            FaxConfig.Instance.Save();
        }

        /// <summary>
        /// 删除客户电话本
        /// </summary>
        /// <param name="customersPhone"></param>
        public static void DeleteCustomersPhone(CustomersPhone customersPhone)
        {
            // Remove finds the entry by Equals; when it finds none the list stays the same, but
            // the file is still rewritten.
            FaxConfig.Instance.FaxNumbers.Remove(customersPhone);
            FaxConfig.Instance.Save();
        }
        /// <summary>
        /// 修改传真配置
        /// </summary>
        /// <param name="faxTaskConfig"></param>
        public static void UpdateFaxTaskConfig(FaxTaskConfig faxTaskConfig)
        {
            // Fields are copied onto the existing FaxTaskConfig rather than replacing it, so
            // holders of the old reference see the new values. RetryTimes and DailWait reach the
            // fax service only when SetDefaultConfig or SendFax next runs.
            FaxConfig.Instance.FaxTaskConfig.DesiredBPS = faxTaskConfig.DesiredBPS;
            FaxConfig.Instance.FaxTaskConfig.DesiredECM = faxTaskConfig.DesiredECM;
            FaxConfig.Instance.FaxTaskConfig.DailWait = faxTaskConfig.DailWait;
            FaxConfig.Instance.FaxTaskConfig.MaxFailTimes = faxTaskConfig.MaxFailTimes; 
            FaxConfig.Instance.FaxTaskConfig.RetryTimes = faxTaskConfig.RetryTimes;
            FaxConfig.Instance.FaxTaskConfig.DocPath = faxTaskConfig.DocPath;
            FaxConfig.Instance.Save();
        }

    }
}
