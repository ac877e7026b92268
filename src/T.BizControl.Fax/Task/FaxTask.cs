/*
 * Keeps the fax jobs for the current business day in one shared instance and saves them as XML.
 * The first read of Instance picks a root directory and makes sure the Fax folder for the business
 * date exists. It then loads FaxTask.xml from that folder and falls back to an empty list if
 * loading fails. Save writes the current object back to the same file. Reset drops the cached
 * instance, so the next read of Instance reloads from disk.
 */
namespace T.BizControl.Fax
{
    using O.Common.GlobalContext;
    using O.Common.Public;
    using System;
    using System.Collections.ObjectModel;
    using System.IO;

    public class FaxTask
    {
        private static FaxTask instance = null;
        private ObservableCollection<Task> tasks;
        /// <summary>
        /// Both paths are built from the business date when the static fields first initialize, so
        /// they stay fixed for the process even after Reset.
        /// </summary>
        private static string paramFileName = string.Format("Fax\\{0}\\FaxTask.xml", GContext.Get<IAppSession>().BizDate.BusinessDate.ToString());

        private static string paramFile = string.Format("Fax\\{0}", GContext.Get<IAppSession>().BizDate.BusinessDate.ToString());

        public ObservableCollection<Task> Tasks
        {
            get
            {
                return this.tasks;
            }
            set
            {
                this.tasks = value;
            }
        }

        public static FaxTask Instance
        {
            get
            {
                if (instance == null)
                {
                    // An empty instance is created first so that the catch below has an object to
                    // receive an empty Tasks list.
                    instance = new FaxTask();
                    string appPath = string.Empty;
                    // A non-empty DocPath from FaxTaskConfig replaces the application's config
                    // directory as the root.
                    if (string.IsNullOrEmpty(FaxConfig.Instance.FaxTaskConfig.DocPath))
                    {
                        appPath = GContext.Get<IAppPath>().ConfigPath;
                    }
                    else
                    {
                        appPath = FaxConfig.Instance.FaxTaskConfig.DocPath;
                    }
                    if (!Directory.Exists(Path.Combine(appPath, paramFile)))
                    {
                        Directory.CreateDirectory(Path.Combine(appPath, paramFile));
                    }

                    string docPath = Path.Combine(appPath, paramFileName);
                    try
                    {
                        // On success the deserialized object replaces the placeholder. Any
                        // exception, such as a missing file on first use or malformed XML, is
                        // swallowed.
                        instance = FormHelper.XmlDeserializeObject<FaxTask>(System.IO.File.ReadAllText(docPath));
                    }
                    catch
                    {
                        instance.Tasks = new ObservableCollection<Task>();

                    }
                }
                return instance;
            }
        }

        public void Reset()
        {
            // Nothing is saved here, so changes to Tasks are lost unless Save was called first.
            instance = null;
        }

        public void Save()
        {
            try
            {
                string appPath = string.Empty;
                if (string.IsNullOrEmpty(FaxConfig.Instance.FaxTaskConfig.DocPath))
                {
                    appPath = GContext.Get<IAppPath>().ConfigPath;
                }
                else
                {
                    appPath = FaxConfig.Instance.FaxTaskConfig.DocPath;
                }
                if (!Directory.Exists(Path.Combine(appPath, paramFile)))
                {
                    Directory.CreateDirectory(Path.Combine(appPath, paramFile));
                }

                string docPath = Path.Combine(appPath, paramFileName);
                // File.CreateText overwrites an existing file, so each Save replaces the whole
                // stored list.
                using (StreamWriter writer = File.CreateText(docPath))
                {
                    writer.Write(FormHelper.ObjectSerializeXml<FaxTask>(this));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers cannot tell whether the save
                // succeeded.
                GContext.Get<ILogManager>().LogException("FaxTask", "Save", ex);
            }
        }
    }
}
