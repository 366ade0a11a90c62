/*
 * Drives each plugin operation through HighWayHost's Program.Run, as the engine would, for
 * instance 1 and its case 10. Handlers gives one row per handler class, with the tables its type
 * owns and the upload folder it cleans, and Types adds the types that share a handler. The
 * theories seed those tables and expect three outcomes: end removes them from HIGHWAY_RUNNING,
 * store copies them into HIGHWAY_STORAGE while keeping the running rows, and delete removes them
 * and the uploaded file. The facts cover single rules: linked rows in other schemas, replacement
 * of archived rows, step events, unconfigured types, missing case rows and the helper that finds
 * the case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SuperMap.RealEstate.HighWay.Plugins;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using Xunit;

namespace HighWay.Plugins.Tests
{
    /// <summary>
    /// 各项工作经启动程序 HighWayHost 运行，和引擎调用插件时一样
    /// </summary>
    public class JobTests : CaseTest
    {
        /// <summary>
        /// These are shared table sets; in Expense the bill comes before its detail, which SeedRows
        /// ties to bill 1.
        /// </summary>
        private static readonly string[] Plain = { "T_ATTACHMENT", "T_ACTINSTOPINION" };
        private static readonly string[] Compact = { "T_PROINSTCOMPACT", "T_JOINTLYSIGN", "T_ATTACHMENT", "T_ACTINSTOPINION" };
        private static readonly string[] Household = { "T_MNANGEMENT", "T_JOINTLYSIGN", "T_ATTACHMENT", "T_ACTINSTOPINION" };
        private static readonly string[] Expense = { "T_EXPENSEBILL", "T_EXPENSEDETAIL", "T_FUNDAPPLY", "T_ATTACHMENT" };
        private static readonly string[] Initiation = { "T_INITIATION_DOCUMENT", "T_JOINTLYSIGN", "T_ATTACHMENT", "T_ACTINSTOPINION" };
        private static readonly string[] Receipt = { "T_RECEIPTDOCUMENT", "T_JOINTLYSIGN", "T_ATTACHMENT", "T_ACTINSTOPINION" };

        /// <summary>
        /// 每个处理类一行：业务类型、它的表、删除时清理附件文件的目录
        /// </summary>
        public static IEnumerable<object[]> Handlers()
        {
            // Each row holds a type, the tables to seed and an upload folder; a null folder means
            // the delete test checks no file.
            yield return new object[] { 100100, Plain, "Document" };
            yield return new object[] { 100200, Plain, "Document" };
            yield return new object[] { 310000, Compact, "CompactFile" };
            // The same as Compact, but without T_JOINTLYSIGN.
            yield return new object[] { 310010, new[] { "T_PROINSTCOMPACT", "T_ATTACHMENT", "T_ACTINSTOPINION" }, "CompactFile" };
            yield return new object[] { 320000, Household, "CompactFile" };
            yield return new object[] { 350100, new[] { "T_TENDER", "T_ATTACHMENT" }, null };
            yield return new object[] { 350200, new[] { "T_TENDER", "T_JOINTLYSIGN", "T_ATTACHMENT" }, null };
            yield return new object[] { 350300, new[] { "T_TENDER", "T_ATTACHMENT" }, null };
            yield return new object[] { 400100, Expense, "Document" };
            yield return new object[] { 600001, Initiation, "Document" };
            yield return new object[] { 600002, Receipt, "Document" };
            yield return new object[] { 600003, Initiation, "Document" };
            yield return new object[] { 600004, Initiation, "Document" };
            yield return new object[] { 600005, Receipt, "Document" };
            yield return new object[] { 600006, Receipt, "Document" };
            yield return new object[] { 900100, new[] { "T_SUPPLYACCOUNT", "T_ACTINSTOPINION" }, null };
        }

        /// <summary>
        /// 每个业务类型，共用处理类的类型也在内
        /// </summary>
        public static IEnumerable<object[]> Types()
        {
            // Only the end theory takes these extra types; store and delete run on Handlers alone.
            return Handlers().Concat(new[]
            {
                new object[] { 100201, Plain, "Document" },
                new object[] { 320100, Household, "CompactFile" },
                new object[] { 320200, Household, "CompactFile" },
            });
        }

        [Theory]
        [MemberData(nameof(Types))]
        public void EndDeletesApprovalsRowsAndCase(int type, string[] tables, string folder)
        {
            SeedCase(type);
            SeedRows(tables);

            Run("end", true);

            // Besides the seeded tables, the approval and the case row must also be gone; the
            // T_PROINST row is not checked.
            foreach (string table in tables.Concat(new[] { "T_APPROVED", "T_HIGHWAYPROINST" }))
            {
                Assert.Equal(0, Count("HIGHWAY_RUNNING." + table));
            }
        }

        [Theory]
        [MemberData(nameof(Handlers))]
        public void StoreCopiesApprovalsRowsAndCaseAndKeepsThem(int type, string[] tables, string folder)
        {
            SeedCase(type);
            SeedRows(tables);

            Run("store", true);

            // There must be one row in each schema, so store copies each row once and leaves the
            // running row in place.
            foreach (string table in tables.Concat(new[] { "T_APPROVED", "T_HIGHWAYPROINST" }))
            {
                Assert.Equal(1, Count("HIGHWAY_STORAGE." + table));
                Assert.Equal(1, Count("HIGHWAY_RUNNING." + table));
            }
        }

        [Theory]
        [MemberData(nameof(Handlers))]
        public void DeleteRemovesRowsCaseAndUploadedFile(int type, string[] tables, string folder)
        {
            SeedCase(type);
            SeedRows(tables);
            // The file is made before the run so that its removal can be checked.
            string file = folder == null ? null : UploadedFile(folder);

            Run("delete", true);

            foreach (string table in tables.Concat(new[] { "T_APPROVED", "T_HIGHWAYPROINST" }))
            {
                Assert.Equal(0, Count("HIGHWAY_RUNNING." + table));
            }
            Assert.True(file == null || !File.Exists(file));
        }

        /// <summary>
        /// Rows tied to case 10 but kept in storage or history, or, for 320000, a relation row
        /// naming T_MNANGEMENT row 7 in running, must be removed by delete.
        /// </summary>
        [Theory]
        [InlineData(310000, "INSERT INTO HIGHWAY_STORAGE.T_COMPACTMERCHANT VALUES (1, 10)", "HIGHWAY_STORAGE.T_COMPACTMERCHANT")]
        [InlineData(320000, "INSERT INTO HIGHWAY_RUNNING.T_MNANGEMENT VALUES (7, 10);"
            + "INSERT INTO HIGHWAY_STORAGE.T_RELATIONTABLES (FORMATTABLE_ID, FORMATTABLE_NAME, FORMATUSER_NAME) VALUES (7, 'T_MNANGEMENT', 'HIGHWAY_STORAGE')",
            "HIGHWAY_STORAGE.T_RELATIONTABLES")]
        [InlineData(900100, "INSERT INTO HIGHWAY_HISTORY.T_SUPPLYACCOUNT VALUES (1, 10)", "HIGHWAY_HISTORY.T_SUPPLYACCOUNT")]
        public void DeleteRemovesLinkedRowsOutsideTheRunningStore(int type, string seed, string table)
        {
            SeedCase(type);
            Execute(seed);

            Run("delete", true);

            Assert.Equal(0, Count(table));
        }

        [Fact]
        public void DeleteWithMissingFileStillDeletesAttachment()
        {
            SeedCase(600003);
            // The attachment row names f.txt, but no file is written, so delete must not fail on
            // the missing file.
            SeedRows(new[] { "T_ATTACHMENT" });

            Run("delete", true);

            Assert.Equal(0, Count("HIGHWAY_RUNNING.T_ATTACHMENT"));
        }

        [Fact]
        public void StoreReplacesApprovalArchivedBefore()
        {
            SeedCase(600003);
            // An archived approval has the same id and the staff 旧; after store, one row remains,
            // holding 李四 from the running row.
            Execute("INSERT INTO HIGHWAY_STORAGE.T_APPROVED VALUES (1, 10, 1010, '旧')");

            Run("store", true);

            Assert.Equal(1, Count("HIGHWAY_STORAGE.T_APPROVED"));
            Assert.Equal("李四", Scalar("SELECT APPROVED_STAFF FROM HIGHWAY_STORAGE.T_APPROVED"));
        }

        [Theory]
        [InlineData("overruled")]
        [InlineData("overruling")]
        [InlineData("transfered")]
        [InlineData("transferring")]
        [InlineData("turnovered")]
        [InlineData("turnovering")]
        public void StepEventsLetTheStepGoAhead(string operation)
        {
            // Only the case is seeded; each step event must still return true.
            SeedCase(600003);

            Run(operation, true);
        }

        [Fact]
        public void UnknownTypeThrowsAndRollsBack()
        {
            // Type 123456 has no handler; the approval count staying at 1 shows the run deleted
            // nothing.
            SeedCase(123456);

            Assert.Equal("Plugins尚未配置", Run("end", false));
            Assert.Equal(1, Count("HIGHWAY_RUNNING.T_APPROVED"));
        }

        [Fact]
        public void CaseWithoutHighWayRowThrows()
        {
            // Instance 1 exists but has no case row in HIGHWAY_RUNNING.
            Execute("INSERT INTO WORKFLOW_INSTANCE.T_PROINST VALUES (1, '流程', 600003)");

            Assert.Equal("无法获取ProInst实例对象！", Run("store", false));
        }

        [Fact]
        public void HandlerWithoutCaseRowReturnsFalse()
        {
            // The ProInst has no id and the handler is built with null; every operation must
            // return false with the same message.
            ProInst proInst = new ProInst(new Transaction());
            ProInst_310000 handler = new ProInst_310000(null);
            string end, store, delete;

            Assert.False(handler.EndProcess(proInst, out end));
            Assert.False(handler.PutInStorage(proInst, out store));
            Assert.False(handler.DeleteProcess(proInst, out delete));
            Assert.All(new[] { end, store, delete }, message => Assert.Equal("当前流程不存在", message));
        }

        [Fact]
        public void GetPropertyProinstFindsCaseRowOrThrows()
        {
            SeedCase(600003);
            Transaction transaction = new Transaction();
            ProInst found = new ProInst(transaction) { ProInst_ID = 1 };
            ProInst missing = new ProInst(transaction) { ProInst_ID = 2 };

            // Instance 1 finds case 10; instance 2 has no case and throws.
            Assert.Equal(10, ProInstHelper.GetPropertyProinst(found).HIGHWAYPROINST_ID);
            Assert.Equal("无法获取ProInst实例对象！", Assert.Throws<Exception>(() => ProInstHelper.GetPropertyProinst(missing)).Message);
            // Closes the connection that the stub Transaction opened on its first command; it does
            // nothing if none was opened.
            transaction.Rollback();
        }
    }
}
