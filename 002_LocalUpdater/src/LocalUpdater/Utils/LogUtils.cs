/*
 * Appends a readable report of an exception to ErrorLog.txt in the shared data folder. The report
 * text is built first, then written under a try that swallows every I/O failure, so logging never
 * throws from the write step.
 */
using LocalUpdater.Model;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace LocalUpdater.Utils
{
    /// <summary>
    /// 写日志--获取异常的所有信息
    /// </summary>
    public class LogUtils
    {
        /// <summary>
        /// ex must be non-null: the report is built outside the try, so reading HResult on a null
        /// argument throws to the caller.
        /// </summary>
        public static void ErrorLogTxt(Exception ex)
        {
            string filename = GlobalVariable.dataAddress + "ErrorLog.txt";//log日志名
            StringBuilder str = new StringBuilder(); //定义字符串处理
            str.Append("*************************************** \r\n");
            str.AppendFormat(" 异常发生时间： {0} \r\n", DateTime.Now); //获取异常发生时间 
            str.AppendFormat(" 异常类型： {0} \r\n", ex.HResult);//获取异常的HRESULT
            str.AppendFormat(" 导致当前异常的 Exception 实例： {0} \r\n", ex.InnerException);
            str.AppendFormat(" 导致异常的应用程序或对象的名称： {0} \r\n", ex.Source);
            str.AppendFormat(" 引发异常的方法： {0} \r\n", ex.TargetSite);//获取引发异常的方法
            str.AppendFormat(" 异常堆栈信息： {0} \r\n", ex.StackTrace);//获取异常堆栈的跟踪
            str.AppendFormat(" 异常消息： {0} \r\n", ex.Message);//获取描述当前异常的消息   
            str.Append("***************************************");
            //如果日志文件已经存在则直接写入，否则创建文件夹和文件再写入 
            try
            {
                // Creating the folder first lets both branches assume it exists; the call does
                // nothing when the folder is already there.
                Directory.CreateDirectory(GlobalVariable.dataAddress);
                if (File.Exists(filename))
                {
                    using (var mywriter = File.AppendText(filename))
                    {
                        mywriter.WriteLine(str.ToString());
                    }
                }
                else
                {
                    // Only reached when the file is missing, so this creates it; an existing log
                    // goes through the append branch instead and is never truncated.
                    StreamWriter mywriter = new StreamWriter(filename);
                    mywriter.WriteLine(str.ToString());
                    mywriter.Flush();
                    mywriter.Close();
                }
            }
            catch (Exception e)
            {
                //写日志失败时不抛出，以免记录异常时程序崩溃
            }
        }
    }
}
