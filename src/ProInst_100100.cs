/*
 * Carries out the end, archive and delete steps for one running highway process instance, which
 * the constructor stores in a field. Each method first refuses a null instance. It then reads the
 * attachment and activity-opinion rows whose link column equals that instance's HIGHWAYPROINST_ID,
 * and either deletes them or copies each into a new storage-schema object and inserts it, before
 * acting on the instance row itself. All database work goes through business objects built from
 * the ProInst argument. Any exception becomes a false result with its message in ErrorString,
 * which leaves commit or rollback to whoever owns that transaction.
 */
using System;
using System.IO;
using System.Web;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 业务类型 100100 的流程实例处理类：处理附件、环节处理意见和流程实例
    /// </summary>
    public class ProInst_100100
    {
        /// <summary>
        /// Set only in the constructor and may be null, which every method checks before touching
        /// the database.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="__HIGHWAYPROINST">政务流转对应的高速流程实例</param>
        public ProInst_100100(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// 结束流程实例：删除附件、环节处理意见和流程实例
        /// </summary>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Starts empty so a successful call reports an empty string rather than leftover text.
            ErrorString = "";
            try
            {
                // A null instance fails at once with a message, and no row is read or deleted.
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                // The id is concatenated into the SQL text, and the attachment link column is
                // PROINST_ID, unlike the opinions below, which use HIGHWAYPROINST_ID.
                foreach (ATTACHMENT item in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                foreach (ACTINSTOPINION item in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                // The instance row is deleted last, after its attachments and opinions.
                _HIGHWAYPROINST.Delete();
                // True only when every delete above succeeded. If one throws midway, the earlier
                // deletions stay until the caller rolls the transaction back.
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 流程实例入库：把附件、环节处理意见和流程实例复制到归档库
        /// </summary>
        public bool PutInStorage(ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                foreach (ATTACHMENT item in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // Each running row gets its own new storage object. The running rows are not
                    // deleted here, so archiving copies rather than moves.
                    Storage.Business.ATTACHMENT _ATTACHMENT = new Storage.Business.ATTACHMENT(WorkFlowProInst);
                    _ATTACHMENT.CopyFrom(item, true);
                    _ATTACHMENT.Insert();
                }
                foreach (ACTINSTOPINION item in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    Storage.Business.ACTINSTOPINION _ACTINSTOPINION = new Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    _ACTINSTOPINION.CopyFrom(item, true);
                    _ACTINSTOPINION.Insert();
                }
                // The instance row is archived last, after its attachments and opinions.
                Storage.Business.HIGHWAYPROINST _Storage_HIGHWAYPROINST = new Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                _Storage_HIGHWAYPROINST.CopyFrom(_HIGHWAYPROINST, true);
                _Storage_HIGHWAYPROINST.Insert();
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除流程实例：删除环节处理意见、附件及其文件和流程实例
        /// </summary>
        public bool DeleteProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                // Here the opinions are removed before the attachments, the reverse of the order
                // in EndProcess.
                foreach (ACTINSTOPINION item in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                foreach (ATTACHMENT item in new ATTACHMENT(WorkFlowProInst).FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // Needs HttpContext.Current, which PluginHost.Call sets before invoking the
                    // plugin. The file is removed only when both the folder and the file exist, so
                    // a missing file does not stop the row delete. For example, a.pdf under site
                    // root C:\site resolves to C:\site\UploadImageDir\Document\ + "\" + a.pdf.
                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document"))
                        && File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + item.ATTACHMENT_NAME))
                    {
                        File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + item.ATTACHMENT_NAME);
                    }
                    item.Delete();
                }
                // The instance row goes last, once all its opinions and attachments are gone.
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }
    }
}
