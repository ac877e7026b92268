/*
 * Bindable record for one fax modem. It is kept in FaxConfig.FaxDevices, which is saved to XML,
 * and CommFunc.GetFaxDevices also builds it fresh from live fax-service devices. Each property
 * stores its value through ViewModelBase's GetValue/SetValue, keyed by the property expression.
 * The DisplayName and Browsable attributes label the properties for property-grid style display.
 */
namespace T.BizControl.Fax
{
    /// <summary>
    /// 本地传真设备类
    /// </summary>
    public class FaxDevice : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// //传真机序号
        /// </summary>
        [System.ComponentModel.DisplayName("设备序号")]
        [System.ComponentModel.Browsable(true)]
        public int ModemSerialNo
        {
            get { return GetValue<int>(() => this.ModemSerialNo); }
            set { SetValue<int>(() => this.ModemSerialNo, value); }
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("设备编号")]
        public int ModemId
        {
            // Filled from the fax service's device Id; UpdateDeviceStatus and a job's DeviceId use
            // the same numbering.
            get { return GetValue<int>(() => this.ModemId); }
            set { SetValue<int>(() => this.ModemId, value); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("设备名称")]
        public string ModemName
        {
            // Identifies the device: SetDeviceConfig and IsEnableDevice match it against the
            // service's DeviceName, and AddFaxDevice refuses a second entry with the same name.
            get { return GetValue<string>(() => this.ModemName); }
            set { SetValue<string>(() => this.ModemName, value); }
        }

        /// <summary>
        /// 传真机类型
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("传真类型")]
        public string ModemClass
        {
            get { return GetValue<string>(() => this.ModemClass); }
            set { SetValue<string>(() => this.ModemClass, value); }
        }

        /// <summary>
        /// //0：空闲;1：工作中
        /// </summary>
        [System.ComponentModel.DisplayName("工作状态")]
        [System.ComponentModel.Browsable(true)]
        public bool Status
        {
            // Mirrors IFaxDevice.SendingNow, which is true while the device is sending.
            get { return GetValue<bool>(() => this.Status); }
            set { SetValue<bool>(() => this.Status, value); }
        }

        /// <summary>
        /// 0：禁用;1：启用
        /// </summary>
        [System.ComponentModel.DisplayName("使用状态")]
        [System.ComponentModel.Browsable(true)]
        public bool OnOff
        {
            // Mirrors IFaxDevice.SendEnabled; SendFax takes its sender number from the first
            // stored device with this set.
            get { return GetValue<bool>(() => this.OnOff); }
            set { SetValue<bool>(() => this.OnOff, value); }
        }

        /// <summary>
        /// 本机号
        /// </summary>
        [System.ComponentModel.DisplayName("本机号码")]
        [System.ComponentModel.Browsable(true)]
        public string Station
        {
            // SetDeviceConfig writes this to the device TSID, and SendFax uses it as the sender
            // fax number.
            get { return GetValue<string>(() => this.Station); }
            set { SetValue<string>(() => this.Station, value); }
        }

        /// <summary>
        /// 拨号前缀
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("拨号前缀")]
        public string DailPre
        {
            get { return GetValue<string>(() => this.DailPre); }
            set { SetValue<string>(() => this.DailPre, value); }
        }

        /// <summary>
        /// 初始化串
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("初始化串")]
        public string Init
        {
            get { return GetValue<string>(() => this.Init); }
            set { SetValue<string>(() => this.Init, value); }
        }

        #endregion

    }
}
