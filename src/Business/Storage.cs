using System;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.HighWay.Storage.Business
{
    /// <summary>
    /// 高速流程实例（HIGHWAY_STORAGE.T_HIGHWAYPROINST）
    /// </summary>
    public class HIGHWAYPROINST : BusinessObject<HIGHWAYPROINST>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HIGHWAYPROINST(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_HIGHWAYPROINST", "HIGHWAYPROINST_ID")
        {
        }

        /// <summary>
        /// 高速流程实例编号
        /// </summary>
        public int? HIGHWAYPROINST_ID { get { return GetValue<int?>("HIGHWAYPROINST_ID"); } set { SetValue("HIGHWAYPROINST_ID", value); } }
    }

    /// <summary>
    /// 审批表（HIGHWAY_STORAGE.T_APPROVED）
    /// </summary>
    public class APPROVED : BusinessObject<APPROVED>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public APPROVED(Transaction transaction)
            : base(transaction, "HIGHWAY_STORAGE.T_APPROVED", "APPROVED_ID")
        {
        }

        /// <summary>
        /// 审批表编号
        /// </summary>
        public int? APPROVED_ID { get { return GetValue<int?>("APPROVED_ID"); } set { SetValue("APPROVED_ID", value); } }
    }

    /// <summary>
    /// 合同（HIGHWAY_STORAGE.T_PROINSTCOMPACT）
    /// </summary>
    public class PROINSTCOMPACT : BusinessObject<PROINSTCOMPACT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PROINSTCOMPACT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_PROINSTCOMPACT", "PROINSTCOMPACT_ID")
        {
        }
    }

    /// <summary>
    /// 会签（HIGHWAY_STORAGE.T_JOINTLYSIGN）
    /// </summary>
    public class JOINTLYSIGN : BusinessObject<JOINTLYSIGN>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JOINTLYSIGN(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_JOINTLYSIGN", "JOINTLYSIGN_ID")
        {
        }
    }

    /// <summary>
    /// 附件（HIGHWAY_STORAGE.T_ATTACHMENT）
    /// </summary>
    public class ATTACHMENT : BusinessObject<ATTACHMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ATTACHMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_ATTACHMENT", "ATTACHMENT_ID")
        {
        }

        /// <summary>
        /// 附件编号
        /// </summary>
        public int? ATTACHMENT_ID { get { return GetValue<int?>("ATTACHMENT_ID"); } set { SetValue("ATTACHMENT_ID", value); } }
    }

    /// <summary>
    /// 环节处理意见（HIGHWAY_STORAGE.T_ACTINSTOPINION）
    /// </summary>
    public class ACTINSTOPINION : BusinessObject<ACTINSTOPINION>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ACTINSTOPINION(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_ACTINSTOPINION", "ACTINSTOPINION_ID")
        {
        }
    }

    /// <summary>
    /// 户籍信息（HIGHWAY_STORAGE.T_MNANGEMENT）
    /// </summary>
    public class MNANGEMENT : BusinessObject<MNANGEMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MNANGEMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_MNANGEMENT", "MNANGEMENT_ID")
        {
        }
    }

    /// <summary>
    /// 标段（HIGHWAY_STORAGE.T_TENDER）
    /// </summary>
    public class TENDER : BusinessObject<TENDER>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TENDER(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_TENDER", "TENDER_ID")
        {
        }
    }

    /// <summary>
    /// 受理单（HIGHWAY_STORAGE.T_INITIATION_DOCUMENT）
    /// </summary>
    public class INITIATION_DOCUMENT : BusinessObject<INITIATION_DOCUMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public INITIATION_DOCUMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_INITIATION_DOCUMENT", "INITIATION_DOCUMENT_ID")
        {
        }
    }

    /// <summary>
    /// 收件单（HIGHWAY_STORAGE.T_RECEIPTDOCUMENT）
    /// </summary>
    public class RECEIPTDOCUMENT : BusinessObject<RECEIPTDOCUMENT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RECEIPTDOCUMENT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_RECEIPTDOCUMENT", "RECEIPTDOCUMENT_ID")
        {
        }
    }

    /// <summary>
    /// 报销单（HIGHWAY_STORAGE.T_EXPENSEBILL）
    /// </summary>
    public class EXPENSEBILL : BusinessObject<EXPENSEBILL>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EXPENSEBILL(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_EXPENSEBILL", "EXPENSEBILL_ID")
        {
        }

        /// <summary>
        /// 报销单编号
        /// </summary>
        public int? EXPENSEBILL_ID { get { return GetValue<int?>("EXPENSEBILL_ID"); } set { SetValue("EXPENSEBILL_ID", value); } }

        /// <summary>
        /// 报销单类型
        /// </summary>
        public int? EXPENSEBILL_TYPE { get { return GetValue<int?>("EXPENSEBILL_TYPE"); } set { SetValue("EXPENSEBILL_TYPE", value); } }

        /// <summary>
        /// 报销总金额
        /// </summary>
        public double? EXPENSEBILL_TOTALAMOUNT { get { return GetValue<double?>("EXPENSEBILL_TOTALAMOUNT"); } set { SetValue("EXPENSEBILL_TOTALAMOUNT", value); } }

        /// <summary>
        /// 支付金额
        /// </summary>
        public double? PAYMENT_LOWER { get { return GetValue<double?>("PAYMENT_LOWER"); } set { SetValue("PAYMENT_LOWER", value); } }
    }

    /// <summary>
    /// 报销单明细（HIGHWAY_STORAGE.T_EXPENSEDETAIL）
    /// </summary>
    public class EXPENSEDETAIL : BusinessObject<EXPENSEDETAIL>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EXPENSEDETAIL(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_EXPENSEDETAIL", "EXPENSEDETAIL_ID")
        {
        }

        /// <summary>
        /// 报销单明细编号
        /// </summary>
        public int? EXPENSEDETAIL_ID { get { return GetValue<int?>("EXPENSEDETAIL_ID"); } set { SetValue("EXPENSEDETAIL_ID", value); } }
    }

    /// <summary>
    /// 用资申请单（HIGHWAY_STORAGE.T_FUNDAPPLY）
    /// </summary>
    public class FUNDAPPLY : BusinessObject<FUNDAPPLY>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FUNDAPPLY(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_FUNDAPPLY", "FUNDAPPLY_ID")
        {
        }

        /// <summary>
        /// 用资申请单编号
        /// </summary>
        public int? FUNDAPPLY_ID { get { return GetValue<int?>("FUNDAPPLY_ID"); } set { SetValue("FUNDAPPLY_ID", value); } }
    }

    /// <summary>
    /// 补充台账（HIGHWAY_STORAGE.T_SUPPLYACCOUNT）
    /// </summary>
    public class SUPPLYACCOUNT : BusinessObject<SUPPLYACCOUNT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SUPPLYACCOUNT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_SUPPLYACCOUNT", "SUPPLYACCOUNT_ID")
        {
        }
    }

    /// <summary>
    /// 合同商户（HIGHWAY_STORAGE.T_COMPACTMERCHANT）
    /// </summary>
    public class COMPACTMERCHANT : BusinessObject<COMPACTMERCHANT>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public COMPACTMERCHANT(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_COMPACTMERCHANT", "COMPACTMERCHANT_ID")
        {
        }
    }

    /// <summary>
    /// 档案（HIGHWAY_STORAGE.T_ARCHIVES）
    /// </summary>
    public class ARCHIVES : BusinessObject<ARCHIVES>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ARCHIVES(ProInst proInst)
            : base(proInst, "HIGHWAY_STORAGE.T_ARCHIVES", "ARCHIVES_ID")
        {
        }

        /// <summary>
        /// 高速流程实例编号
        /// </summary>
        public int? HIGHWAYPROINST_ID { get { return GetValue<int?>("HIGHWAYPROINST_ID"); } set { SetValue("HIGHWAYPROINST_ID", value); } }

        /// <summary>
        /// 档案名称
        /// </summary>
        public string ARCHIVES_NAME { get { return GetValue<string>("ARCHIVES_NAME"); } set { SetValue("ARCHIVES_NAME", value); } }

        /// <summary>
        /// 档案类型
        /// </summary>
        public int? ARCHIVES_TYPE { get { return GetValue<int?>("ARCHIVES_TYPE"); } set { SetValue("ARCHIVES_TYPE", value); } }

        /// <summary>
        /// 建档时间
        /// </summary>
        public DateTime? ARCHIVES_CREATEDATE { get { return GetValue<DateTime?>("ARCHIVES_CREATEDATE"); } set { SetValue("ARCHIVES_CREATEDATE", value); } }

        /// <summary>
        /// 建档人员
        /// </summary>
        public string ARCHIVES_STAFF { get { return GetValue<string>("ARCHIVES_STAFF"); } set { SetValue("ARCHIVES_STAFF", value); } }
    }
}
