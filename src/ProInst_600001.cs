/*
 * Ends, archives or deletes one highway process instance and the rows that belong to it. Each
 * public method binds business objects to the workflow instance it is given, then loads the
 * related initiation documents, joint signatures, attachments and activity opinions by the stored
 * instance's ID. Depending on the method, it deletes those rows or copies them into the Storage
 * business types, and it handles the instance record itself last. No method throws: each returns
 * false with the exception message in ErrorString, or with a fixed message when the constructor
 * got no instance.
 */
using System;

using SuperMap.RealEstate.HighWay.Running.Business;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_600001
    {
        /// <summary>
        /// The record all three methods act on; it can be null, and each method checks for that
        /// before using it.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;
        /// <summary>
        /// The record is stored without a check, so a null instance is only reported later, when
        /// one of the methods is called.
        /// </summary>
        public ProInst_600001(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        #region 实现业务结束接口
        /// <summary>
        /// 实现业务结束接口
        /// </summary>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // This is set before the try so that a successful call leaves ErrorString empty rather
            // than unassigned.
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                INITIATION_DOCUMENT initiation_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                // Initiation documents and attachments are matched on their PROINST_ID column.
                // Joint signatures and opinions are matched on HIGHWAYPROINST_ID. Both compare
                // against the same ID, which is appended as text to the filter.
                foreach (INITIATION_DOCUMENT item in initiation_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // The loops stop at the first exception, and the method then returns false
                    // with its message. Any rows after it, and the instance record, are not
                    // deleted.
                    item.Delete();
                }

                JOINTLYSIGN jointlysign = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN item in jointlysign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }

                ATTACHMENT attachment = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT item in attachment.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                ACTINSTOPINION ACT = new ACTINSTOPINION(WorkFlowProInst);
                foreach (var item in ACT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                // The instance record is deleted only after all four kinds of child rows, so it is
                // kept if any child deletion throws.
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (System.Exception exp)
            {
                ErrorString = exp.Message;
                return false;
            }
        }

        #endregion 实现业务结束接口

        #region 进档接口
        /// <summary>
        /// 实现业务归档接口
        /// </summary>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                ErrorString = "";
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                INITIATION_DOCUMENT initiation_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                foreach (INITIATION_DOCUMENT item in initiation_DOCUMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.INITIATION_DOCUMENT _INITIATION_DOCUMENT = new HighWay.Storage.Business.INITIATION_DOCUMENT(WorkFlowProInst);
                    // Each running row is copied into a new Storage object and inserted, and the
                    // running row is left in place. Archiving therefore adds rows without removing
                    // any.
                    _INITIATION_DOCUMENT.CopyFrom(item, true);
                    _INITIATION_DOCUMENT.Insert();
                }

                JOINTLYSIGN jointlysign = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN item in jointlysign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN _JOINTLYSIGN = new HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    _JOINTLYSIGN.CopyFrom(item, true);
                    _JOINTLYSIGN.Insert();
                }

                ATTACHMENT attachment = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT item in attachment.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT _ATTACHMENT = new HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    _ATTACHMENT.CopyFrom(item, true);
                    _ATTACHMENT.Insert();
                }
                ACTINSTOPINION ACT = new ACTINSTOPINION(WorkFlowProInst);
                foreach (var item in ACT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION _ACTINSTOPINION = new HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    _ACTINSTOPINION.CopyFrom(item, true);
                    _ACTINSTOPINION.Insert();
                }

                // The instance record is copied last, after its child rows, so a failure in any
                // child loop means it is not archived.
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST _HIGHWAYPROINST_NEW = new HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                _HIGHWAYPROINST_NEW.CopyFrom(_HIGHWAYPROINST, true);
                _HIGHWAYPROINST_NEW.Insert();


                // Nothing is removed from the running tables here.
                return true;
            }
            catch (System.Exception exp)
            {
                ErrorString = exp.Message;
                return false;
            }
        }
        #endregion 进档接口

        #region 实现业务删除接口

        /// <summary>
        /// This works like EndProcess, except that it also deletes each attachment's uploaded file
        /// from disk before removing that attachment's row.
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

                INITIATION_DOCUMENT initiation_DOCUMENT = new INITIATION_DOCUMENT(WorkFlowProInst);
                foreach (INITIATION_DOCUMENT item in initiation_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }

                JOINTLYSIGN jointlysign = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN item in jointlysign.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                ACTINSTOPINION ACT = new ACTINSTOPINION(WorkFlowProInst);
                foreach (var item in ACT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    item.Delete();
                }
                ATTACHMENT attachment = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT item in attachment.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                {
                    // This reads HttpContext.Current, so it needs an active web request; outside
                    // one, the exception ends up as the returned error. The path is the mapped
                    // Document folder plus a backslash plus ATTACHMENT_NAME.
                    string filePath = System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + item.ATTACHMENT_NAME;
                    // The file is deleted only if both the folder and the file exist, so a missing
                    // file does not block deletion of its row.
                    if (System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")) && System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                    // The row is deleted whether or not a file was found on disk.
                    item.Delete();
                }

                _HIGHWAYPROINST.Delete();

                return true;
            }
            catch (System.Exception exp)
            {
                // A failure can leave some files and rows already deleted, and this message is the
                // only report of it.
                ErrorString = exp.Message;
                return false;
            }
        }


        #endregion
    }
}
