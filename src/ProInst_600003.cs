/*
 * Ties one highway process-instance record to three end-of-life operations on the rows keyed to
 * its ID: intake documents, joint signs, attachments and approval opinions. EndProcess deletes
 * those rows and then the instance. PutInStorage copies each row and the instance into the
 * Storage.Business counterparts without deleting anything. DeleteProcess deletes like EndProcess
 * but also removes each attachment's uploaded file. PutInStorage only finds rows that still exist,
 * so it has to run before either delete method for the copies to hold anything. Each method
 * reports failure as false with a message, and none undoes steps already done when a later one
 * throws.
 */
using System;
using System.IO;
using System.Web;
using System.Data.Common;
using SuperMap.RealEstate;
using SuperMap.RealEstate.WorkFlow;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.HighWay.Running.Business;
using Running = SuperMap.RealEstate.HighWay.Running;


namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_600003
    {
        /// <summary>
        /// The instance every query keys on; when it is null, all three methods return false with
        /// the "current process does not exist" message before touching any table.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;
        public ProInst_600003(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// Deletes the child rows before the parent instance, in the order documents, joint signs,
        /// attachments, opinions; uploaded attachment files are left on disk.
        /// </summary>
        public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //删除受理单
                INITIATION_DOCUMENT _INITIATION_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                // The filter is built by concatenating the ID, so ID 42 gives "where PROINST_ID =
                // 42"; documents and attachments key on PROINST_ID, while joint signs and opinions
                // key on HIGHWAYPROINST_ID.
                foreach (INITIATION_DOCUMENT var in _INITIATION_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                //删除会签
                JOINTLYSIGN _JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN var in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                //删除附件
                ATTACHMENT _ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT var in _ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();

                }

                //删除审批
                ACTINSTOPINION _ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION var in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                // The instance goes last, so if any child delete throws, the instance row still
                // exists.
                _HIGHWAYPROINST.Delete();
            }
            catch (Exception ex)
            {
                // Any exception becomes false plus its message; rows already deleted before the
                // throw stay deleted.
                ErrorString = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the rows into storage and leaves the running rows in place.
        /// </summary>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // The catch block assigns ErrorString too, so the out parameter is set on every
                // path even though this assignment sits inside the try.
                ErrorString = "";
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //备份受理单
                INITIATION_DOCUMENT _INITIATION_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                foreach (INITIATION_DOCUMENT var in _INITIATION_DOCUMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    // A fresh storage object is created for each row, filled by CopyFrom, then
                    // inserted, so one Insert runs per source row.
                    SuperMap.RealEstate.HighWay.Storage.Business.INITIATION_DOCUMENT _SINITIATION_DOCUMENT = new SuperMap.RealEstate.HighWay.Storage.Business.INITIATION_DOCUMENT(WorkFlowProInst);
                    _SINITIATION_DOCUMENT.CopyFrom(var);
                    _SINITIATION_DOCUMENT.Insert();
                }

                //备份会签
                JOINTLYSIGN _JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN var in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN _SJOINTLYSIGN = new SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    _SJOINTLYSIGN.CopyFrom(var);
                    _SJOINTLYSIGN.Insert();
                }

                //备份附件
                ATTACHMENT _ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT var in _ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT _SATTACHMENT = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    _SATTACHMENT.CopyFrom(var);
                    _SATTACHMENT.Insert();
                }

                //备份审批
                ACTINSTOPINION _ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION var in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION _SACTINSTOPINION = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    _SACTINSTOPINION.CopyFrom(var);
                    _SACTINSTOPINION.Insert();
                }

                //备份流程
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST _SHIGHWAYPROINST = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                // The instance is copied after its children, so a failure partway leaves child
                // copies in storage without an instance copy.
                _SHIGHWAYPROINST.CopyFrom(_HIGHWAYPROINST);
                _SHIGHWAYPROINST.Insert();

            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Differs from EndProcess in two ways: opinions are deleted before attachments, and each
        /// attachment's file is removed from disk.
        /// </summary>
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

                //删除受理单
                INITIATION_DOCUMENT _INITIATION_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                foreach (INITIATION_DOCUMENT var in _INITIATION_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                //删除会签
                JOINTLYSIGN _JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN var in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                //删除审批
                ACTINSTOPINION _ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION var in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    var.Delete();
                }

                //删除附件
                ATTACHMENT _ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                // Before each row is deleted, its file is built as the mapped
                // ~/UploadImageDir/Document/ folder plus a backslash plus ATTACHMENT_NAME, and it
                // is deleted only if both the folder and the file exist. HttpContext.Current is
                // dereferenced here, so outside a web request this throws, and the method returns
                // false after the earlier deletes have already run.
                foreach (ATTACHMENT var in _ATTACHMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
                {
                    //删除图片

                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")))
                        if (File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + var.ATTACHMENT_NAME))
                            File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + var.ATTACHMENT_NAME);

                    // The row is removed after its file, so if File.Delete throws, this attachment
                    // row and all later rows remain.
                    var.Delete();
                }

                // The parent instance is deleted only after every child row and file step has
                // succeeded.
                _HIGHWAYPROINST.Delete();
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
            return true;
        }
    }
}
