/*
 * Drives the fax device management panel. It lists the devices that the fax service reports and
 * that the saved FaxConfig also knows by name, and it runs add, edit, delete, enable and disable
 * actions on them. Add and edit open AddDeviceForm in mode 0 or 1 and read the values from its
 * AddDeviceViewModel only when the dialog returns true, then rebuild ItemSource. Delete, enable
 * and disable rebuild it after their prompt whatever the answer. Changes go to FaxConfig.Instance
 * and to the device through CommFunc calls, and the config is saved after add, edit and delete.
 */
namespace T.BizControl.Fax
{
    using FAXCOMEXLib;
    using O.Common.Public;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using T.BizControl.BaseControl;

    public class DeviceManagePanelViewModel : ViewModelBase
    {
        public DeviceManagePanelViewModel()
        {
            // This is the same merge as GetAllDevices: devices the service reports that have no
            // config entry with the same ModemName are left out.
            ObservableCollection<FaxDevice> devices = new ObservableCollection<FaxDevice>();
            Dictionary<string, IFaxDevice> faxDevices = CommFunc.GetAllDevices();
            FaxDevice dev;
            foreach (KeyValuePair<string, IFaxDevice> pair in faxDevices)
            {
                // Find returns the config's own entry, so the assignments below overwrite its
                // stored id, on/off flag, status and station with the live values from the
                // service.
                dev = FaxConfig.Instance.FaxDevices.ToList().Find(p => p.ModemName == pair.Value.DeviceName);

                if (dev != null)
                {
                    dev.ModemId = pair.Value.Id;
                    dev.ModemName = pair.Value.DeviceName;
                    dev.OnOff = pair.Value.SendEnabled;
                    dev.Status = pair.Value.SendingNow;
                    dev.Station = pair.Value.TSID;
                    devices.Add(dev);
                }
            }
            ItemSource = devices;
        }

        public ObservableCollection<FaxDevice> ItemSource
        {
            get { return GetValue(() => ItemSource); }
            set { SetValue(() => ItemSource, value); }
        }

        public FaxDevice SelectedItem
        {
            get { return GetValue(() => SelectedItem); }
            set { SetValue(() => SelectedItem, value); }
        }


        public ICommand AddCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Add();
                });
            }
        }

        public ICommand ModifyCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Modify();
                });
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Delete();
                });
            }
        }

        public ICommand StartCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Start();
                });
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                   Stop();
                });
            }
        }




        private void Add()
        {
            // Starts from every device CommFunc reports and then drops those already in the
            // config, so the dialog offers only unconfigured devices.
            ObservableCollection<FaxDevice> _devices = CommFunc.GetFaxDevices();
            CheckOtherDevice(_devices);

            if(_devices.Count==0)
            {
                TMessageBox.ShowTips("未检测到传真设备表以外的设备");
                return;
            }

            AddDeviceForm form = new AddDeviceForm(_devices, 0);
            if (form.ShowDialog() == true)
            {
                AddDeviceViewModel vm = form.DataContext as AddDeviceViewModel;
                FaxDevice dev = vm.Device;
                // A new device is recorded as not sending. Its settings are pushed to the device
                // before the entry is added to the config and saved.
                dev.Status = false;
                CommFunc.SetDeviceConfig(dev);

                FaxConfig.Instance.FaxDevices.Add(dev);
                FaxConfig.Instance.Save();
                // Rebuilding the list also replaces the proposed ModemId with the id the service
                // reports for that device name.
                GetAllDevices();
            }
        }

        private void Modify()
        {
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("没有可供修改的记录");
                return;
            }

            ObservableCollection<FaxDevice> _devices = new ObservableCollection<FaxDevice>();
            // Edit mode in AddDeviceViewModel reads index 0, so the selected device is wrapped in
            // a one-item collection.
            _devices.Add(this.SelectedItem);

            AddDeviceForm form = new AddDeviceForm(_devices, 1);

            if (form.ShowDialog() == true)
            {
                AddDeviceViewModel vm = form.DataContext as AddDeviceViewModel;
                FaxDevice dev = vm.Device;
                UpdateDevice(dev);
                FaxConfig.Instance.Save();
                GetAllDevices();
            }
        }



        private void Delete()
        {
            if (SelectedItem == null)
            {
                TMessageBox.ShowTips("没有可供删除的记录");
                return;
            }
            if (TMessageBox.ShowWarningYesNo(string.Format("确定删除设备{0}吗？", SelectedItem.ModemName), FocusedBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // SelectedItem is itself a config entry, because ItemSource is filled with those
                // objects, so Remove finds it. The list below is rebuilt even when the user
                // answers No.
                FaxConfig.Instance.FaxDevices.Remove(SelectedItem);
                FaxConfig.Instance.Save();
            }
            GetAllDevices();
        }

        private void Start()
        {
            // Enabling is refused when nothing is selected or the device is already on. Stop
            // mirrors this for devices that are already off.
            if (SelectedItem == null || SelectedItem.OnOff)
            {
                TMessageBox.ShowTips("没有可供启用的记录");
                return;
            }
            if (TMessageBox.ShowWarningYesNo(string.Format("确定启用设备{0}吗？", SelectedItem.ModemName), FocusedBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Mode 0 turns the device on, and Stop passes 1 to turn it off.
                UpdateOnOff(SelectedItem, 0);
            }
            GetAllDevices();
        }

        private void Stop()
        {
            if (SelectedItem == null || SelectedItem.OnOff==false)
            {
                TMessageBox.ShowTips("没有可供停用的记录");
                return;
            }
            if (TMessageBox.ShowWarningYesNo(string.Format("确定停用设备{0}吗？", SelectedItem.ModemName), FocusedBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                UpdateOnOff(SelectedItem, 1);
            }
            GetAllDevices();
        }

        private void CheckOtherDevice(ObservableCollection<FaxDevice> devices)
        {
            // Iterating from the end keeps the remaining indexes valid while items are removed. A
            // device is dropped when any config entry has the same ModemName.
            for (int i = devices.Count - 1; i >= 0; i--)
            {
                FaxDevice device = devices[i];
                if (FaxConfig.Instance.FaxDevices.ToList().Exists(p => p.ModemName == device.ModemName))
                {
                    devices.Remove(device);
                }
            }
        }


        /// <summary>
        /// Repeats the constructor's merge and assigns a new collection rather than editing the
        /// current one.
        /// </summary>
        private void GetAllDevices()
        {
            ObservableCollection<FaxDevice> devices = new ObservableCollection<FaxDevice>();
            Dictionary<string, IFaxDevice> faxDevices = CommFunc.GetAllDevices();
            FaxDevice dev;
            foreach (KeyValuePair<string, IFaxDevice> pair in faxDevices)
            {
                dev = FaxConfig.Instance.FaxDevices.ToList().Find(p => p.ModemName == pair.Value.DeviceName);

                if (dev != null)
                {
                    dev.ModemId = pair.Value.Id;
                    dev.ModemName = pair.Value.DeviceName;
                    dev.OnOff = pair.Value.SendEnabled;
                    dev.Status = pair.Value.SendingNow;
                    dev.Station = pair.Value.TSID;
                    devices.Add(dev);
                }
            }
            ItemSource = devices;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="entity">设备</param>
        private void UpdateDevice(FaxDevice entity)
        {
            // Settings go to the device first. Then each config entry with the same ModemName
            // takes the edited id, class, station, prefix and init, while OnOff and Status keep
            // their values.
            CommFunc.SetDeviceConfig(entity);
            foreach (FaxDevice device in FaxConfig.Instance.FaxDevices)
            {
                if (device.ModemName == entity.ModemName)
                {
                    device.ModemId = entity.ModemId;
                    device.ModemClass = entity.ModemClass;
                    device.Station = entity.Station;
                    device.DailPre = entity.DailPre;
                    device.Init = entity.Init;
                }
            }
        }

        private void UpdateOnOff(FaxDevice entity, int model)
        {
            foreach (FaxDevice device in FaxConfig.Instance.FaxDevices)
            {
                // Matching here is by ModemId, not by name as in UpdateDevice.
                if (device.ModemId == entity.ModemId)
                {
                    if (model == 0)
                    {
                        device.OnOff = true;
                    }
                    else
                    {
                        device.OnOff = false;
                    }
                    // Each match passes its new state and id to CommFunc.UpdateDeviceStatus. The
                    // config is not saved here.
                    CommFunc.UpdateDeviceStatus(device.OnOff, device.ModemId);
                }
            }
        }
    }
}
