/*
 * Three handlers act on the HIGHWAYPROINST instance given to the constructor, and each returns
 * false with a message when that instance is null. Each handler then loads four kinds of child
 * records by the instance's id: MNANGEMENT, JOINTLYSIGN, ATTACHMENT and ACTINSTOPINION. EndProcess
 * deletes those records and then the instance. PutInStorage copies each record and the instance
 * into the same-named Storage.Business types and inserts the copies, leaving the originals in
 * place. DeleteProcess deletes them like EndProcess, but also removes T_RELATIONTABLES rows and
 * uploaded attachment files. Every exception is caught and returned through ErrorString with a
 * false result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 不动产登记流程结束处理器
    /// </summary>
    public class ProInst_320000
    {
        /// <summary>
        /// Instance record that all three handlers read ids from and delete or copy; a null value
        /// is reported as a failed result rather than thrown.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="__HIGHWAYPROINST">政务流转对应的不动产流程实例类</param>
        public ProInst_320000(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// 流程正常结束时的处理方式
        /// </summary>
        /// <param name="WorkFlowProInst"></param>
        /// <returns></returns>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Assigned before the try so that the success path returns an empty message; the null
            // check and the catch block overwrite it.
            ErrorString = "";
            try
            {
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //查户籍信息
                MNANGEMENT MNANGEMENT = new MNANGEMENT(WorkFlowProInst);
                // The filter is a raw WHERE clause built by concatenating the numeric id; for
                // example, id 42 gives "where HIGHWAYPROINST_ID = 42", and an empty list simply
                // skips the loop.
                List<MNANGEMENT> MNANGEMENTList = MNANGEMENT.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (MNANGEMENT tmpMNANGEMENT in MNANGEMENTList)
                {
                    // Rows are deleted one at a time, each through its own business object.
                    tmpMNANGEMENT.Delete();
                }

                //查会签
                JOINTLYSIGN JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                List<JOINTLYSIGN> tempJOINTLYSIGNList = JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (JOINTLYSIGN tmpJOINTLYSIGN in tempJOINTLYSIGNList)
                {
                    tmpJOINTLYSIGN.Delete();
                }

                //查材料接收附件列表，并循环删除附件数据
                ATTACHMENT ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                // Attachments are matched on the PROINST_ID column, using the same
                // HIGHWAYPROINST_ID value as the other queries.
                List<ATTACHMENT> ATTACHMENTList = ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ATTACHMENT tmpATTACHMENT in ATTACHMENTList)
                {
                    tmpATTACHMENT.Delete();
                }

                //查环节处理意见
                ACTINSTOPINION tmpACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                List<ACTINSTOPINION> ACTINSTOPINIONs = tmpACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ACTINSTOPINION act in ACTINSTOPINIONs)
                {
                    act.Delete();
                }
                // The instance is deleted only after every child record that references its id has
                // been removed.
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // An exception stops the remaining steps; this method does not restore rows it has
                // already deleted and only passes back the message.
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 流程归档时的处理方式
        /// </summary>
        /// <param name="WorkFlowProInst">公共库对应的流程实例对象</param>
        /// <param name="ErrorString">返回错误信息</param>
        /// <returns></returns>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // Unlike the other two handlers, the message is reset inside the try; the catch
                // still assigns it, so the out parameter is set on every path.
                ErrorString = "";
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                #region 户籍信息
                MNANGEMENT MNANGEMENT = new MNANGEMENT(WorkFlowProInst);
                List<MNANGEMENT> MNANGEMENTList = MNANGEMENT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (MNANGEMENT tmpMNANGEMENT in MNANGEMENTList)
                {
                    // A new Storage object is created for each source row, filled by
                    // CopyFrom(source, true) and inserted, while the running-side row is kept.
                    SuperMap.RealEstate.HighWay.Storage.Business.MNANGEMENT tmpMNANGEMENTDB = new SuperMap.RealEstate.HighWay.Storage.Business.MNANGEMENT(WorkFlowProInst);
                    tmpMNANGEMENTDB.CopyFrom(tmpMNANGEMENT, true);
                    tmpMNANGEMENTDB.Insert();
                }
                #endregion

                #region 会签
                JOINTLYSIGN JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                List<JOINTLYSIGN> JOINTLYSIGNList = JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (JOINTLYSIGN tmpJOINTLYSIGN in JOINTLYSIGNList)
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN tmpJOINTLYSIGNDB = new SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    tmpJOINTLYSIGNDB.CopyFrom(tmpJOINTLYSIGN, true);
                    tmpJOINTLYSIGNDB.Insert();
                }
                #endregion

                #region 材料接收附件
                ATTACHMENT ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                // Same PROINST_ID filter as in EndProcess, fed with the instance's
                // HIGHWAYPROINST_ID.
                List<ATTACHMENT> ATTACHMENTList = ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ATTACHMENT tmpATTACHMENT in ATTACHMENTList)
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT tmpATTACHMENTDB = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    tmpATTACHMENTDB.CopyFrom(tmpATTACHMENT, true);
                    tmpATTACHMENTDB.Insert();
                }
                #endregion

                #region 环节处理意见
                ACTINSTOPINION ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                List<ACTINSTOPINION> ACTINSTOPINIONs = ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ACTINSTOPINION tmpACTINSTOPINION in ACTINSTOPINIONs)
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION tmpACTINSTOPINIONDB = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    tmpACTINSTOPINIONDB.CopyFrom(tmpACTINSTOPINION, true);
                    tmpACTINSTOPINIONDB.Insert();
                }
                #endregion

                #region 流程实例信息
                // The instance is copied last, after its child records; if a child insert throws,
                // the instance copy is never made, but child copies already inserted remain.
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST tmpHIGHWAYPROINST = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                tmpHIGHWAYPROINST.CopyFrom(this._HIGHWAYPROINST, true);
                tmpHIGHWAYPROINST.Insert();
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                // Any insert failure ends the copy at that point and returns the exception
                // message.
                return false;
            }
        }

        /// <summary>
        /// 流程异常结束时进行判断
        /// </summary>
        /// <param name="WorkFlowProInst">运行库对应的流程实例对象</param>
        /// <param name="ErrorString">返回错误信息</param>
        /// <returns></returns>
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
                //查户籍信息
                MNANGEMENT MNANGEMENT = new MNANGEMENT(WorkFlowProInst);
                List<MNANGEMENT> MNANGEMENTList = MNANGEMENT.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (MNANGEMENT tmpMNANGEMENT in MNANGEMENTList)
                {
                    // Relation rows are removed with raw SQL keyed on this record's MNANGEMENT_ID,
                    // the table name T_MNANGEMENT and the schema HIGHWAY_STORAGE, before the
                    // record itself is deleted.
                    tmpMNANGEMENT.ExecuteNonQuery("DELETE FROM HIGHWAY_STORAGE.T_RELATIONTABLES WHERE FORMATTABLE_ID = " + tmpMNANGEMENT.MNANGEMENT_ID.ToString() + " AND FORMATTABLE_NAME = 'T_MNANGEMENT' AND FORMATUSER_NAME = 'HIGHWAY_STORAGE'", null);
                    tmpMNANGEMENT.Delete();
                    
                }
                
                //查会签
                JOINTLYSIGN JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                List<JOINTLYSIGN> JOINTLYSIGNList = JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (JOINTLYSIGN tmpJOINTLYSIGN in JOINTLYSIGNList)
                {
                    tmpJOINTLYSIGN.Delete();
                }

                //查环节处理意见
                ACTINSTOPINION tmpACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                // In this handler the opinions are removed before the attachments, because the
                // attachment step also touches files on disk.
                List<ACTINSTOPINION> ACTINSTOPINIONs = tmpACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ACTINSTOPINION act in ACTINSTOPINIONs)
                {
                    act.Delete();
                }

                //查材料接收附件列表，并循环删除附件文件及附件数据
                ATTACHMENT ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                List<ATTACHMENT> ATTACHMENTList = ATTACHMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null);
                foreach (ATTACHMENT tmpATTACHMENT in ATTACHMENTList)
                {
                    //删除实际附件
                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile")))
                    {
                        // The full path is the mapped folder plus a backslash plus
                        // ATTACHMENT_NAME; the file is deleted only if it exists, so a missing
                        // file does not block removal of the record.
                        if (File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + "\\" + tmpATTACHMENT.ATTACHMENT_NAME))
                        { File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + "\\" + tmpATTACHMENT.ATTACHMENT_NAME); }
                    }
                    //删除附件表
                    tmpATTACHMENT.Delete();
                }
                // The instance record goes last, once all dependent rows and files have been
                // handled.
                this._HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Any error from SQL, file access or deletes ends processing and returns its
                // message, with earlier deletions left as they are.
                ErrorString = ex.Message;
                return false;
            }
        }
    }
}
