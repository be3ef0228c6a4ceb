/*
 * Loads the editable scenario data for one scenario name and version: routing resource rows from
 * spp_bor become Bor objects, and staffing rows from spp_boh become Boh objects. Both loaders
 * follow the same path. Each opens a transaction scope, creates a SyncPlanContext, translates the
 * query to SQL text, and then runs it. If the query fails, each logs the error with that SQL
 * through ReportLoadLog and returns an empty list.
 */
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;


namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// 负荷调整数据
        /// </summary>
        /// <param name="scenarioName"></param>
        /// <param name="scenarioVersion"></param>
        /// <returns></returns>
        public async Task<List<Bor>> LoadEditBorPackAsync(string scenarioName, string scenarioVersion)
        {
            using TransactionScope trans = GetTransactionScope();

            // The SQL text starts empty and is filled in only after the query has been built, so a
            // failure before ToQueryString is logged with an empty SQL string.
            string sql = string.Empty;
            // The context is created outside the try block, so a failure in CreateInstance or in
            // the cast to SyncPlanContext propagates to the caller instead of being logged and
            // swallowed.
            using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
            {
                // Only query building, SQL generation and execution are guarded here.
                try
                {
                    // Rows must match both the scenario name and the scenario version. During
                    // projection, a TactTime of zero or less is replaced with 1, so a stored 0 or
                    // -5 becomes 1 while 30 stays 30.
                    var borpackPath = context.spp_bor
                        .Where(b => b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion)
                        .Select(b => new Bor
                        {
                            PlantCode = b.PLANT_CODE,
                            RoutingCode = b.ROUTING_CODE,
                            OperationCode = b.OPERATION_CODE,
                            RoutingVer = b.ROUTING_VER,
                            ResourceCode = b.RESOURCE_CODE,
                            PrepareTime = b.PREPARE_TIME,
                            TactTime = b.TACT_TIME <= 0 ? 1 : b.TACT_TIME,
                            Priority = b.PRIORITY,
                            ItemQuantity = b.ITEM_QUANTITY,
                            TeardownTime = b.TEARDOWN_TIME,
                            OccupyMode = b.OCCUPY_MODE,
                            RequireCnt = b.REQUIRE_CNT,
                            BatchSize = b.BATCH_SIZE,
                            SubResourceCode = b.SUB_RESOURCE_CODE,
                            SubResource2Code = b.SUB_RESOURCE2_CODE,
                            NoAutoPlan = b.NO_AUTO_PLAN,
                            BorFactor01 = b.BOR_FACTOR01,
                            BorFactor02 = b.BOR_FACTOR02,
                            BorFactor03 = b.BOR_FACTOR03,
                            BorFactor04 = b.BOR_FACTOR04,
                            BorFactor05 = b.BOR_FACTOR05,
                            BorFactor06 = b.BOR_FACTOR06,
                            BorFactor07 = b.BOR_FACTOR07,
                            BorFactor08 = b.BOR_FACTOR08,
                            BorFactor09 = b.BOR_FACTOR09,
                            BorFactor10 = b.BOR_FACTOR10,
                        });

                    // 获取 SQL
                    sql = borpackPath.ToQueryString();

                    // 还原 ORM 数据实体
                    List<Bor> borpack = await borpackPath.ToListAsync();

                    // No matching rows give an empty list, the same result the failure path
                    // returns.
                    return borpack;
                }
                catch (Exception ex)
                {
                    // The SQL is captured before execution, so an error raised while running the
                    // query is logged with the exact statement that failed.
                    ReportLoadLog(ex, sql);
                    // Callers receive an empty list on failure and cannot tell it apart from a
                    // scenario with no rows.
                    return new();
                }
            }
        }

        /// <summary>
        /// 负荷调整数据
        /// </summary>
        /// <param name="scenarioName"></param>
        /// <param name="scenarioVersion"></param>
        /// <returns></returns>
        public async Task<List<Boh>> LoadEditBohPackAsync(string scenarioName, string scenarioVersion)
        {
            using TransactionScope trans = GetTransactionScope();

            // As in the Bor loader, this stays empty if the failure happens before the SQL is
            // generated.
            string sql = string.Empty;
            // Context creation sits outside the try block here too, so its errors reach the
            // caller.
            using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
            {
                try
                {
                    // Staffing counts and the elastic-time flag are copied unchanged. Unlike
                    // TactTime in the Bor loader, no value is adjusted.
                    var bohpackPath = context.spp_boh
                        .Where(b => b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion)
                        .Select(b => new Boh
                        {
                            RoutingCode = b.ROUTING_CODE,
                            RoutingVer = b.ROUTING_VER,
                            OperationCode = b.OPERATION_CODE,
                            DivisionCode = b.DIVISION_CODE,
                            ResourceCode = b.RESOURCE_CODE,
                            SkillCode = b.SKILL_CODE,
                            PlantCode = b.PLANT_CODE,
                            IsElasticTime = b.IS_ELASTIC_TIME,
                            PrepareManCnt = b.PREPARE_MAN_CNT,
                            ProcessManCnt = b.PROCESS_MAN_CNT,
                            TeardownManCnt = b.TEARDOWN_MAN_CNT,
                            ItemQuantity = b.ITEM_QUANTITY
                        });

                    // 获取 SQL
                    sql = bohpackPath.ToQueryString();

                    // 还原 ORM 数据实体
                    List<Boh> bohPack = await bohpackPath.ToListAsync();

                    // An empty list means no spp_boh rows exist for this scenario name and
                    // version.
                    return bohPack;
                }
                catch (Exception ex)
                {
                    // The logged SQL is the generated statement for this query, or empty if
                    // generation failed.
                    ReportLoadLog(ex, sql);
                    // Failure yields an empty list instead of an exception.
                    return new();
                }
            }
        }
    }
}
