// 替身：厂商框架 T.Common.Thread 的异步管理器，本库只构造它，替身不做别的事。
using System;

namespace T.Common.Thread
{
    /// <summary>
    /// 异步管理器
    /// </summary>
    public class AsyncManager
    {
        /// <param name="errorHandler">异步任务出错时的处理</param>
        public AsyncManager(Action<Exception> errorHandler)
        {
        }
    }
}
