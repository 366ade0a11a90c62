/*
 * Finds the HIGHWAYPROINST record whose proinst_id equals the given workflow ProInst's ProInst_ID,
 * building the lookup object on that ProInst's Transaction.
 */
using System;
using SuperMap.RealEstate.HighWay.Running.Business;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// ProInst相关操作类集合
    /// </summary>
    public class ProInstHelper
    {
        /// <summary>
        /// 获取政务流转的ProInst实例对应的Property对象
        /// </summary>
        /// <param name="WorkFlowProInst">政务流转的流程实例对象</param>
        /// <returns></returns>
        public static HIGHWAYPROINST GetPropertyProinst(ProInst WorkFlowProInst)
        {
            HIGHWAYPROINST tmpProperty = new HIGHWAYPROINST(WorkFlowProInst.Transaction);
            tmpProperty.AddSearchParameter("proinst_id",WorkFlowProInst.ProInst_ID);
            // Search loads the match into tmpProperty and reports whether one was found; on no
            // match the method throws instead of returning null, so callers get either a loaded
            // record or an exception.
            if (tmpProperty.Search())
            {
                return tmpProperty;
            }
            throw new Exception("无法获取ProInst实例对象！");
        }
    }
}
