using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.HighWay.History.Business
{
    /// <summary>
    /// 补充台账（HIGHWAY_HISTORY.T_SUPPLYACCOUNT）
    /// </summary>
    public class SUPPLYACCOUNT : BusinessObject<SUPPLYACCOUNT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SUPPLYACCOUNT(ProInst proInst)
            : base(proInst, "HIGHWAY_HISTORY.T_SUPPLYACCOUNT", "SUPPLYACCOUNT_ID")
        {
        }
    }
}
