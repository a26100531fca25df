using System;

namespace Gravity
{
    /// <summary>
    /// 日志输出接口，每一条日志分为6个级别，由低到高分别为：trace,info,debug,warn,error,fatal。开发者可以根据日志级
    /// 别来灵活的控制需要输出的日志。
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// 输出一条trace级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Trace(string format, params object[] args);

        /// <summary>
        /// 输出一条info级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Info(string format, params object[] args);

        /// <summary>
        /// 输出一条debug级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Debug(string format, params object[] args);

        /// <summary>
        /// 输出一条warn级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Warn(string format, params object[] args);

        /// <summary>
        /// 输出一条error级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Error(string format, params object[] args);

        /// <summary>
        /// 输出一条fatal级别的日志。
        /// </summary>
        /// <param name="format">输出格式</param>
        /// <param name="args">输出参数对应的值类型</param>
        void Fatal(string format, params object[] args);

        /// <summary>
        /// 输出一个error异常。
        /// </summary>
        /// <param name="ex"></param>
        void Error(Exception ex);

        /// <summary>
        /// 输出一个fatal异常。
        /// </summary>
        /// <param name="ex"></param>
        void Fatal(Exception ex);
    }
}
