/*
 * Copies or removes the running records tied to one workflow instance: an expense bill with its
 * detail rows, a fund request, attachments and the instance itself. The constructor stores that
 * instance, and each public method passes its ProInst argument into every entity it builds.
 * PutInStorage fills empty signer names on the bill from approval rows, then writes each record
 * into its Storage counterpart by deleting any row with the same id and inserting a fresh copy. It
 * also recomputes the stored bill total and adds an archive row. EndProcess and DeleteProcess
 * delete the same running records, children first; DeleteProcess also deletes attachment files
 * from the upload folder.
 */
using System;
using System.Linq;
using SuperMap.RealEstate.HighWay.Running.Business;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using System.IO;
using System.Web;
using SuperMap.RealEstate.ServiceModel;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_400100
    {
        #region 私有成员
        /// <summary>
        /// The running-side instance that every method works on; it is set only by the constructor,
        /// and each public method checks it for null before touching any table.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST = null;       

        #endregion

        /// <summary>
        /// A null argument is accepted here; each public method then returns false with an error
        /// message instead of throwing.
        /// </summary>
        public ProInst_400100(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        #region 实例批量删除
        /// <summary>
        /// 审批流程的删除操作
        /// </summary>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // The out parameter is cleared first so a successful call always returns an empty
            // message.
            ErrorString = "";
            try
            {
                // Without an instance there is no HIGHWAYPROINST_ID to search by, so the method
                // stops before any delete.
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //报销单
                EXPENSEBILL EXPENSEBILL = new EXPENSEBILL(WorkFlowProInst);
                EXPENSEBILL.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
                // Search returns false when the instance has no bill, and then the bill and detail
                // deletes are skipped while the later steps still run.
                if (EXPENSEBILL.Search())
                {
                    // 报销单子表
                    EXPENSEDETAIL[] EXPENSEDETAIL = new EXPENSEDETAIL(WorkFlowProInst).FillCollection("WHERE EXPENSEBILL_ID = " + EXPENSEBILL.EXPENSEBILL_ID.ToString());
                    // Detail rows are removed before their parent bill, so no detail row is left
                    // pointing at a bill that is gone.
                    foreach (EXPENSEDETAIL EXPENSEDETAIL_ in EXPENSEDETAIL)
                    {
                        EXPENSEDETAIL_.Delete();
                    }

                    EXPENSEBILL.Delete();
                }
                // 用资申请单
                FUNDAPPLY FUNDAPPLY = new FUNDAPPLY(WorkFlowProInst);
                FUNDAPPLY.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
                if (FUNDAPPLY.Search())
                {
                    FUNDAPPLY.Delete();
                }
                // 附件
                ATTACHMENT[] ATTACHMENT = new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (ATTACHMENT ATTACHMENT_ in ATTACHMENT)
                {
                    ATTACHMENT_.Delete();
                }
                // 审批单
                this._HIGHWAYPROINST.Delete();
             
                // The running rows are deleted outright; unlike PutInStorage, nothing is copied to
                // the Storage entities first.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure ends the method here, and deletes already made are not undone by
                // this method.
                ErrorString = ex.Message;
                return false;
            }
        }
        #endregion

        #region 归档
        /// <summary>
        /// 高速公路 财务报销审批流程 入库实现方法
        /// </summary>
        public bool PutInStorage(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Becomes true only when an approval row fills an empty signer field, so the running
            // bill is written back only if something changed.
            bool IsUpdate = false;
            ErrorString = "";

            // Archiving also needs PropertyObject and a non-null id, since the id keys every
            // search and copy below.
            if (this._HIGHWAYPROINST == null || this._HIGHWAYPROINST.PropertyObject == null ||
                this._HIGHWAYPROINST.HIGHWAYPROINST_ID == null)
            {
                ErrorString = "当前流程不存在";
                return false;
            }
            //报销单
            EXPENSEBILL EXPENSEBILL = new EXPENSEBILL(WorkFlowProInst);
            EXPENSEBILL.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
            // When no bill exists, the signer fill, the bill and detail copies and the archive row
            // are all skipped, but the fund request, attachments and instance are still archived.
            if (EXPENSEBILL.Search())
            {

                #region 审批信息
                //审批信息
                foreach (SuperMap.RealEstate.HighWay.Running.Business.APPROVED APPROVED in new APPROVED(WorkFlowProInst).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    // Takes the text before the first '【' in the instance's Staff_Name, so
                    // "Name【Dept】" gives "Name"; this fills APPLY_STAFF only if the instance has
                    // at least one approval row.
                    if (string.IsNullOrWhiteSpace(EXPENSEBILL.APPLY_STAFF) &&
                        !string.IsNullOrWhiteSpace(this._HIGHWAYPROINST.Staff_Name))
                    {
                        EXPENSEBILL.APPLY_STAFF = this._HIGHWAYPROINST.Staff_Name.Split('【')[0];
                        IsUpdate = true;
                    }
                    // Each Approved_Type code fills exactly one signer field; any other code
                    // leaves the bill unchanged.
                    switch (APPROVED.Approved_Type)
                    {
                        case 1010:
                            // This tests for null only, so an APPLY_STAFF already filled from
                            // Staff_Name above is kept.
                            if (EXPENSEBILL.APPLY_STAFF == null)
                            {
                                EXPENSEBILL.APPLY_STAFF = APPROVED.Approved_Staff;
                                IsUpdate = true;
                            }
                            break;
                        case 1020:
                            if (EXPENSEBILL.DEPARTMENT_HEAD == null)
                            {
                                EXPENSEBILL.DEPARTMENT_HEAD = APPROVED.Approved_Staff;
                                IsUpdate = true;
                            }

                            break;
                        case 1030:
                            if (EXPENSEBILL.FINANCE_STAFF == null)
                            {
                                EXPENSEBILL.FINANCE_STAFF = APPROVED.Approved_Staff;
                                IsUpdate = true;
                            }
                            break;
                        case 1040:
                            if (EXPENSEBILL.STAGNATE_MANAGER == null)
                            {
                                EXPENSEBILL.STAGNATE_MANAGER = APPROVED.Approved_Staff;
                                IsUpdate = true;
                            }
                            break;
                        case 1050:
                            if (EXPENSEBILL.SERVERPART_MANAGER == null)
                            {
                                EXPENSEBILL.SERVERPART_MANAGER = APPROVED.Approved_Staff;
                                IsUpdate = true;
                            }
                            break;
                    }
                }
                // The Update writes the filled names back to the running bill; the copy below
                // reads them from this same in-memory object.
                if (IsUpdate)
                    EXPENSEBILL.Update();
                #endregion

                #region 报销单

                SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEBILL ExpenseBillStorageEntity =
                    new SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEBILL(WorkFlowProInst);
                // The Storage row is looked up by the running bill's id, so both tables share one
                // key.
                ExpenseBillStorageEntity.EXPENSEBILL_ID = EXPENSEBILL.EXPENSEBILL_ID;
                if (ExpenseBillStorageEntity.Select())
                {
                    ExpenseBillStorageEntity.Delete();
                    // ResetProperty clears the values Select loaded, so CopyFrom starts from an
                    // empty entity rather than merging into the old row.
                    ExpenseBillStorageEntity.ResetProperty();

                    ExpenseBillStorageEntity.CopyFrom(EXPENSEBILL, true);
                    ExpenseBillStorageEntity.Insert();
                    // Details are copied in both branches: each is replaced by id when it exists
                    // in Storage and inserted when it does not.
                    EXPENSEDETAIL[] EXPENSEDETAIL = new EXPENSEDETAIL(WorkFlowProInst).FillCollection("WHERE EXPENSEBILL_ID = " + EXPENSEBILL.EXPENSEBILL_ID.ToString());
                    foreach (EXPENSEDETAIL EXPENSEDETAIL_ in EXPENSEDETAIL)
                    {
                        SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEDETAIL Expensedetail =
                            new SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEDETAIL(WorkFlowProInst);
                        Expensedetail.EXPENSEDETAIL_ID = EXPENSEDETAIL_.EXPENSEDETAIL_ID;
                        if (Expensedetail.Select())
                        {
                            Expensedetail.Delete();
                            Expensedetail.ResetProperty();

                            Expensedetail.CopyFrom(EXPENSEDETAIL_, true);
                            Expensedetail.Insert();
                        }
                        else
                        {
                            Expensedetail.ResetProperty();

                            Expensedetail.CopyFrom(EXPENSEDETAIL_, true);
                            Expensedetail.Insert();
                        }

                    }
                }
                else
                {
                    ExpenseBillStorageEntity.ResetProperty();
                    ExpenseBillStorageEntity.CopyFrom(EXPENSEBILL, true);
                    ExpenseBillStorageEntity.Insert();

                    // Same detail copy as in the branch above, used when the bill had no Storage
                    // row yet.
                    EXPENSEDETAIL[] EXPENSEDETAIL = new EXPENSEDETAIL(WorkFlowProInst).FillCollection("WHERE EXPENSEBILL_ID = " + EXPENSEBILL.EXPENSEBILL_ID.ToString());
                    foreach (EXPENSEDETAIL EXPENSEDETAIL_ in EXPENSEDETAIL)
                    {
                        SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEDETAIL Expensedetail =
                        new SuperMap.RealEstate.HighWay.Storage.Business.EXPENSEDETAIL(WorkFlowProInst);
                        Expensedetail.EXPENSEDETAIL_ID = EXPENSEDETAIL_.EXPENSEDETAIL_ID;
                        if (Expensedetail.Select())
                        {
                            Expensedetail.Delete();
                            Expensedetail.ResetProperty();

                            Expensedetail.CopyFrom(EXPENSEDETAIL_, true);
                            Expensedetail.Insert();
                        }
                        else
                        {
                            Expensedetail.ResetProperty();

                            Expensedetail.CopyFrom(EXPENSEDETAIL_, true);
                            Expensedetail.Insert();
                        }

                    }
                }
                // ExpenseBillStorageEntity now holds the copied bill, so its type decides the
                // total: for type 2000 the total is PAYMENT_LOWER, otherwise the sum over the
                // running detail table.
                if (ExpenseBillStorageEntity.EXPENSEBILL_TYPE == 2000)
                {
                    ExpenseBillStorageEntity.EXPENSEBILL_TOTALAMOUNT = ExpenseBillStorageEntity.PAYMENT_LOWER;
                }
                else
                {
                    // NVL turns each column's SUM into 0 when it has no values, so two details
                    // with BILL_AMOUNT 100 and 50, one SUBSIDY_AMOUNT of 20 and nothing else give
                    // 100 + 50 + 20 + 0 + 0 = 170, and a bill without details gives 0.
                    ExpenseBillStorageEntity.EXPENSEBILL_TOTALAMOUNT =
                    double.Parse(ExpenseBillStorageEntity.ExecuteDataTable(
                    @"SELECT NVL(SUM(BILL_AMOUNT), 0) + NVL(SUM(SUBSIDY_AMOUNT), 0) + NVL(SUM(OTHERBILL_AMOUNT), 0) + 
                        NVL(SUM(EXPENSEDETAIL_AMOUNT), 0) FROM HIGHWAY_RUNNING.T_EXPENSEDETAIL WHERE EXPENSEBILL_ID = " + ExpenseBillStorageEntity.EXPENSEBILL_ID,
                   null, 0, 0).Rows[0][0].ToString());
                }


                // The recomputed total exists only in memory until this Update stores it.
                ExpenseBillStorageEntity.Update();
                SuperMap.RealEstate.HighWay.Storage.Business.ARCHIVES ARCHIVES =
                    new SuperMap.RealEstate.HighWay.Storage.Business.ARCHIVES(WorkFlowProInst);
                // No existing archive row is looked up before this Insert, so each run that finds
                // a bill adds one more archive row for the instance.
                ARCHIVES.HIGHWAYPROINST_ID = this._HIGHWAYPROINST.HIGHWAYPROINST_ID;
                ARCHIVES.ARCHIVES_NAME = "报销审批档案";
                // The archive takes its type from the bill's type.
                ARCHIVES.ARCHIVES_TYPE = ExpenseBillStorageEntity.EXPENSEBILL_TYPE;
                ARCHIVES.ARCHIVES_CREATEDATE = DateTime.Now;
                ARCHIVES.ARCHIVES_STAFF = "";
                ARCHIVES.Insert();
                #endregion
            }
            #region 用资申请单
            FUNDAPPLY FUNDAPPLY = new FUNDAPPLY(WorkFlowProInst);
            FUNDAPPLY.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
            if (FUNDAPPLY.Search())
            {
                SuperMap.RealEstate.HighWay.Storage.Business.FUNDAPPLY FUNDAPPLYStorageEntity = 
                    new SuperMap.RealEstate.HighWay.Storage.Business.FUNDAPPLY(WorkFlowProInst);
                // The Storage fund request is keyed by the running request's id, as the bill is.
                FUNDAPPLYStorageEntity.FUNDAPPLY_ID = FUNDAPPLY.FUNDAPPLY_ID;

                // The fund request is replaced by id in the same way as the bill.
                if (FUNDAPPLYStorageEntity.Select())
                {
                    FUNDAPPLYStorageEntity.Delete();
                    FUNDAPPLYStorageEntity.ResetProperty();
                }
                // When no Storage row was found, only FUNDAPPLY_ID is set before CopyFrom, so the
                // insert carries the running values.
                FUNDAPPLYStorageEntity.CopyFrom(FUNDAPPLY, true);
                FUNDAPPLYStorageEntity.Insert();
            }
            #endregion

            #region 附件
            // Attachments are found by instance id and copied whether or not a bill or fund
            // request exists.
            ATTACHMENT[] ATTACHMENT = new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
            foreach (ATTACHMENT ATTACHMENT_ in ATTACHMENT)
            {
                SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT ATTACHMENTStorageEntity =
                    new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                // Each Storage attachment gets its running counterpart's id before Select.
                ATTACHMENTStorageEntity.ATTACHMENT_ID = ATTACHMENT_.ATTACHMENT_ID;
                // Each attachment record is replaced by id in the same way as the bill.
                if (ATTACHMENTStorageEntity.Select())
                {
                    ATTACHMENTStorageEntity.Delete();
                    ATTACHMENTStorageEntity.ResetProperty();
                }
                ATTACHMENTStorageEntity.CopyFrom(ATTACHMENT_, true);
                ATTACHMENTStorageEntity.Insert();
            }
            #endregion

            #region 工作流实体
            // The instance is copied last, after every record that refers to its id.
            SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST HIGHWAYPROINSTStorageEntity =
            new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
            HIGHWAYPROINSTStorageEntity.HIGHWAYPROINST_ID = this._HIGHWAYPROINST.HIGHWAYPROINST_ID;
            if (HIGHWAYPROINSTStorageEntity.Select())
            {
                HIGHWAYPROINSTStorageEntity.Delete();
                HIGHWAYPROINSTStorageEntity.ResetProperty();
            }

            // Running rows are not deleted here; archiving leaves the running data in place.
            HIGHWAYPROINSTStorageEntity.CopyFrom(this._HIGHWAYPROINST, true);
            HIGHWAYPROINSTStorageEntity.Insert();
            #endregion
            


            // No try/catch guards this method, so a failure in any step reaches the caller, and
            // rows already copied stay copied.
            return true;
        }
        #endregion

        #region 实例的删除操作
        /// <summary>
        /// 删除流程
        /// </summary>
        public bool DeleteProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Matches EndProcess step for step except that attachment files are also removed from
            // disk.
            ErrorString = "";
            try
            {
                // Stops before any file or row is touched when there is no instance.
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //报销单
                EXPENSEBILL EXPENSEBILL = new EXPENSEBILL(WorkFlowProInst);
                EXPENSEBILL.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
                if (EXPENSEBILL.Search())
                {
                    // 报销单子表
                    EXPENSEDETAIL[] EXPENSEDETAIL = new EXPENSEDETAIL(WorkFlowProInst).FillCollection("WHERE EXPENSEBILL_ID = " + EXPENSEBILL.EXPENSEBILL_ID.ToString());
                    // Detail rows go before their bill, as in EndProcess.
                    foreach (EXPENSEDETAIL EXPENSEDETAIL_ in EXPENSEDETAIL)
                    {
                        EXPENSEDETAIL_.Delete();
                    }

                    EXPENSEBILL.Delete();
                }
                // 用资申请单
                FUNDAPPLY FUNDAPPLY = new FUNDAPPLY(WorkFlowProInst);
                FUNDAPPLY.AddSearchParameter("HIGHWAYPROINST_ID", this._HIGHWAYPROINST.HIGHWAYPROINST_ID);
                if (FUNDAPPLY.Search())
                {
                    FUNDAPPLY.Delete();
                }
                // 附件
                ATTACHMENT[] ATTACHMENT = new ATTACHMENT(WorkFlowProInst).FillCollection("WHERE PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString());
                foreach (ATTACHMENT ATTACHMENT_ in ATTACHMENT)
                {
                    // Needs a live web request: outside one HttpContext.Current is null, and the
                    // exception is caught below and returned as the error message.
                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")))
                    {
                        // The file path is the mapped folder, an added backslash and
                        // ATTACHMENT_NAME; a missing file is skipped and the attachment row is
                        // still deleted.
                        if (File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + ATTACHMENT_.ATTACHMENT_NAME))
                        {
                            File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + ATTACHMENT_.ATTACHMENT_NAME);
                        }
                    }
                    // The row is deleted after its file, so a failed file delete leaves the row in
                    // place.
                    ATTACHMENT_.Delete();
                }
                // 审批单
                this._HIGHWAYPROINST.Delete();

                return true;
            }
            catch (Exception ex)
            {
                // Rows and files already deleted before the failure are not restored by this
                // method.
                ErrorString = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
