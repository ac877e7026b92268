// 替身：厂商控件库 T.BizControl.BaseControl 的消息框，用 WPF 的 MessageBox 显示。
using System;
using System.Windows;
using O.Common.Public;

namespace T.BizControl.BaseControl
{
    /// <summary>
    /// 获得焦点的按钮
    /// </summary>
    public enum FocusedBoxButton
    {
        /// <summary>
        /// “是”获得焦点
        /// </summary>
        YesNo,
        /// <summary>
        /// 默认不确认：“否”获得焦点
        /// </summary>
        NotDefaultCancel
    }

    /// <summary>
    /// 消息框
    /// </summary>
    public static class TMessageBox
    {
        /// <summary>
        /// 提示
        /// </summary>
        public static void ShowTips(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 警告，让用户选“是”或“否”
        /// </summary>
        public static MessageBoxResult ShowWarningYesNo(string message, FocusedBoxButton focusedButton)
        {
            MessageBoxResult defaultResult = focusedButton == FocusedBoxButton.YesNo ? MessageBoxResult.Yes : MessageBoxResult.No;
            return MessageBox.Show(message, "警告", MessageBoxButton.YesNo, MessageBoxImage.Warning, defaultResult);
        }

        /// <summary>
        /// 显示异常及其内部异常的信息
        /// </summary>
        public static void ShowException(OException exception)
        {
            string message = exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                message += Environment.NewLine + inner.Message;
            }
            MessageBox.Show(message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
