/*
 * Registers one Program instance with GContext as the app path, session and log manager before any
 * fax control is built. It then does one of two things: if a file is named on the command line, it
 * shows a fax-number picker for that file and exits; otherwise it runs a window with a fax-number
 * configuration button above the fax management panel.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using O.Common.GlobalContext;
using T.BizControl.Fax;

namespace FaxHost
{
    /// <summary>
    /// 宿主程序示例：在 GContext 登记程序路径、会话和日志，显示传真管理面板；命令行给出文件时选择传真号发送它
    /// </summary>
    public class Program : IAppPath, IAppSession, ILogManager
    {
        /// <summary>
        /// 配置目录，FaxConfig.xml 在它往上三级的 Config\Fax 下
        /// </summary>
        public string ConfigPath { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host", "Data", "Config");

        /// <summary>
        /// Today's date as an eight-digit yyyyMMdd integer, fixed once when the instance is
        /// created.
        /// </summary>
        public BizDate BizDate { get; } = new BizDate { BusinessDate = int.Parse(DateTime.Today.ToString("yyyyMMdd")) };

        public void LogException(string className, string methodName, Exception exception)
        {
            // Appends one line per exception to FaxHost.log beside the executable, creating the
            // file if needed; the s format gives a sortable timestamp, and the exception text
            // includes its stack trace.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FaxHost.log"),
                string.Format("{0:s} {1}.{2}: {3}{4}", DateTime.Now, className, methodName, exception, Environment.NewLine));
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Program host = new Program();
            GContext.Register<IAppPath>(host);
            GContext.Register<IAppSession>(host);
            GContext.Register<ILogManager>(host);

            Application app = new Application();
            // In this branch the Application is created but Run is never called: the picker runs
            // modally, and returning ends the process.
            if (args.Length > 0)
            {
                // A relative argument is resolved against the current directory; the dialog also
                // gets the bare file name.
                string fullFileName = Path.GetFullPath(args[0]);
                new FaxNoChoose(fullFileName, Path.GetFileName(fullFileName)).ShowDialog();
                return;
            }
            Button numbers = new Button { Content = "传真号配置", Margin = new Thickness(4) };
            numbers.Click += (sender, e) => new FaxNoConfig().ShowDialog();
            DockPanel panel = new DockPanel();
            // Docking the button on top leaves the panel added last to fill the rest of the
            // window, since DockPanel fills with its last child by default.
            DockPanel.SetDock(numbers, Dock.Top);
            panel.Children.Add(numbers);
            panel.Children.Add(new FaxManagePanel());
            app.Run(new Window { Title = "传真管理", Width = 1000, Height = 600, Content = panel });
        }
    }
}
