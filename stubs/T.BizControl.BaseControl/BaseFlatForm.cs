// 替身：厂商控件库 T.BizControl.BaseControl 的窗体基类，这里是一个普通的 WPF 窗体。
using System.Windows;

namespace T.BizControl.BaseControl
{
    /// <summary>
    /// 扁平风格窗体基类
    /// </summary>
    public class BaseFlatForm : Window
    {
    }
}
