/*
 * Backs the dialog used both to add and to edit one fax device, gathering its settings in bindable
 * properties and handing back a new FaxDevice on confirm. The constructor only stores the
 * candidate devices, the mode flag and the owning window. SetDefault then fills the name and class
 * lists and, by mode, either proposes a fresh id or copies the first device's fields. Confirm
 * builds Device and closes the window with a true dialog result, which callers check before
 * reading Device.
 */
namespace T.BizControl.Fax
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using T.BizControl.BaseControl;

    public class AddDeviceViewModel : ViewModelBase
    {
        private Window _window;
        private FaxDevice _device = new FaxDevice();
        private ObservableCollection<FaxDevice> _devices;
        /// <summary>
        /// Mode flag: 0 means add; any other value means edit the device at index 0 of _devices.
        /// </summary>
        private int _model;

        public AddDeviceViewModel(ObservableCollection<FaxDevice> devices, int model, Window window)
        {
            _window = window;
            _model = model;
            _devices = devices;
            Title = string.Empty;
        }

        public FaxDevice Device
        {
            get { return GetValue(() => Device); }
            set { SetValue(() => Device, value); }
        }

        public int DeviceId
        {
            get { return GetValue(() => DeviceId); }
            set { SetValue(() => DeviceId, value); }
        }

        public string DeviceName
        {
            get { return GetValue(() => DeviceName); }
            set { SetValue(() => DeviceName, value); }
        }

        public string FaxClass
        {
            get { return GetValue(() => FaxClass); }
            set { SetValue(() => FaxClass, value); }
        }

        public string FaxNumber
        {
            get { return GetValue(() => FaxNumber); }
            set { SetValue(() => FaxNumber, value); }
        }

        public string DailPre
        {
            get { return GetValue(() => DailPre); }
            set { SetValue(() => DailPre, value); }
        }

        public string Init
        {
            get { return GetValue(() => Init); }
            set { SetValue(() => Init, value); }
        }

        public ObservableCollection<string> FaxClassSource
        {
            get { return GetValue(() => FaxClassSource); }
            set { SetValue(() => FaxClassSource, value); }
        }


        public ObservableCollection<string> DeviceNameSource
        {
            get { return GetValue(() => DeviceNameSource); }
            set { SetValue(() => DeviceNameSource, value); }
        }


        public string Title
        {
            get { return GetValue(() => Title); }
            set { SetValue(() => Title, value); }
        }

        /// <summary>
        /// Each read returns a new RelayCommand wrapping Confirm, and CancelCommand does the same
        /// with Cancel.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Confirm();
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new HSUCF.WPF.Core.RelayCommand(() =>
                {
                    Cancel();
                });
            }
        }


        private void Confirm()
        {
            // The entered DeviceName must equal the ModemName of one of the devices passed in;
            // otherwise a tip is shown and the window stays open. The match also supplies OnOff,
            // which the form does not edit.
            FaxDevice chosen = _devices.ToList().Find(p => p.ModemName == DeviceName);
            if (chosen == null)
            {
                TMessageBox.ShowTips("请先选择设备名称");
                return;
            }
            // A fresh object is built rather than editing the one passed in, so in edit mode the
            // caller's device is unchanged until the caller copies the fields over.
            Device = new FaxDevice()
            {
                ModemId = this.DeviceId,
                ModemName = DeviceName,
                ModemClass = FaxClass,
                Station = FaxNumber,
                DailPre = DailPre,
                Init = Init,
                OnOff = chosen.OnOff
            };
            // Setting DialogResult to true is what makes ShowDialog return true for the caller.
            _window.DialogResult = true;
            _window.Close();
        }

        private void Cancel()
        {
            _window.DialogResult = false;
            _window.Close();
        }

        /// <summary>
        /// Must run before the lists are used, because DeviceNameSource and FaxClassSource stay
        /// unset until here.
        /// </summary>
        public void SetDefault()
        {
            DeviceNameSource = new ObservableCollection<string>();
            foreach (var o in _devices)
            {
                DeviceNameSource.Add(o.ModemName);
            }

            FaxClassSource = new ObservableCollection<string>();
            FaxClassSource.Add("未知");
            FaxClassSource.Add("自动");
            FaxClassSource.Add("Class1");
            FaxClassSource.Add("Class2");
            FaxClassSource.Add("Class2.0");

            if (_model == 0)
            {
                Title = "新增设备";
                if (FaxConfig.Instance.FaxDevices.Count == 0)
                {
                    DeviceId = 1;
                }
                else
                {
                    // The new id is one above the highest ModemId in the config, not the count:
                    // with ids 1 and 3 stored, the proposal is 4.
                    DeviceId = FaxConfig.Instance.FaxDevices.OrderByDescending(p => p.ModemId).First().ModemId + 1;
                }
                // Add mode defaults the class to the first entry of the list built above.
                FaxClass = FaxClassSource[0];
            }
            else
            {
                Title = "修改设备";

                // Edit mode reads only the first device, and Modify passes a one-item collection
                // for this.
                DeviceId = _devices[0].ModemId;
                DeviceName = _devices[0].ModemName;
                FaxNumber = _devices[0].Station;
                DailPre = _devices[0].DailPre;
                Init = _devices[0].Init;
                FaxClass = _devices[0].ModemClass;
            }
        }
    }
}
