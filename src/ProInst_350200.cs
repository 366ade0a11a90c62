/*
 * Plugin hooks for one process type, all working on the highway process instance passed to the
 * constructor: finishing the process, archiving it to the storage store, and deleting it.
 * EndProcess and DeleteProcess do the same work: they load the TENDER, JOINTLYSIGN and ATTACHMENT
 * rows tied to the instance's id, delete each one, and then delete the instance itself.
 * PutInStorage reads the same three sets of rows and copies each into a new Storage-namespace
 * object that it inserts, with the instance copied last. Each method catches any exception and
 * reports failure by returning false, with the message in ErrorString.
 */
using System;

using SuperMap.RealEstate.ServiceModel; 
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;

using HIGHWAYPRO_RUNNING = SuperMap.RealEstate.HighWay.Running;
using HIGHWAYPRO_STORAGE = SuperMap.RealEstate.HighWay.Storage;


namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_350200
    {
        /// <summary>
        /// The running-store instance that every hook works on; it may be null, so each hook checks
        /// it before running any query.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;
        /// <summary>
        /// Only stores the reference; nothing is loaded or validated until one of the hooks is
        /// called.
        /// </summary>
        public ProInst_350200(HIGHWAYPROINST __HIGHWAYPROINST)
        {
            _HIGHWAYPROINST = __HIGHWAYPROINST;
        }

        /// <summary>
        /// 插件-办结流程 
        /// </summary>
        /// <param name="WorkFlowProInst">工作流流程实例</param>
        /// <param name="ErrorString">返回错误信息</param>
        /// <returns>bool</returns>
        public bool EndProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            //初始化错误信息返回对象
            ErrorString = "";
            // Any exception thrown while loading or deleting below is caught and turned into a
            // false result carrying its message.
            try
            {
                //检查传入的办件流程对象是否为空
                if (_HIGHWAYPROINST == null)
                {
                    // A null instance is reported as a failure with a fixed message, not treated
                    // as a case with nothing to delete.
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //伴随建设密闭方案 删除业务信息
                {
                    // The filter is the where text with the id appended, so an id of 42 gives
                    // "where HIGHWAYPROINST_ID = 42"; if no rows match, the loop simply does
                    // nothing.
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __TENDER.Delete();
                    }
                }
                //伴随建设密闭方案 删除业务信息
                {
                    // Same pattern as the TENDER loop, applied to the JOINTLYSIGN rows that carry
                    // this instance's id.
                    foreach (JOINTLYSIGN __JOINTLYSIGN in new JOINTLYSIGN(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __JOINTLYSIGN.Delete();
                    }
                }
                //伴随建设密闭方案 删除附件
                {
                    // Attachments are matched on their PROINST_ID column, compared against the
                    // same HIGHWAYPROINST_ID value used for the other tables.
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __ATTACHMENT.Delete();
                    }
                }
                //伴随建设密闭方案 删除业务
                _HIGHWAYPROINST.Delete();
                // This point is reached only when every delete above completed without throwing;
                // the instance is deleted last, after every row that carries its id.
                return true;
            }
            catch (Exception err)
            {
                // Rows deleted before the exception are not restored by this method; the caller
                // only receives the message.
                ErrorString = err.Message;
                return false;
            }
        }

        /// <summary>
        /// 插件-进入存储服务器 
        /// </summary>
        /// <param name="WorkFlowProInst">工作流流程实例</param>
        /// <param name="ErrorString">返回错误信息</param>
        /// <returns>bool</returns>
        public bool PutInStorage(ProInst WorkFlowProInst, out string ErrorString)
        {
            // Unlike the other two hooks, ErrorString is first set inside the try; the catch also
            // assigns it, so the out value is set on every path.
            try
            {
                //初始化错误信息返回对象
                ErrorString = "";
//检查传入的办件流程对象是否为空
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }
                //伴随建设密闭方案 备份业务信息到存储服务器
                {
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        // Each running-store TENDER row becomes a new storage-store object, filled
                        // by CopyFrom and then inserted; the running row itself is left untouched.
                        HIGHWAYPRO_STORAGE.Business.TENDER __TENDER_STOR = new HIGHWAYPRO_STORAGE.Business.TENDER(WorkFlowProInst);
                        __TENDER_STOR.CopyFrom(__TENDER, true);
                        __TENDER_STOR.Insert();
                    }
                }
                //伴随建设密闭方案 备份业务信息到存储服务器
                {
                    // JOINTLYSIGN rows are copied the same way, one new storage object per row
                    // found.
                    foreach (JOINTLYSIGN __JOINTLYSIGN in new JOINTLYSIGN(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        HIGHWAYPRO_STORAGE.Business.JOINTLYSIGN __JOINTLYSIGN_STOR = new HIGHWAYPRO_STORAGE.Business.JOINTLYSIGN(WorkFlowProInst);
                        __JOINTLYSIGN_STOR.CopyFrom(__JOINTLYSIGN, true);
                        __JOINTLYSIGN_STOR.Insert();
                    }
                }
                //伴随建设密闭方案 备份附件到存储服务器
                {
                    // Attachments are selected by PROINST_ID against the instance id, then copied
                    // one by one like the rows above.
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        HIGHWAYPRO_STORAGE.Business.ATTACHMENT __ATTACHMENT_STOR = new HIGHWAYPRO_STORAGE.Business.ATTACHMENT(WorkFlowProInst);
                        __ATTACHMENT_STOR.CopyFrom(__ATTACHMENT, true);
                        __ATTACHMENT_STOR.Insert();
                    }
                }
                //伴随建设密闭方案 备份到存储服务器T_HIGHWAYPROINST
                {
                    // The instance is copied last, after all of its related rows have been
                    // inserted.
                    HIGHWAYPRO_STORAGE.Business.HIGHWAYPROINST __HIGHWAYPROINST_STOR = new HIGHWAYPRO_STORAGE.Business.HIGHWAYPROINST(WorkFlowProInst);
                    __HIGHWAYPROINST_STOR.CopyFrom(_HIGHWAYPROINST, true);
                    __HIGHWAYPROINST_STOR.Insert();
                }
                // True means every insert succeeded; this method removes nothing from the running
                // store.
                return true;
            }
            catch (Exception err)
            {
                ErrorString = err.Message;
                return false;
            }
        }

        /// <summary>
        /// 插件-删除办件  
        /// </summary>
        /// <param name="WorkFlowProInst">工作流流程实例</param>
        /// <param name="ErrorString">返回错误信息</param>
        /// <returns>bool</returns>
        public bool DeleteProcess(ProInst WorkFlowProInst, out string ErrorString)
        {
            //初始化错误信息返回对象
            ErrorString = "";
            // Performs exactly the same deletes in the same order as EndProcess.
            try
            {
                //检查传入的办件流程对象是否为空
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //伴随建设密闭方案 删除业务信息
                {
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __TENDER.Delete();
                    }
                }
                //伴随建设密闭方案 删除业务信息
                {
                    foreach (JOINTLYSIGN __JOINTLYSIGN in new JOINTLYSIGN(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __JOINTLYSIGN.Delete();
                    }
                }
                //伴随建设密闭方案 删除附件
                {
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __ATTACHMENT.Delete();
                    }
                }
                //伴随建设密闭方案 删除业务
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception err)
            {
                // As in EndProcess, any failure partway leaves the earlier deletes in place and
                // returns only the message.
                ErrorString = err.Message;
                return false;
            }
        }
    }
}
