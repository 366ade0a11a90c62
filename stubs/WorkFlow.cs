// 替身（stubs/）：工作流引擎 WorkFlow.Instance 的插件接口和流程实例，不是引擎的原件。
// ProInst 读写引擎的表 WORKFLOW_INSTANCE.T_PROINST（见 workflow_instance.sql）。
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.WorkFlow.Instance
{
    /// <summary>
    /// 流程实例结束、归档和删除时引擎调用的插件接口
    /// </summary>
    public interface IWorkFlowProInstDataAction
    {
        /// <summary>
        /// 插件返回的错误信息
        /// </summary>
        string ErrorString { get; set; }

        /// <summary>
        /// 流程实例结束
        /// </summary>
        bool EndProcess(ProInst WorkFlowProInst);

        /// <summary>
        /// 流程实例归档
        /// </summary>
        bool PutInStorage(ProInst WorkFlowProInst);

        /// <summary>
        /// 流程实例删除
        /// </summary>
        bool DeleteProcess(ProInst WorkFlowProInst);
    }

    /// <summary>
    /// 活动实例退回、转移和转办时引擎调用的插件接口
    /// </summary>
    public interface IWorkFlowActInstDataAction
    {
        /// <summary>
        /// 取消优先受理
        /// </summary>
        bool OverRuled(ProInst ProInst);

        /// <summary>
        /// 优先受理
        /// </summary>
        bool OverRuling(ProInst ProInst);

        /// <summary>
        /// 流程已转移
        /// </summary>
        bool Transfered(ProInst ProInst);

        /// <summary>
        /// 转移流程
        /// </summary>
        bool Transferring(ProInst ProInst);

        /// <summary>
        /// 流程已转办
        /// </summary>
        bool TurnOvered(ProInst ProInst);

        /// <summary>
        /// 流程转办
        /// </summary>
        bool TurnOvering(ProInst ProInst);
    }
}

namespace SuperMap.RealEstate.WorkFlow.Instance.Business
{
    /// <summary>
    /// 工作流引擎的流程实例（WORKFLOW_INSTANCE.T_PROINST）
    /// </summary>
    public class ProInst : BusinessObject<ProInst>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProInst(Transaction transaction)
            : base(transaction, "WORKFLOW_INSTANCE.T_PROINST", "PROINST_ID")
        {
        }

        /// <summary>
        /// 流程实例编号
        /// </summary>
        public int? ProInst_ID { get { return GetValue<int?>("PROINST_ID"); } set { SetValue("PROINST_ID", value); } }

        /// <summary>
        /// 流程定义名称
        /// </summary>
        public string ProDef_Name { get { return GetValue<string>("PRODEF_NAME"); } set { SetValue("PRODEF_NAME", value); } }

        /// <summary>
        /// 业务类型
        /// </summary>
        public int? Operation_Type_BaseValue { get { return GetValue<int?>("OPERATION_TYPE_BASEVALUE"); } set { SetValue("OPERATION_TYPE_BASEVALUE", value); } }
    }
}
