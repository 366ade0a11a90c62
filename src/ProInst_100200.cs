using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// 业务类型 100200、100201 的流程实例处理类，与 100100 处理同样的附件、环节处理意见和流程实例
    /// </summary>
    public class ProInst_100200 : ProInst_100100
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="__HIGHWAYPROINST">政务流转对应的高速流程实例</param>
        public ProInst_100200(HIGHWAYPROINST __HIGHWAYPROINST)
            : base(__HIGHWAYPROINST)
        {
        }
    }
}
