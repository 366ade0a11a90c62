/*
 * Ends, stores or deletes one highway process instance that is given at construction. Each method
 * first checks that the held instance is not null. It then works through the contract, attachment
 * and opinion rows that carry the instance's HIGHWAYPROINST_ID, and handles the instance row
 * itself last. Every business object is built with the workflow instance passed to the method. Any
 * exception is caught, and its message comes back through ErrorString with a false result, so
 * callers read the bool rather than catching.
 */
using System;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;
using System.IO;
using System.Web;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    class ProInst_310010
    {
        /// <summary>
        /// The running-side instance that all three methods act on; it may be null, which each
        /// method reports instead of throwing.
        /// </summary>
        private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST _HIGHWAYPROINST;

        public ProInst_310010(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// Removes the instance's contracts, attachments and opinions, then the instance row;
        /// unlike DeleteProcess, it leaves any uploaded attachment files on disk.
        /// </summary>
        public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {

                // A null instance returns false with the message that the current process does not
                // exist, before any query runs.
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                foreach (PROINSTCOMPACT _PROINSTCOMPACT in new PROINSTCOMPACT(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除合同
                {
                    _PROINSTCOMPACT.Delete();
                }

                // Attachments are matched on PROINST_ID rather than HIGHWAYPROINST_ID, but against
                // the same instance id.
                foreach (ATTACHMENT _ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除附件
                {
                    _ATTACHMENT.Delete();
                }
                foreach (ACTINSTOPINION _ACTINSTOPINION in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    _ACTINSTOPINION.Delete();
                }

                // The instance row goes last, after every row keyed to its id has been removed.
                this._HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Copies the instance and its related rows from the running objects into new objects of
        /// the Storage.Business types and inserts them; the running rows are left in place.
        /// </summary>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // Set inside try; the catch also assigns it, so the out parameter is filled on
                // every path.
                ErrorString = "";


                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                foreach (PROINSTCOMPACT Temp_proinstcompact in new PROINSTCOMPACT(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // A fresh storage object per row is filled by CopyFrom from the running row
                    // and then inserted, so three contracts found give three storage inserts.
                    SuperMap.RealEstate.HighWay.Storage.Business.PROINSTCOMPACT nPROINSTCOMPACT = new SuperMap.RealEstate.HighWay.Storage.Business.PROINSTCOMPACT(WorkFlowProInst);
                    nPROINSTCOMPACT.CopyFrom(Temp_proinstcompact, true);
                    nPROINSTCOMPACT.Insert();
                }
                foreach (ATTACHMENT Temp_attachment in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT nAttachment = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    nAttachment.CopyFrom(Temp_attachment, true);
                    nAttachment.Insert();
                }
                foreach (ACTINSTOPINION ACTINSTOPINION in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION mACTINSTOPINION = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    mACTINSTOPINION.CopyFrom(ACTINSTOPINION, true);
                    mACTINSTOPINION.Insert();
                }
                // The instance itself is copied last, after its contracts, attachments and
                // opinions.
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST nhighwayproinst = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                nhighwayproinst.CopyFrom(this._HIGHWAYPROINST, true);
                nhighwayproinst.Insert();
                return true;

            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same cascade as EndProcess, but before each attachment row is deleted, its uploaded file
        /// is removed from the CompactFile folder.
        /// </summary>
        public bool DeleteProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {


                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                foreach (PROINSTCOMPACT _PROINSTCOMPACT in new PROINSTCOMPACT(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    _PROINSTCOMPACT.Delete();
                }
                foreach (ACTINSTOPINION _ACTINSTOPINION in new ACTINSTOPINION(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    _ACTINSTOPINION.Delete();
                }
                foreach (ATTACHMENT _ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("WHERE PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // Relies on HttpContext.Current, so outside a web request this throws and the
                    // catch returns false. The file path is the mapped folder, then a backslash,
                    // then ATTACHMENT_NAME. If the folder or the file is missing, only the disk
                    // delete is skipped and the row is still deleted.
                    if (Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile"))
                        && File.Exists(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + "\\" + _ATTACHMENT.ATTACHMENT_NAME))
                    {
                        File.Delete(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + "\\" + _ATTACHMENT.ATTACHMENT_NAME);
                    }
                    _ATTACHMENT.Delete();
                }
                this._HIGHWAYPROINST.Delete();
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
