// 替身：厂商框架 O.Common.GlobalContext 的全局上下文，宿主程序在此登记 IAppPath、IAppSession、ILogManager。
using System;
using System.Collections.Generic;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 全局上下文：按类型登记和取得宿主提供的服务
    /// </summary>
    public static class GContext
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary>
        /// 登记服务（宿主程序调用）
        /// </summary>
        public static void Register<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        /// <summary>
        /// 取得宿主登记的服务
        /// </summary>
        public static T Get<T>()
        {
            return (T)_services[typeof(T)];
        }
    }

    /// <summary>
    /// 程序路径
    /// </summary>
    public interface IAppPath
    {
        /// <summary>
        /// 配置目录
        /// </summary>
        string ConfigPath { get; }
    }

    /// <summary>
    /// 程序会话
    /// </summary>
    public interface IAppSession
    {
        /// <summary>
        /// 营业日
        /// </summary>
        BizDate BizDate { get; }
    }

    /// <summary>
    /// 营业日
    /// </summary>
    public class BizDate
    {
        /// <summary>
        /// 营业日期，如 20261210
        /// </summary>
        public int BusinessDate { get; set; }
    }

    /// <summary>
    /// 日志
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        /// 记录异常
        /// </summary>
        /// <param name="className">类名</param>
        /// <param name="methodName">方法名</param>
        /// <param name="exception">异常</param>
        void LogException(string className, string methodName, Exception exception);
    }
}
