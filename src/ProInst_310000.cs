/*
 * Handles the end of a workflow process instance for one record held from construction, given as
 * `HIGHWAYPROINST`. `PutInStorage` archives it: it gives each linked compact a code and copies the
 * compacts, joint-sign rows, attachments and activity opinions, and finally the record itself,
 * from the Running business classes into their Storage counterparts. `EndProcess` and
 * `DeleteProcess` remove the Running rows keyed by the record's id, then the record itself.
 * `DeleteProcess` also removes Storage merchant links and attachment files on disk. Each method
 * reports a null record or any exception through `ErrorString` and a false result instead of
 * throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

using SuperMap.RealEstate.WorkFlow.Instance.Business;

using SuperMap.RealEstate.HighWay.Running.Business;
using SuperMap.RealEstate.HighWay.Storage.Business;
namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 法制与合同管理
    /// </summary>
    public class ProInst_310000
    {
        //遗留数据工作流引擎实例真实数据类
        private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST _HIGHWAYPROINST;
        
        /// <summary>
        /// The record may be null; every public method checks for that before touching it, so
        /// construction itself never fails.
        /// </summary>
        public ProInst_310000(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
        {
            this._HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        #region 接口插件规范方法

        /// <summary>
        /// 在结束工作流引擎实例的时候，执行插件的方法
        /// 实现此方法以后，就可以插入自己业务逻辑代码了
        /// </summary>
        /// <param name="WorkFlowProInst">工作流引擎实例</param>
        /// <param name="ErrorString">错误异常描述</param>
        /// <returns>true表示正常执行插件，反之则反</returns>
        public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out String ErrorString)
        {
            // The out parameter gets an empty string first, so a successful call returns "" rather
            // than leaving it unassigned.
            ErrorString = "";

            try
            {
                // A null record means there is no process data to act on, so the method fails
                // early with a message instead of throwing a NullReferenceException inside the
                // loops.
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                // Each loop builds its where clause by appending the record's id to the column
                // name, then deletes every row that `FillCollection` returns for it.
                foreach (SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT COMPACT in (new SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    //删除合同工作流引擎实例
                    COMPACT.Delete();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN JOINTLYSIGN in (new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    JOINTLYSIGN.Delete();
                }

                // Attachments are matched on their `PROINST_ID` column, but the value compared is
                // still `HIGHWAYPROINST_ID`; the same pairing is used in archiving and deletion.
                foreach (SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT ATTACHMENT in (new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst)).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    ATTACHMENT.Delete();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION ACTINSTOPINION in (new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    ACTINSTOPINION.Delete();
                }

                //删除高速合同历史流程数据
                this._HIGHWAYPROINST.Delete();
                // True is returned only after every child row and the record itself have been
                // deleted without an exception.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one in the middle of the deletions, is reduced to its
                // message and a false result.
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 在完成工作流实例（合同归档）的时候，将数据换入管理数据库中
        /// </summary>
        /// <param name="WorkFlowProInst">工作流引擎实例</param>
        /// <param name="ErrorString">错误异常描述</param>
        /// <returns>true表示正常执行插件，反之则反</returns>
        public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out String ErrorString)
        {
            try
            {
                ErrorString = "";
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }


                //加入Storage
                foreach (SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT COMPACT in (new SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    // The definition name picks the numbering scheme; "油" is tested first, so a
                    // name containing both characters takes this branch, and a name with neither
                    // keeps its existing code.
                    if (WorkFlowProInst.ProDef_Name.Contains("油"))
                    {
                        // Takes the largest archived code for the current year by text order; the
                        // year comes from the server clock when the query runs.
                        DataTable dtCompactCode = (new SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT(WorkFlowProInst)).ExecuteDataTable("SELECT COMPACT_CODE FROM HIGHWAY_STORAGE.T_PROINSTCOMPACT WHERE COMPACT_CODE LIKE '%高速石油"
                            + DateTime.Now.Year.ToString() + "%' ORDER BY COMPACT_CODE DESC");
                        // The length check keeps `Substring` in range; a shorter or missing code
                        // falls through to the year's first number.
                        if (dtCompactCode.Rows.Count > 0 && dtCompactCode.Rows[0]["COMPACT_CODE"].ToString().Length > 8)
                        {
                            String temp = dtCompactCode.Rows[0]["COMPACT_CODE"].ToString();
                            // The last eight characters (year plus four-digit serial) are parsed
                            // and incremented, e.g. a newest code ending 12340007 gives the prefix
                            // plus 12340008.
                            COMPACT.COMPACT_CODE = "高速石油" + (int.Parse(temp.Substring(temp.Length - 8, 8)) + 1).ToString();
                        }
                        else
                        {
                            // First compact of the year: the prefix, the four-digit year, then
                            // serial 0001.
                            COMPACT.COMPACT_CODE = "高速石油" + DateTime.Now.Year.ToString() + "0001";
                        }
                        // The new code is saved on the Running row before the copy below, so the
                        // Storage row receives the same code.
                        COMPACT.Update();
                    }
                    else if (WorkFlowProInst.ProDef_Name.Contains("广"))
                    {
                        // Only compacts archived under process definitions whose name matches
                        // '%【%广%】%' are considered, so this series counts separately from the
                        // other scheme.
                        DataTable dtMaxCode = COMPACT.ExecuteDataTable(@"SELECT COMPACT_CODE 
                            FROM HIGHWAY_STORAGE.T_PROINSTCOMPACT A,
	                            HIGHWAY_STORAGE.T_HIGHWAYPROINST B,
	                            WORKFLOW_INSTANCE.T_PROINST C
                            WHERE
	                            A.HIGHWAYPROINST_ID = B.HIGHWAYPROINST_ID AND 
	                            B.PROINST_ID = C.PROINST_ID AND C.PRODEF_NAME LIKE '%【%广%】%' AND 
                                COMPACT_CODE IS NOT NULL ORDER BY LENGTH(COMPACT_CODE) DESC, COMPACT_CODE DESC");
                        if (dtMaxCode.Rows.Count > 0)
                        {
                            String temp = dtMaxCode.Rows[0]["COMPACT_CODE"].ToString();
                            // Codes are sorted by length first, then as text, so the first row
                            // is the highest number even after the count of digits grows.
                            // int.Parse throws on a non-numeric code, and the catch turns that
                            // into a failed archive.
                            COMPACT.COMPACT_CODE = (int.Parse(temp) + 1).ToString();
                        }
                        else
                        {
                            // With no earlier code in this series, numbering starts at 1.
                            COMPACT.COMPACT_CODE = "1";
                        }
                        COMPACT.Update();
                    }


                    // The archived copy is inserted at the end of each iteration, so the next
                    // compact's code query already sees the code just assigned.
                    SuperMap.RealEstate.HighWay.Storage.Business.PROINSTCOMPACT __COMPACT = new SuperMap.RealEstate.HighWay.Storage.Business.PROINSTCOMPACT(WorkFlowProInst);
                    __COMPACT.CopyFrom(COMPACT);
                    __COMPACT.Insert();
                }

                // Joint-sign rows are copied field by field into new Storage rows; the Running
                // rows are left in place.
                foreach (SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN JOINTLYSIGN in (new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN __JOINTLYSIGN = new SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
                    __JOINTLYSIGN.CopyFrom(JOINTLYSIGN);
                    __JOINTLYSIGN.Insert();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT ATTACHMENT in (new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst)).FillCollection("where PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT __ATTACHMENT = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
                    __ATTACHMENT.CopyFrom(ATTACHMENT);
                    __ATTACHMENT.Insert();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION ACTINSTOPINION in (new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION __ACTINSTOPINION = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
                    __ACTINSTOPINION.CopyFrom(ACTINSTOPINION);
                    __ACTINSTOPINION.Insert();
                }

                //加入Storage
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST __HIGHWAYPROINST = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst);
                // The process record itself is archived last, after all rows keyed by its id.
                __HIGHWAYPROINST.CopyFrom(this._HIGHWAYPROINST);
                __HIGHWAYPROINST.Insert();

                // Success means every matching child row and the record were inserted into Storage
                // without an exception.
                return true;
            }
            catch (Exception ex)
            {
                // An exception part way through leaves rows inserted before it in Storage; only
                // the message is returned.
                ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 在删除工作流引擎实例的时候，插件执行的方法
        /// </summary>
        /// <param name="WorkFlowProInst">工作流引擎实例</param>
        /// <param name="ErrorString">错误异常描述</param>
        /// <returns>true表示正常执行插件，反之则反</returns>
        public bool DeleteProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out String ErrorString)
        {
            ErrorString = "";

            try
            {
                if (this._HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT COMPACT in (new SuperMap.RealEstate.HighWay.Running.Business.PROINSTCOMPACT(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    //删除合同工作流引擎实例
                    COMPACT.Delete();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN JOINTLYSIGN in (new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    JOINTLYSIGN.Delete();
                }

                // Unlike the other loops, this one deletes from the Storage merchant links, which
                // `EndProcess` leaves untouched.
                foreach (SuperMap.RealEstate.HighWay.Storage.Business.COMPACTMERCHANT COMPACTMERCHANT in (new SuperMap.RealEstate.HighWay.Storage.Business.COMPACTMERCHANT(WorkFlowProInst)).FillCollection("where HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    //删除合同工作流引用商户实例
                    COMPACTMERCHANT.Delete();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION ACTINSTOPINION in (new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst)).FillCollection("WHERE HIGHWAYPROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    ACTINSTOPINION.Delete();
                }

                foreach (SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT ATTACHMENT in (new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst)).FillCollection("WHERE PROINST_ID = " + this._HIGHWAYPROINST.HIGHWAYPROINST_ID.ToString()))
                {
                    // The upload folder and file are checked first, so a missing file does not
                    // stop the row deletion; `HttpContext.Current` must exist, otherwise the
                    // exception is caught and the call returns false.
                    if (Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile"))
                        && File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + @"\" + ATTACHMENT.ATTACHMENT_NAME))
                    {
                        File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/CompactFile/") + @"\" + ATTACHMENT.ATTACHMENT_NAME);
                    }
                    // The attachment row is deleted whether or not a file was found on disk.
                    ATTACHMENT.Delete();
                }
                
                //删除高速合同历史流程数据
                this._HIGHWAYPROINST.Delete();
                // True only after the record itself is deleted, which happens after every row
                // keyed by its id.
                return true;
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return false;
            }
        }

        #endregion


    }
}
