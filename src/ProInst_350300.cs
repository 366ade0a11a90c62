/*
 * Plugin hooks for a second process type, working on the highway process instance passed to the
 * constructor. Only TENDER and ATTACHMENT rows are handled here; no JOINTLYSIGN rows are loaded,
 * deleted or archived. EndProcess and DeleteProcess delete the related rows and then the instance.
 * PutInStorage copies those rows, and then the instance, into new Storage-namespace objects and
 * inserts them. Failures come back as false with a message in ErrorString.
 */
using System;

using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;

using HIGHWAYPRO_RUNNING = SuperMap.RealEstate.HighWay.Running;
using HIGHWAYPRO_STORAGE = SuperMap.RealEstate.HighWay.Storage;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    public class ProInst_350300
    {
        /// <summary>
        /// The running-store instance that every hook acts on; each hook checks it for null before
        /// running any query.
        /// </summary>
        private HIGHWAYPROINST _HIGHWAYPROINST;
        public ProInst_350300(HIGHWAYPROINST __HIGHWAYPROINST)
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
            // Exceptions from the loads and deletes are caught below and returned as a message
            // rather than thrown.
            try
            {
                //检查传入的办件流程对象是否为空
                if (_HIGHWAYPROINST == null)
                {
                    // With no instance there is nothing to filter by, so the hook fails
                    // immediately and runs no query.
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //高速路政许可-玻璃封存 开封信息
                {
                    // Selects the TENDER rows whose HIGHWAYPROINST_ID equals this instance's id,
                    // built by appending the id to the where text, and deletes each one.
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __TENDER.Delete();
                    }
                }
                //高速路政许可-玻璃封存 删除附件
                {
                    // Attachments use the PROINST_ID column but are compared against the same
                    // instance id value.
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __ATTACHMENT.Delete();
                    }
                }
                //高速路政许可-玻璃封存 删除业务
                _HIGHWAYPROINST.Delete();
                // The instance itself is deleted only after its dependent rows, and only if none
                // of those deletes threw.
                return true;
            }
            catch (Exception err)
            {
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
            // ErrorString is first set inside the try here; the catch also sets it, so every path
            // assigns the out value.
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
                //高速路政许可-玻璃封存 开封信息
                {
                    // Each matching TENDER row is copied into a new storage object through
                    // CopyFrom and inserted; the running-store rows are left in place.
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        HIGHWAYPRO_STORAGE.Business.TENDER __TENDER_STOR = new HIGHWAYPRO_STORAGE.Business.TENDER(WorkFlowProInst);
                        __TENDER_STOR.CopyFrom(__TENDER, true);
                        __TENDER_STOR.Insert();
                    }
                }
                //高速路政许可-玻璃封存 备份附件到存储服务器
                {
                    // Attachments are copied one storage object per row, selected by PROINST_ID
                    // against the instance id.
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        HIGHWAYPRO_STORAGE.Business.ATTACHMENT __ATTACHMENT_STOR = new HIGHWAYPRO_STORAGE.Business.ATTACHMENT(WorkFlowProInst);
                        __ATTACHMENT_STOR.CopyFrom(__ATTACHMENT, true);
                        __ATTACHMENT_STOR.Insert();
                    }
                }
                //高速路政许可-玻璃封存 备份到存储服务器T_HIGHWAYPROINST
                {
                    // The instance is archived last, after its TENDER and attachment rows have
                    // been inserted.
                    HIGHWAYPRO_STORAGE.Business.HIGHWAYPROINST __HIGHWAYPROINST_STOR = new HIGHWAYPRO_STORAGE.Business.HIGHWAYPROINST(WorkFlowProInst);
                    __HIGHWAYPROINST_STOR.CopyFrom(_HIGHWAYPROINST, true);
                    __HIGHWAYPROINST_STOR.Insert();
                }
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
            // Same deletes in the same order as EndProcess in this class.
            try
            {
                //检查传入的办件流程对象是否为空
                if (_HIGHWAYPROINST == null)
                {
                    ErrorString = "当前流程不存在";
                    return false;
                }

                //高速路政许可-玻璃封存 开封信息
                {
                    // Removes the TENDER rows tied to this instance; if no rows match, the loop
                    // does nothing.
                    foreach (TENDER __TENDER in new TENDER(WorkFlowProInst).FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __TENDER.Delete();
                    }
                }
                //高速路政许可-玻璃封存 删除附件
                {
                    foreach (ATTACHMENT __ATTACHMENT in new ATTACHMENT(WorkFlowProInst).FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID, null))
                    {
                        __ATTACHMENT.Delete();
                    }
                }
                //高速路政许可-玻璃封存 删除业务
                _HIGHWAYPROINST.Delete();
                return true;
            }
            catch (Exception err)
            {
                // Rows already deleted before the failure stay deleted; only the exception message
                // is passed back.
                ErrorString = err.Message;
                return false;
            }
        }
    }
}
