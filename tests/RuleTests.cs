/*
 * Checks two store rules against hand-made archives: contract numbering for type 310000, chosen by
 * process name, and the filling, totalling and archiving of the expense bill for type 400100.
 * Rewritten values are checked in both HIGHWAY_STORAGE and HIGHWAY_RUNNING.
 */
using System;
using Xunit;

namespace HighWay.Plugins.Tests
{
    /// <summary>
    /// 归档时 310000 的合同编号和 400100 的报销单规则
    /// </summary>
    public class RuleTests : CaseTest
    {
        /// <summary>
        /// {0} is filled with the current year. A 加油站租赁 process after archived code …0012 expects
        /// 0013, or 0001 with no archive. A 【广告】 process after 9 and 10 expects 11, a numeric
        /// maximum, or 1 with no archive. Any other name keeps C-1.
        /// </summary>
        [Theory]
        [InlineData("加油站租赁", "高速石油{0}0012", "高速石油{0}0013")]
        [InlineData("加油站租赁", null, "高速石油{0}0001")]
        [InlineData("【广告】发布", "9|10", "11")]
        [InlineData("【广告】发布", null, "1")]
        [InlineData("房屋租赁", "C-9", "C-1")]
        public void StoreNumbersContractByProcessName(string prodefName, string archivedCode, string expected)
        {
            SeedCase(310000, prodefName);
            Execute("INSERT INTO HIGHWAY_RUNNING.T_PROINSTCOMPACT VALUES (1, 10, 'C-1')");
            if (archivedCode != null)
            {
                // Archived codes hang off instance 2, which has the same process name, through
                // storage case 20, with ids from 2 so that none clashes with running row 1.
                Execute("INSERT INTO WORKFLOW_INSTANCE.T_PROINST VALUES (2, @name, 310000);"
                    + "INSERT INTO HIGHWAY_STORAGE.T_HIGHWAYPROINST VALUES (20, 2, '');", "@name", prodefName);
                string[] codes = string.Format(archivedCode, DateTime.Now.Year).Split('|');
                for (int i = 0; i < codes.Length; i++)
                {
                    Execute("INSERT INTO HIGHWAY_STORAGE.T_PROINSTCOMPACT VALUES (@id, 20, @code)", "@id", i + 2, "@code", codes[i]);
                }
            }

            Run("store", true);

            // The new code must land in both the archived copy and the running row.
            expected = string.Format(expected, DateTime.Now.Year);
            Assert.Equal(expected, Scalar("SELECT COMPACT_CODE FROM HIGHWAY_STORAGE.T_PROINSTCOMPACT WHERE PROINSTCOMPACT_ID = 1"));
            Assert.Equal(expected, Scalar("SELECT COMPACT_CODE FROM HIGHWAY_RUNNING.T_PROINSTCOMPACT"));
        }

        [Theory]
        [InlineData(2000, "王五【财务】", "王五", 500.0)]
        [InlineData(1000, "", "李四", 176.0)]
        public void StoreFillsEmptyApproversTotalsAndArchives(int billType, string staffName, string applicant, double total)
        {
            SeedCase(400100, "报销", staffName);
            // The expected approvers keep the seeded 部长, take 丙 from the first 1030 row rather
            // than 己, then 丁 and 戊, and leave 乙 unused.
            Execute("INSERT INTO HIGHWAY_RUNNING.T_APPROVED VALUES (2, 10, 1020, '乙'), (3, 10, 1030, '丙'), (4, 10, 1040, '丁'), (5, 10, 1050, '戊'), (6, 10, 1030, '己');"
                + "INSERT INTO HIGHWAY_RUNNING.T_EXPENSEBILL (EXPENSEBILL_ID, HIGHWAYPROINST_ID, EXPENSEBILL_TYPE, PAYMENT_LOWER, DEPARTMENT_HEAD) VALUES (1, 10, @type, 500, '部长');"
                + "INSERT INTO HIGHWAY_RUNNING.T_EXPENSEDETAIL VALUES (1, 1, 100, 20, NULL, 5), (2, 1, 50, NULL, 1, NULL)", "@type", billType);

            Run("store", true);

            string approvers = "CONCAT_WS('|', APPLY_STAFF, DEPARTMENT_HEAD, FINANCE_STAFF, STAGNATE_MANAGER, SERVERPART_MANAGER) FROM HIGHWAY_";
            // With bill type 2000 the applicant is the case staff without the bracketed part; with
            // type 1000 and an empty staff name it is 李四 from approval 1.
            Assert.Equal(applicant + "|部长|丙|丁|戊", Scalar("SELECT " + approvers + "RUNNING.T_EXPENSEBILL"));
            Assert.Equal(applicant + "|部长|丙|丁|戊", Scalar("SELECT " + approvers + "STORAGE.T_EXPENSEBILL"));
            // Type 1000 expects 100+20+5+50+1 = 176, the non-null detail values; type 2000 expects
            // 500, the bill's PAYMENT_LOWER.
            Assert.Equal(total, Convert.ToDouble(Scalar("SELECT EXPENSEBILL_TOTALAMOUNT FROM HIGHWAY_STORAGE.T_EXPENSEBILL")));
            Assert.Equal(2, Count("HIGHWAY_STORAGE.T_EXPENSEDETAIL"));
            Assert.Equal("10|报销审批档案|" + billType, Scalar("SELECT CONCAT_WS('|', HIGHWAYPROINST_ID, ARCHIVES_NAME, ARCHIVES_TYPE) FROM HIGHWAY_STORAGE.T_ARCHIVES"));
        }

        [Fact]
        public void StoreReplacesArchivedRowsWithTheSameId()
        {
            SeedCase(400100);
            SeedRows(new[] { "T_EXPENSEBILL", "T_EXPENSEDETAIL", "T_FUNDAPPLY", "T_ATTACHMENT" });
            Execute("INSERT INTO HIGHWAY_STORAGE.T_EXPENSEBILL (EXPENSEBILL_ID, HIGHWAYPROINST_ID, PAYMENT_LOWER) VALUES (1, 10, 99);"
                + "INSERT INTO HIGHWAY_STORAGE.T_EXPENSEDETAIL (EXPENSEDETAIL_ID, EXPENSEBILL_ID, BILL_AMOUNT) VALUES (1, 1, 99);"
                + "INSERT INTO HIGHWAY_STORAGE.T_FUNDAPPLY VALUES (1, 10);"
                + "INSERT INTO HIGHWAY_STORAGE.T_ATTACHMENT VALUES (1, 10, '旧.txt');"
                + "INSERT INTO HIGHWAY_STORAGE.T_HIGHWAYPROINST VALUES (10, 1, '旧')");

            Run("store", true);

            // The join gives one line only if each storage table keeps a single row, and that line
            // must hold the running values, not the old ones.
            Assert.Equal("5|3|王五【财务】|f.txt", Scalar("SELECT CONCAT_WS('|', B.PAYMENT_LOWER, D.BILL_AMOUNT, P.STAFF_NAME, A.ATTACHMENT_NAME) FROM HIGHWAY_STORAGE.T_EXPENSEBILL B,"
                + " HIGHWAY_STORAGE.T_EXPENSEDETAIL D, HIGHWAY_STORAGE.T_HIGHWAYPROINST P, HIGHWAY_STORAGE.T_ATTACHMENT A"));
        }
    }
}
