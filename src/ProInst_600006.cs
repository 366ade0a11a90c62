/*
 * Removes or archives every record tied to one highway project instance, acting on the project
 * object passed to the constructor. EndProcess and DeleteProcess load the instance's receipt
 * documents, joint-sign sheets, opinions and attachments from the Running.Business types and
 * delete each row before deleting the project row itself. DeleteProcess also removes each
 * attachment's file from the upload folder. PutInStorage copies the same records into matching
 * Storage.Business types and inserts them, leaving the running rows in place. Each method returns
 * false with a message in ErrorString rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 项目流程的附加操作
    /// </summary>
    public class ProInst_600006
    {
        /// <summary>
        /// Project record that every method reads IDs from; it is set only by the constructor, and
        /// when it is null each method returns false with the message "current process does not
        /// exist".
        /// </summary>
        private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST _HIGHWAYPROINST;

        /// <summary>
        /// The reference is stored as given, so null is accepted here and only rejected when a
        /// method is called.
        /// </summary>
        public ProInst_600006(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }
        /// <summary>
        /// 终止流程
        /// </summary>
        /// <param name="WorkFlowProInst"></param>
        /// <param name="ErrorString"></param>
        /// <returns></returns>
        public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            // Set before the try so the out parameter stays empty on success and is overwritten
            // only by the null check or the catch.
            ErrorString = "";
            try
            {
                // Checked before any query because every filter below reads IDs from this object.
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //删除收件单
                Running.Business.RECEIPTDOCUMENT receiptDocument = new Running.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                // Receipt documents are matched on the workflow Proinst_ID; for example, an ID of
                // 42 builds the filter "where PROINST_ID = 42".
                List<Running.Business.RECEIPTDOCUMENT> myList = receiptDocument.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString());
                foreach (Running.Business.RECEIPTDOCUMENT item in myList)
                {
                    item.Delete();
                }
                //删除会签单
                Running.Business.JOINTLYSIGN jointlySign = new Running.Business.JOINTLYSIGN(WorkFlowProInst);
                // Joint-sign sheets are matched on the project's own HIGHWAYPROINST_ID, not the
                // workflow ID used for receipts.
                List<Running.Business.JOINTLYSIGN> myJointlySignList = jointlySign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());


                foreach (Running.Business.JOINTLYSIGN item in myJointlySignList)
                {
                    item.Delete();
                }

                //删除附件
                Running.Business.ATTACHMENT attachment = new Running.Business.ATTACHMENT(WorkFlowProInst);
                // The PROINST_ID column is compared with the project's HIGHWAYPROINST_ID here;
                // unlike DeleteProcess, no attachment files are touched on disk.
                List<Running.Business.ATTACHMENT> myAttachList = attachment.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ATTACHMENT item in myAttachList)
                {
                    item.Delete();
                }


                //删除意见
                Running.Business.ACTINSTOPINION opinion = new Running.Business.ACTINSTOPINION(WorkFlowProInst);
                List<Running.Business.ACTINSTOPINION> opinionList = opinion.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ACTINSTOPINION item in opinionList)
                {
                    item.Delete();
                }



                //删除项目
                _HIGHWAYPROINST.Delete();

                // Reached only after every child row and the project row have been deleted.
                return true;
            }
            catch (Exception ex)
            {
                // Each Delete call runs on its own, so rows deleted before the exception stay
                // deleted; the caller only sees the exception message.
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 归档操作
        /// </summary>
        /// <param name="WorkFlowProInst"></param>
        /// <param name="ErrorString"></param>
        /// <returns></returns>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // Assigned inside the try, which still satisfies the out rule because the catch
                // also assigns it.
                ErrorString = "";
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //把收件单归档
                Running.Business.RECEIPTDOCUMENT receiptDocument = new Running.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                // Uses the same filters as EndProcess, so the archive covers the same rows that
                // ending the process would delete.
                List<Running.Business.RECEIPTDOCUMENT> myList = receiptDocument.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString());
                foreach (Running.Business.RECEIPTDOCUMENT item in myList)
                {
                    // A new storage object is created per row so that each CopyFrom and Insert
                    // pair writes a separate archived record.
                    Storage.Business.RECEIPTDOCUMENT sto_receiptDocument = new Storage.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                    sto_receiptDocument.CopyFrom(item);
                    // The running rows are not removed here; deleting them is left to EndProcess
                    // or DeleteProcess.
                    sto_receiptDocument.Insert();
                }

                //把会签单归档
                Running.Business.JOINTLYSIGN jointlySign = new Running.Business.JOINTLYSIGN(WorkFlowProInst);
                List<Running.Business.JOINTLYSIGN> myJointlySignList = jointlySign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.JOINTLYSIGN item in myJointlySignList)
                {
                    Storage.Business.JOINTLYSIGN sto_jointlySign = new Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    sto_jointlySign.CopyFrom(item);
                    sto_jointlySign.Insert();
                }

                //把附件归档
                Running.Business.ATTACHMENT attachment = new Running.Business.ATTACHMENT(WorkFlowProInst);
                List<Running.Business.ATTACHMENT> myAttachList = attachment.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ATTACHMENT item in myAttachList)
                {
                    Storage.Business.ATTACHMENT sto_attach = new Storage.Business.ATTACHMENT(WorkFlowProInst);
                    sto_attach.CopyFrom(item);
                    sto_attach.Insert();
                }

                //把意见归档
                Running.Business.ACTINSTOPINION opinion = new Running.Business.ACTINSTOPINION(WorkFlowProInst);
                List<Running.Business.ACTINSTOPINION> opinionList = opinion.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ACTINSTOPINION item in opinionList)
                {
                    Storage.Business.ACTINSTOPINION sto_opinion = new Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    sto_opinion.CopyFrom(item);
                    sto_opinion.Insert();
                }

                //归档项目信息
                Storage.Business.HIGHWAYPROINST sto_highwayProInst = new Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                // The project record is archived last, after all of its child records have been
                // inserted.
                sto_highwayProInst.CopyFrom(_HIGHWAYPROINST);
                sto_highwayProInst.Insert();

                return true;
            }
            catch (Exception ex)
            {
                // Inserts done before the failure are not undone here, so the archive may hold
                // only part of the project's records.
                ErrorString = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 删除单个档案操作
        /// </summary>
        /// <param name="WorkFlowProInst"></param>
        /// <param name="ErrorString"></param>
        /// <returns></returns>
        public bool DeleteProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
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
                Running.Business.RECEIPTDOCUMENT receiptDocument = new Running.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                // The first two deletions repeat EndProcess; from here on, opinions are deleted
                // before attachments.
                List<Running.Business.RECEIPTDOCUMENT> myList = receiptDocument.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString());
                foreach (Running.Business.RECEIPTDOCUMENT item in myList)
                {
                    item.Delete();
                }
                //删除会签单
                Running.Business.JOINTLYSIGN jointlySign = new Running.Business.JOINTLYSIGN(WorkFlowProInst);
                List<Running.Business.JOINTLYSIGN> myJointlySignList = jointlySign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());


                foreach (Running.Business.JOINTLYSIGN item in myJointlySignList)
                {
                    item.Delete();
                }

                //删除意见
                Running.Business.ACTINSTOPINION opinion = new Running.Business.ACTINSTOPINION(WorkFlowProInst);
                List<Running.Business.ACTINSTOPINION> opinionList = opinion.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ACTINSTOPINION item in opinionList)
                {
                    item.Delete();
                }

                //删除附件
                Running.Business.ATTACHMENT attachment = new Running.Business.ATTACHMENT(WorkFlowProInst);
                // Same attachment filter as EndProcess; the difference is that each file is
                // removed from disk as well.
                List<Running.Business.ATTACHMENT> myAttachList = attachment.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (Running.Business.ATTACHMENT item in myAttachList)
                {
                    // Needs a current HTTP request, because HttpContext.Current is null outside
                    // one and the resulting exception ends in the catch. The file is deleted only
                    // if both the folder and the named file exist, so a missing file is skipped
                    // rather than reported.
                    if (System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")) && System.IO.File.Exists(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + item.ATTACHMENT_NAME))
                    {
                        // The path is the mapped folder, then a backslash, then ATTACHMENT_NAME,
                        // the same string built for the existence check.
                        System.IO.File.Delete(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + item.ATTACHMENT_NAME);
                    }
                    // The attachment row is deleted whether or not a file was found on disk.
                    item.Delete();
                }



                //删除项目
                _HIGHWAYPROINST.Delete();

                // True means every row and every existing attachment file were removed.
                return true;
            }
            catch (Exception ex)
            {
                // Files and rows removed before the exception stay removed; only the message is
                // passed back.
                ErrorString = ex.Message;
                return false;
            }
        }
    }

}
