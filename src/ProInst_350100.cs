/*
 * Ends, stores or deletes one highway process instance that is given at construction, working on
 * its tender and attachment rows. Each method checks the held instance for null. It then visits
 * the tenders matched by HIGHWAYPROINST_ID and the attachments matched by PROINST_ID, and acts on
 * the instance row last. Exceptions are caught and returned as their message in ErrorString with
 * false.
 */
using System;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 高速流程实例插件.
    /// </summary>
    public class ProInst_350100
    {
        /// <summary>
        /// Set by the constructor and possibly null; every method checks it before querying.
        /// </summary>
        private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST _HIGHWAYPROINST;

        public ProInst_350100(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// 用于插件的结束流程的处理方法.
        /// </summary>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {

                // Returns false with the message that the current process does not exist, before
                // any row is touched.
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                foreach (TENDER _TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除标段
                {
                    _TENDER.Delete();
                }
                // Attachments are keyed by PROINST_ID but compared with the same instance id as
                // the tenders.
                foreach (ATTACHMENT _ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除附件
                {
                    _ATTACHMENT.Delete();
                }
                // Deleted only after its tenders and attachments are gone.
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
        /// 用于插件入库的处理方法.
        /// </summary>
        public bool PutInStorage(ProInst WorkFlowProInst, out string ErrorString)
        {
            // ErrorString is first set inside try; the catch assigns it too, so the out parameter
            // is set on every path.
            try
            {
                ErrorString = "";
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                foreach (TENDER Temp_Tender in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // Each running tender is copied with CopyFrom into a new Storage.Business
                    // TENDER and inserted; the running rows are not removed here.
                    SuperMap.RealEstate.HighWay.Storage.Business.TENDER nTender = new SuperMap.RealEstate.HighWay.Storage.Business.TENDER(WorkFlowProInst);
                    nTender.CopyFrom(Temp_Tender, true);
                    nTender.Insert();
                }
                foreach (ATTACHMENT Temp_attachment in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT nAttachment = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    nAttachment.CopyFrom(Temp_attachment, true);
                    nAttachment.Insert();
                }
                // The instance is inserted into storage last, after its tenders and attachments.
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
        /// 删除插件方法.
        /// </summary>
        public bool DeleteProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {

                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                // Same steps as EndProcess; unlike DeleteProcess in ProInst_310010, no uploaded
                // attachment files are removed from disk here.
                foreach (TENDER _TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除标段
                {
                    _TENDER.Delete();
                }
                foreach (ATTACHMENT _ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID, null))//删除附件
                {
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
