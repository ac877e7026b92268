/*
 * Saved fax settings: a lazily loaded singleton holding the phone book, the configured fax devices
 * and the send and retry options, read from and written to FaxConfig.xml as XML. The file sits in
 * a Config\Fax folder three directory levels above the application's ConfigPath. Instance and Save
 * each work out that path the same way, so both must change together.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using O.Common.Public;
using O.Common.GlobalContext;
using System.IO;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 传真设置类
    /// </summary>
    public class FaxConfig
    {
        private const string paramFileName = "FaxConfig.xml";
        /// <summary>
        /// Stays null until Instance is first read, and is reset to null when loading fails so the
        /// next read tries again.
        /// </summary>
        private static FaxConfig instance = null;
        private ObservableCollection<CustomersPhone> _faxNumbers;
        /// <summary>
        /// //客户信息电话簿记录集    
        /// </summary>
        public ObservableCollection<CustomersPhone> FaxNumbers
        {
            get { return _faxNumbers; }
            set { _faxNumbers = value; }
        }

        private ObservableCollection<FaxDevice> _faxDevices;
        /// <summary>
        /// //本地传真机设备集
        /// </summary>
        public ObservableCollection<FaxDevice> FaxDevices
        {
            get { return _faxDevices; }
            set { _faxDevices = value; }
        }

        private FaxTaskConfig _faxTaskConfig;
        /// <summary>
        /// //传真任务发送配置
        /// </summary>
        public FaxTaskConfig FaxTaskConfig
        {
            get { return _faxTaskConfig; }
            set { _faxTaskConfig = value; }
        }

        #region 单实例处理

        public static FaxConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FaxConfig();
                    DirectoryInfo dir = new DirectoryInfo(GContext.Get<IAppPath>().ConfigPath);
                    // Example: a ConfigPath of A\B\C\D gives the file A\Config\Fax\FaxConfig.xml.
                    string fileFullDirectory =dir.Parent.Parent.Parent.FullName+"\\Config";
                    string FaxFullDirectory = Path.Combine(fileFullDirectory, "Fax");
                    if (!Directory.Exists(FaxFullDirectory))
                    {
                        Directory.CreateDirectory(FaxFullDirectory);
                    }
                    string FaxFullPath = Path.Combine(FaxFullDirectory, paramFileName);
                    try
                    {
                        // Any read or parse failure, including a missing file, lands in the catch
                        // below.
                        instance =FormHelper.XmlDeserializeObject<FaxConfig>(File.ReadAllText(FaxFullPath));
                    }
                    catch (Exception ex)
                    {
                        //配置文件在却读不出时报错，不换成空配置，以免下次保存把号码簿和设备覆盖
                        if (File.Exists(FaxFullPath))
                        {
                            instance = null;
                            throw new OException("无法读取传真配置文件" + FaxFullPath, ex.Message, true);
                        }
                        // Reached only when the file is absent. The fresh FaxConfig made above
                        // gets empty collections and default task settings, so the first Save
                        // writes a complete file.
                        instance.FaxNumbers = new ObservableCollection<CustomersPhone>();
                        instance.FaxDevices = new ObservableCollection<FaxDevice>();
                        instance.FaxTaskConfig = new FaxTaskConfig();
                    }
                }
                return instance;
            }
        }

        #endregion

        #region 序列化对象

        /// <summary>
        /// 序列化参数并保存到文件
        /// </summary>
        public void Save()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(GContext.Get<IAppPath>().ConfigPath);
                string fileFullDirectory = dir.Parent.Parent.Parent.FullName + "\\Config";
                string projFullDirectory = Path.Combine(fileFullDirectory, "Fax");
                if (!Directory.Exists(projFullDirectory))
                {
                    Directory.CreateDirectory(projFullDirectory);
                }
             string projFullPath = Path.Combine(projFullDirectory, paramFileName);
            
                // File.CreateText creates or truncates the file, so each save replaces the whole
                // file with the current state.
                using (StreamWriter sw = File.CreateText(projFullPath))
                {
                   
                    sw.Write(FormHelper.ObjectSerializeXml(this));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers go on as if the save succeeded.
                GContext.Get<ILogManager>().LogException("FaxConfig", "Save", ex);
            }
        }
     
        #endregion
    }
}
