/*
 * Ends, archives or deletes one highway process instance together with its receipt documents,
 * joint-sign records, attachments and activity opinions, all looked up through the workflow
 * instance passed to each method. The instance given to the constructor is shared by all three
 * public methods, and each checks it for null before doing anything else. EndProcess and
 * DeleteProcess delete the child rows first and the parent instance last. DeleteProcess also
 * removes attachment files from disk. PutInStorage copies every row into the Storage.Business
 * tables and leaves the originals in place. Each method catches any exception and reports it
 * through ErrorString with a false result.
 */
using System;
using SuperMap.RealEstate.WorkFlow.Instance.Business;



using SuperMap.RealEstate.HighWay.Running.Business;

using System.Web;
using System.IO;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_600005
    {
        /// <summary>
        /// Process instance all three methods work on; it may be null, and each method then returns
        /// false with an error message instead of throwing.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;



        /// <summary>
        /// Only stores the instance; no lookup or validation happens until a method is called.
        /// </summary>
        public ProInst_600005(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }
        /// <summary>
        /// 结束该实例的操作
        /// </summary>
        public bool EndProcess(WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            // Set before the try so the out parameter holds an empty string on every successful
            // path.
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }


                RECEIPTDOCUMENT __RECEIPTDOCUMENT = new RECEIPTDOCUMENT(WorkFlowProInst);
                // Receipt documents are matched on Proinst_ID, while the other child tables below
                // are matched on HIGHWAYPROINST_ID.
                foreach (RECEIPTDOCUMENT TempObject in __RECEIPTDOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    TempObject.Delete();
                }


                JOINTLYSIGN __JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN TempObject in __JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    TempObject.Delete();
                }

                ATTACHMENT __ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                // Matches the PROINST_ID column against HIGHWAYPROINST_ID; unlike DeleteProcess,
                // this leaves the attachment files on disk.
                foreach (ATTACHMENT TempObject in __ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    TempObject.Delete();
                }

                //活动实例会签意见
                ACTINSTOPINION __ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION TempObject in __ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    TempObject.Delete();
                }


                // The parent row goes last, after every child query above has used its IDs.
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure from a query or a delete ends here; deletions before it are not
                // undone by this method.
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 入库
        /// </summary>
        public bool PutInStorage(WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            try
            {
                // Assigned inside the try, but the catch assigns ErrorString too, so the out
                // parameter is set on every path.
                ErrorString = "";
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }



                RECEIPTDOCUMENT __RECEIPTDOCUMENT = new RECEIPTDOCUMENT(WorkFlowProInst);
                foreach (RECEIPTDOCUMENT TempObject in __RECEIPTDOCUMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    // Each source row gets its own new Storage object, filled by CopyFrom and then
                    // inserted, so one archive row is written per source row.
                    Storage.Business.RECEIPTDOCUMENT _Storage = new Storage.Business.RECEIPTDOCUMENT(WorkFlowProInst);
                    _Storage.CopyFrom(TempObject, true);
                    _Storage.Insert();
                }

                //联合受理
                JOINTLYSIGN __JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN TempObject in __JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Storage.Business.JOINTLYSIGN _Storage = new Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    _Storage.CopyFrom(TempObject, true);
                    _Storage.Insert();
                }


                ATTACHMENT __ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT TempObject in __ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Storage.Business.ATTACHMENT _Storage = new Storage.Business.ATTACHMENT(WorkFlowProInst);
                    _Storage.CopyFrom(TempObject, true);
                    _Storage.Insert();
                }

                //活动实例会签意见
                ACTINSTOPINION __ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION TempObject in __ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    Storage.Business.ACTINSTOPINION _Storage = new Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    _Storage.CopyFrom(TempObject, true);
                    _Storage.Insert();
                }


                // The process instance itself is archived after its children, and nothing here
                // deletes the source rows.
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
        /// 删除此流程
        /// </summary>
        public bool DeleteProcess(WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
        {
            ErrorString = "";
            try
            {
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }


                RECEIPTDOCUMENT __RECEIPTDOCUMENT = new RECEIPTDOCUMENT(WorkFlowProInst);
                foreach (RECEIPTDOCUMENT TempObject in __RECEIPTDOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.Proinst_ID.ToString(), null))
                {
                    TempObject.Delete();
                }



                JOINTLYSIGN __JOINTLYSIGN = new JOINTLYSIGN(WorkFlowProInst);
                foreach (JOINTLYSIGN TempObject in __JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    TempObject.Delete();
                }

                //活动实例会签意见
                ACTINSTOPINION __ACTINSTOPINION = new ACTINSTOPINION(WorkFlowProInst);
                foreach (ACTINSTOPINION TempObject in __ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    TempObject.Delete();
                }


                ATTACHMENT __ATTACHMENT = new ATTACHMENT(WorkFlowProInst);
                foreach (ATTACHMENT TempObject in __ATTACHMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString(), null))
                {
                    // HttpContext.Current is needed here; outside a web request it is null, and
                    // the resulting exception makes the method return false. The path is the
                    // mapped folder plus a backslash plus ATTACHMENT_NAME, so a mapped
                    // "…\Document\" becomes "…\Document\\name".
                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")) &&
                       File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + TempObject.ATTACHMENT_NAME))
                    {
                        // The file is removed before its row, so if File.Delete throws, the
                        // attachment row remains and the method returns false.
                        File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + TempObject.ATTACHMENT_NAME);
                    }
                    // The row is deleted even when the folder or the file does not exist.
                    TempObject.Delete();
                }
                // Same final step as EndProcess; the two methods differ only in the attachment
                // file cleanup above.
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
