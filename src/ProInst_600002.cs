/*
 * Removes or archives all records tied to one highway approval process instance: the receipt
 * documents, joint-sign rows, attachments and activity opinions, then the instance record itself.
 * The class wraps a single instance record passed to its constructor, and each of its three
 * methods takes the workflow's process instance, which is handed to every business object it
 * creates. EndProcess and DeleteProcess delete the running rows, and DeleteProcess also removes
 * attachment files from disk. PutInStorage copies each running row into the matching
 * HighWay.Storage.Business table and leaves the running rows in place.
 */
using System;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;
using System.Web;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// Process plugin whose methods each return true on success, or false with the reason in
    /// ErrorString, and never let an exception escape.
    /// </summary>
    public class ProInst_600002
    {
        /// <summary>
        /// Instance record whose IDs key every query below; if it is null, each method stops at
        /// once and returns false.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;

        public ProInst_600002(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            // Stored without a null check; the null case is handled later by each method.
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// 插件流程结束方法
        /// </summary>
        /// <returns></returns>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Set before the try so the out parameter is assigned on every path; it stays empty on
            // success.
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //删除收件单
                foreach (RECEIPTDOCUMENT Model in (new RECEIPTDOCUMENT(WorkFlowProInst)).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    // Receipt documents are found through the instance's Proinst_ID, while the
                    // other three queries use HIGHWAYPROINST_ID.
                    Model.Delete();
                }
                //删除会签表
                foreach (JOINTLYSIGN Model in (new JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Model.Delete();
                }
                //附件
                foreach (ATTACHMENT Model in (new ATTACHMENT(WorkFlowProInst)).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    // Only the attachment rows are deleted here; files on disk are left alone,
                    // unlike in DeleteProcess.
                    Model.Delete();
                }
                //批注表
                foreach (ACTINSTOPINION Model in (new ACTINSTOPINION(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Model.Delete();
                }
                //删除行政审批流程实例表
                _HIGHWAYPROINST.Delete();
                // The instance record is deleted after all child rows, so a failure part way
                // through leaves it in place.
                return true;
            }
            catch (Exception exp)
            {
                // Rows deleted before the exception stay deleted; only the exception message is
                // reported.
                ErrorString = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 插件流程入库方法
        /// </summary>
        /// <returns></returns>
        public bool PutInStorage(ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // Assigned inside the try, which is still enough because the catch also assigns
                // ErrorString.
                ErrorString = "";
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //收件单入库
                RECEIPTDOCUMENT ReceiptDocument = new RECEIPTDOCUMENT(WorkFlowProInst);
                foreach (RECEIPTDOCUMENT RunningModel in ReceiptDocument.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    HighWay.Storage.Business.RECEIPTDOCUMENT StorageModel = new HighWay.Storage.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                    // Each running row is copied into a new storage-side object of the same type
                    // name and inserted; the running row itself is not changed.
                    StorageModel.CopyFrom(RunningModel, true);
                    StorageModel.Insert();
                }
                //会签表入库
                foreach (JOINTLYSIGN RunningModel in (new JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    HighWay.Storage.Business.JOINTLYSIGN StorageModel = new HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    StorageModel.CopyFrom(RunningModel, true);
                    StorageModel.Insert();
                }
                //附件入库
                foreach (ATTACHMENT  RunningModel in (new ATTACHMENT(WorkFlowProInst)).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    HighWay.Storage.Business.ATTACHMENT StorageModel = new HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    StorageModel.CopyFrom(RunningModel, true);
                    StorageModel.Insert();
                }

                //批注表入库
                foreach (ACTINSTOPINION RunningModel in (new ACTINSTOPINION(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    HighWay.Storage.Business.ACTINSTOPINION StorageModel = new HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    StorageModel.CopyFrom(RunningModel, true);
                    StorageModel.Insert();
                }

                //行政审批流程实例入库
                HighWay.Storage.Business.HIGHWAYPROINST StorageModel2 = new HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                // The instance record is archived last, after all its child rows.
                StorageModel2.CopyFrom(_HIGHWAYPROINST, true);
                StorageModel2.Insert();
                return true;
            }
            catch (Exception exp)
            {
                // Rows inserted before the failure are not removed by this method, so a retry may
                // insert them again.
                ErrorString = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 插件流程删除方法
        /// </summary>
        /// <returns></returns>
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
                //删除收件单
                RECEIPTDOCUMENT ReceiptDocument = new RECEIPTDOCUMENT(WorkFlowProInst);
                foreach (RECEIPTDOCUMENT Model in ReceiptDocument.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    Model.Delete();
                }
                //删除会签表
                foreach (JOINTLYSIGN Model in (new JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Model.Delete();
                }
                //批注
                foreach (ACTINSTOPINION Model in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Model.Delete();
                }
                foreach (ATTACHMENT Model in (new ATTACHMENT(WorkFlowProInst)).FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    // The file path is the mapped upload folder plus the attachment name. The
                    // folder and file are checked first, so a missing file does not throw.
                    if (System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")))
                    {
                        if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + @"\" + Model.ATTACHMENT_NAME))
                        {
                            System.IO.File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + @"\" + Model.ATTACHMENT_NAME);
                        }
                    }
                    // The database row is deleted whether or not a file was found on disk.
                    Model.Delete();
                }

                //删除行政审批流程实例表
                _HIGHWAYPROINST.Delete();
                // Reached only when every child row, attachment file and the instance record were
                // deleted without an exception.
                return true;
            }
            catch (Exception exp)
            {
                // Files and rows removed before the exception stay removed; the caller gets only
                // the message.
                ErrorString = exp.Message;
                return false;
            }
        }
    }
}
