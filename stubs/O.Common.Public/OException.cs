// 替身：厂商公共库 O.Common.Public 的业务异常，只含本库调用的构造函数。
using System;

namespace O.Common.Public
{
    /// <summary>
    /// 业务异常
    /// </summary>
    public class OException : Exception
    {
        /// <summary>
        /// 包装内部异常
        /// </summary>
        /// <param name="message">信息</param>
        /// <param name="innerException">内部异常</param>
        /// <param name="isShow">是否提示用户（替身不区分）</param>
        public OException(string message, Exception innerException, bool isShow)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// 带详细信息
        /// </summary>
        /// <param name="message">信息</param>
        /// <param name="detail">详细信息</param>
        /// <param name="isShow">是否提示用户（替身不区分）</param>
        public OException(string message, string detail, bool isShow)
            : base(message + "：" + detail)
        {
        }
    }
}
