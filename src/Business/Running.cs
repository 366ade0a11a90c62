/*
 * Maps tables of the HIGHWAY_RUNNING schema to business objects. Each class passes its table and
 * key column to the base class, and each column property reads or writes one column by name
 * through GetValue and SetValue. Most classes are built from a ProInst, while HIGHWAYPROINST, and
 * APPROVED through one of its two constructors, take a Transaction directly. HIGHWAYPROINST
 * reaches its approval rows through ApprovedCollection, which queries T_APPROVED by the instance's
 * own HIGHWAYPROINST_ID. The ProInst_100100 plugin reads ATTACHMENT and ACTINSTOPINION rows from
 * here and then either deletes them or copies them into the same-named classes of the storage
 * schema.
 */
using System.Collections.Generic;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.HighWay.Running.Business
{
    /// <summary>
    /// 高速流程实例（HIGHWAY_RUNNING.T_HIGHWAYPROINST）
    /// </summary>
    public class HIGHWAYPROINST : BusinessObject<HIGHWAYPROINST>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HIGHWAYPROINST(Transaction transaction)
            : base(transaction, "HIGHWAY_RUNNING.T_HIGHWAYPROINST", "HIGHWAYPROINST_ID")
        {
        }

        /// <summary>
        /// 高速流程实例编号
        /// </summary>
        public int? HIGHWAYPROINST_ID { get { return GetValue<int?>("HIGHWAYPROINST_ID"); } set { SetValue("HIGHWAYPROINST_ID", value); } }

        /// <summary>
        /// 办理人员
        /// </summary>
        public string Staff_Name { get { return GetValue<string>("STAFF_NAME"); } set { SetValue("STAFF_NAME", value); } }

        /// <summary>
        /// 工作流流程实例编号
        /// </summary>
        public int? Proinst_ID { get { return GetValue<int?>("PROINST_ID"); } set { SetValue("PROINST_ID", value); } }

        /// <summary>
        /// 本流程实例的审批表
        /// </summary>
        public List<APPROVED> ApprovedCollection
        {
            // Every read builds a fresh APPROVED on this object's Transaction and runs a new
            // query, so nothing is cached. Two reads query twice, and each sees rows changed
            // earlier in the same transaction.
            get
            {
                // The key goes in as a parameter named HIGHWAYPROINST_ID to match
                // @HIGHWAYPROINST_ID in the clause. When this instance's HIGHWAYPROINST_ID is
                // still null and is sent as SQL NULL, the test "= NULL" is never true, so the list
                // comes back empty.
                return new APPROVED(Transaction).FillCollection("WHERE HIGHWAYPROINST_ID = @HIGHWAYPROINST_ID",
                    new Dictionary<string, object> { { "HIGHWAYPROINST_ID", HIGHWAYPROINST_ID } });
            }
        }
    }

    /// <summary>
    /// 审批表（HIGHWAY_RUNNING.T_APPROVED）
    /// </summary>
    public class APPROVED : BusinessObject<APPROVED>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public APPROVED(Transaction transaction)
            : base(transaction, "HIGHWAY_RUNNING.T_APPROVED", "APPROVED_ID")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public APPROVED(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_APPROVED", "APPROVED_ID")
        {
        }

        /// <summary>
        /// 审批表编号
        /// </summary>
        public int? APPROVED_ID { get { return GetValue<int?>("APPROVED_ID"); } set { SetValue("APPROVED_ID", value); } }

        /// <summary>
        /// 审批类型
        /// </summary>
        public int? Approved_Type { get { return GetValue<int?>("APPROVED_TYPE"); } set { SetValue("APPROVED_TYPE", value); } }

        /// <summary>
        /// 审批人员
        /// </summary>
        public string Approved_Staff { get { return GetValue<string>("APPROVED_STAFF"); } set { SetValue("APPROVED_STAFF", value); } }
    }

    /// <summary>
    /// 合同（HIGHWAY_RUNNING.T_PROINSTCOMPACT）
    /// </summary>
    public class PROINSTCOMPACT : BusinessObject<PROINSTCOMPACT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PROINSTCOMPACT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_PROINSTCOMPACT", "PROINSTCOMPACT_ID")
        {
        }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string COMPACT_CODE { get { return GetValue<string>("COMPACT_CODE"); } set { SetValue("COMPACT_CODE", value); } }
    }

    /// <summary>
    /// 会签（HIGHWAY_RUNNING.T_JOINTLYSIGN）
    /// </summary>
    public class JOINTLYSIGN : BusinessObject<JOINTLYSIGN>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JOINTLYSIGN(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_JOINTLYSIGN", "JOINTLYSIGN_ID")
        {
        }
    }

    /// <summary>
    /// 附件（HIGHWAY_RUNNING.T_ATTACHMENT）
    /// </summary>
    public class ATTACHMENT : BusinessObject<ATTACHMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ATTACHMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_ATTACHMENT", "ATTACHMENT_ID")
        {
        }

        /// <summary>
        /// 附件编号
        /// </summary>
        public int? ATTACHMENT_ID { get { return GetValue<int?>("ATTACHMENT_ID"); } set { SetValue("ATTACHMENT_ID", value); } }

        /// <summary>
        /// 附件文件名
        /// </summary>
        public string ATTACHMENT_NAME { get { return GetValue<string>("ATTACHMENT_NAME"); } set { SetValue("ATTACHMENT_NAME", value); } }
    }

    /// <summary>
    /// 环节处理意见（HIGHWAY_RUNNING.T_ACTINSTOPINION）
    /// </summary>
    public class ACTINSTOPINION : BusinessObject<ACTINSTOPINION>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ACTINSTOPINION(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_ACTINSTOPINION", "ACTINSTOPINION_ID")
        {
        }
    }

    /// <summary>
    /// 户籍信息（HIGHWAY_RUNNING.T_MNANGEMENT）
    /// </summary>
    public class MNANGEMENT : BusinessObject<MNANGEMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MNANGEMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_MNANGEMENT", "MNANGEMENT_ID")
        {
        }

        /// <summary>
        /// 户籍信息编号
        /// </summary>
        public int? MNANGEMENT_ID { get { return GetValue<int?>("MNANGEMENT_ID"); } set { SetValue("MNANGEMENT_ID", value); } }
    }

    /// <summary>
    /// 标段（HIGHWAY_RUNNING.T_TENDER）
    /// </summary>
    public class TENDER : BusinessObject<TENDER>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TENDER(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_TENDER", "TENDER_ID")
        {
        }
    }

    /// <summary>
    /// 受理单（HIGHWAY_RUNNING.T_INITIATION_DOCUMENT）
    /// </summary>
    public class INITIATION_DOCUMENT : BusinessObject<INITIATION_DOCUMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public INITIATION_DOCUMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_INITIATION_DOCUMENT", "INITIATION_DOCUMENT_ID")
        {
        }
    }

    /// <summary>
    /// 收件单（HIGHWAY_RUNNING.T_RECEIPTDOCUMENT）
    /// </summary>
    public class RECEIPTDOCUMENT : BusinessObject<RECEIPTDOCUMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RECEIPTDOCUMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_RECEIPTDOCUMENT", "RECEIPTDOCUMENT_ID")
        {
        }
    }

    /// <summary>
    /// 报销单（HIGHWAY_RUNNING.T_EXPENSEBILL）
    /// </summary>
    public class EXPENSEBILL : BusinessObject<EXPENSEBILL>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EXPENSEBILL(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_EXPENSEBILL", "EXPENSEBILL_ID")
        {
        }

        /// <summary>
        /// 报销单编号
        /// </summary>
        public int? EXPENSEBILL_ID { get { return GetValue<int?>("EXPENSEBILL_ID"); } set { SetValue("EXPENSEBILL_ID", value); } }

        /// <summary>
        /// 申请人
        /// </summary>
        public string APPLY_STAFF { get { return GetValue<string>("APPLY_STAFF"); } set { SetValue("APPLY_STAFF", value); } }

        /// <summary>
        /// 部门负责人
        /// </summary>
        public string DEPARTMENT_HEAD { get { return GetValue<string>("DEPARTMENT_HEAD"); } set { SetValue("DEPARTMENT_HEAD", value); } }

        /// <summary>
        /// 财务人员
        /// </summary>
        public string FINANCE_STAFF { get { return GetValue<string>("FINANCE_STAFF"); } set { SetValue("FINANCE_STAFF", value); } }

        /// <summary>
        /// 驻点经理
        /// </summary>
        public string STAGNATE_MANAGER { get { return GetValue<string>("STAGNATE_MANAGER"); } set { SetValue("STAGNATE_MANAGER", value); } }

        /// <summary>
        /// 服务区经理
        /// </summary>
        public string SERVERPART_MANAGER { get { return GetValue<string>("SERVERPART_MANAGER"); } set { SetValue("SERVERPART_MANAGER", value); } }
    }

    /// <summary>
    /// 报销单明细（HIGHWAY_RUNNING.T_EXPENSEDETAIL）
    /// </summary>
    public class EXPENSEDETAIL : BusinessObject<EXPENSEDETAIL>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EXPENSEDETAIL(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_EXPENSEDETAIL", "EXPENSEDETAIL_ID")
        {
        }

        /// <summary>
        /// 报销单明细编号
        /// </summary>
        public int? EXPENSEDETAIL_ID { get { return GetValue<int?>("EXPENSEDETAIL_ID"); } set { SetValue("EXPENSEDETAIL_ID", value); } }
    }

    /// <summary>
    /// 用资申请单（HIGHWAY_RUNNING.T_FUNDAPPLY）
    /// </summary>
    public class FUNDAPPLY : BusinessObject<FUNDAPPLY>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FUNDAPPLY(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_FUNDAPPLY", "FUNDAPPLY_ID")
        {
        }

        /// <summary>
        /// 用资申请单编号
        /// </summary>
        public int? FUNDAPPLY_ID { get { return GetValue<int?>("FUNDAPPLY_ID"); } set { SetValue("FUNDAPPLY_ID", value); } }
    }

    /// <summary>
    /// 补充台账（HIGHWAY_RUNNING.T_SUPPLYACCOUNT）
    /// </summary>
    public class SUPPLYACCOUNT : BusinessObject<SUPPLYACCOUNT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SUPPLYACCOUNT(ProInst proInst)
            : base(proInst, "HIGHWAY_RUNNING.T_SUPPLYACCOUNT", "SUPPLYACCOUNT_ID")
        {
        }
    }
}
