// 启动程序：工作流引擎无法获得，这里只做引擎的那一部分——在 ASP.NET 应用程序域里打开事务、
// 载入流程实例、调用插件，返回 true 时提交，否则回滚。
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using SuperMap.RealEstate.HighWay.Plugins;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace HighWayHost
{
    /// <summary>
    /// 命令行入口：HighWayHost.exe &lt;operation&gt; &lt;proinst_id&gt;
    /// </summary>
    public class Program
    {
        /// <summary>
        /// 执行一次插件调用，打印结果；只有返回 true 时退出码为 0
        /// </summary>
        public static int Main(string[] args)
        {
            // Filled only when args[1] parses, and used only on that path.
            int proInstId;
            // Exactly two arguments are required, and the second must parse as an int. For
            // example, "end abc" fails TryParse and gets the usage text with exit code 2, which
            // keeps bad usage apart from a plugin that returned false (exit code 1).
            if (args.Length != 2 || !int.TryParse(args[1], out proInstId))
            {
                Console.WriteLine("用法：HighWayHost.exe <end|store|delete|overruled|overruling|transfered|transferring|turnovered|turnovering> <proinst_id>");
                return 2;
            }
            string message;
            bool result = Run(args[0], proInstId, out message);
            // A bool prints as "True" or "False", so a success prints as "True " followed by the
            // plugin's message.
            Console.WriteLine(result + " " + message);
            return result ? 0 : 1;
        }

        /// <summary>
        /// 在以程序所在 bin 目录的上一级为根的 ASP.NET 应用程序域里调用插件
        /// </summary>
        public static bool Run(string operation, int proInstId, out string message)
        {
            // BaseDirectory normally ends with a separator, so it is trimmed first. Otherwise
            // GetDirectoryName would return the bin folder itself. For example, C:\site\bin\
            // becomes C:\site\bin and then C:\site.
            string root = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // CreateApplicationHost starts a new ASP.NET application domain with virtual path "/"
            // rooted at that folder and returns a proxy. PluginHost derives from
            // MarshalByRefObject, so Call runs inside that domain, and its assembly must be
            // loadable from the root's bin folder.
            PluginHost host = (PluginHost)ApplicationHost.CreateApplicationHost(typeof(PluginHost), "/", root);
            return host.Call(operation, proInstId, out message);
        }
    }

    /// <summary>
    /// 在 ASP.NET 应用程序域里代替工作流引擎调用插件
    /// </summary>
    public class PluginHost : MarshalByRefObject
    {
        /// <summary>
        /// 像一次请求那样设置 HttpContext.Current，在新事务中载入流程实例并调用插件
        /// </summary>
        public bool Call(string operation, int proInstId, out string message)
        {
            // A fake request whose output is discarded gives code that uses HttpContext.Current,
            // such as the Server.MapPath calls in DeleteProcess, a context outside a real web
            // request.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
            // One transaction per call, and the process instance is built on it. Whatever the
            // plugin changes through that instance is committed or rolled back together.
            Transaction transaction = new Transaction();
            bool result = false;
            try
            {
                ProInst proInst = new ProInst(transaction);
                proInst.ProInst_ID = proInstId;
                // A missing instance returns false early, but the finally block still runs, so the
                // empty transaction is rolled back.
                if (!proInst.Select())
                {
                    message = "流程实例不存在：" + proInstId;
                    return false;
                }
                HighWayProInst plugin = new HighWayProInst();
                // The plugin object serves as both the process-instance action and the
                // activity-instance action, so it is passed twice and Invoke picks the interface
                // by operation.
                result = Invoke(plugin, plugin, operation, proInst);
                // The message comes from the plugin even when the result is true.
                message = plugin.ErrorString;
            }
            catch (Exception ex)
            {
                // An exception leaves result false, so the transaction is rolled back. An unknown
                // operation ends here too, with Invoke's ArgumentException text as the message.
                message = ex.Message;
            }
            finally
            {
                // Commit happens only when the plugin returned true. A missing instance, a false
                // result and an exception all roll back.
                if (result)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }
                // Cleared so the fake context does not stay on this thread after the call.
                HttpContext.Current = null;
            }
            return result;
        }

        private static bool Invoke(IWorkFlowProInstDataAction proInstAction, IWorkFlowActInstDataAction actInstAction, string operation, ProInst proInst)
        {
            // Operation names are matched case-sensitively against the usage text. The first three
            // go to the process-instance interface and the remaining six to the activity-instance
            // interface.
            switch (operation)
            {
                case "end":
                    return proInstAction.EndProcess(proInst);
                case "store":
                    return proInstAction.PutInStorage(proInst);
                case "delete":
                    return proInstAction.DeleteProcess(proInst);
                case "overruled":
                    return actInstAction.OverRuled(proInst);
                case "overruling":
                    return actInstAction.OverRuling(proInst);
                case "transfered":
                    return actInstAction.Transfered(proInst);
                case "transferring":
                    return actInstAction.Transferring(proInst);
                case "turnovered":
                    return actInstAction.TurnOvered(proInst);
                case "turnovering":
                    return actInstAction.TurnOvering(proInst);
                default:
                    throw new ArgumentException("未知的操作：" + operation);
            }
        }
    }
}
