/*
 * Three async loaders read one scenario's rows (name plus version) from a SyncPlanContext and
 * project each entity row into a plain model object. Each loader follows the same sequence: it
 * opens a transaction scope from GetTransactionScope, creates a context through CreateInstance
 * converted to DbType, renders the query's SQL text, and only then executes it. Any exception is
 * passed to ReportLoadLog along with whatever SQL text was captured, and an empty list is
 * returned. A caller therefore gets no exception, and cannot tell a failed load from a scenario
 * with no rows.
 */
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using DevExpress.XtraEditors;
using HardwareInformation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using NLog;
using Pomelo.EntityFrameworkCore.MySql.Query.Expressions.Internal;
using SyncPlanLite.model.codefirst;
using System.Security.Principal;
using System.Transactions;
using Microsoft.Extensions.Logging;
using SyncPlanLite.entity;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// 成品库存趋势数据
        /// </summary>
        /// <param name="scenarioName">场景名称</param>
        /// <param name="scenarioVersion">场景版本</param>
        /// <param name="isDisplayUncritical">是否显示非关键零部件数据</param>
        public async Task<List<InventoryTrend>> LoadInventoryTrend(string scenarioName, string scenarioVersion, bool isDisplayUncritical)
        {
            // The using declaration keeps the scope alive until the method returns, which is after
            // the awaited query has finished, not when the try block is entered.
            using var transaction = GetTransactionScope();
            // The text stays empty if CreateInstance or the cast throws before ToQueryString runs,
            // so the log then carries no SQL.
            var sql = string.Empty;
            try
            {
                using SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                // Without isDisplayUncritical only rows of the scenario's critical items come back.
                // Rows are ordered by item code and then start time, so each item's trend points
                // arrive grouped and in time order.
                var query = context.spp_inventory_trend.Where(i => i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion
                        && (isDisplayUncritical || context.spp_item.Any(item => item.SCENARIO_NAME == i.SCENARIO_NAME && item.SCENARIO_VERSION == i.SCENARIO_VERSION && item.ITEM_CODE == i.ITEM_CODE && item.IS_CRITICAL)))
                    .OrderBy(i => i.ITEM_CODE).ThenBy(i => i.START_TIME) 
                    .Select(i => new InventoryTrend { 
                        PlantCode = i.PLANT_CODE,
                        ItemCode = i.ITEM_CODE,
                        StartTime = i.START_TIME,
                        Quantity = i.QUANTITY
                    });
                // ToQueryString only renders the SQL and does not run it, so the text is already
                // captured if ToListAsync fails.
                sql = query.ToQueryString();
                // For example, item A has IS_CRITICAL false and item B has it true: with the flag
                // false only B's rows load, and with it true both do. Rows whose item code has no
                // spp_item row in the same scenario are also dropped when the flag is false.
                var list = await query.ToListAsync();
                return list;
            }
            catch (Exception ex)
            {
                // Every exception is caught here, including a failed cast of the context, and
                // logged with the captured SQL.
                ReportLoadLog(ex, sql);
                // A new empty list is returned, so callers never receive null.
                return new List<InventoryTrend>();
            }
        }

        /// <summary>
        /// 需求数据
        /// </summary>
        /// <param name="scenarioName">场景名称</param>
        /// <param name="scenarioVersion">场景版本</param>
        public async Task<List<Demand>> LoadDemand(string scenarioName, string scenarioVersion)
        {
            // Same scope lifetime as in LoadInventoryTrend: it ends only after the awaited query
            // completes.
            using var transaction = GetTransactionScope();
            var sql = string.Empty;
            try
            {
                using SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                // There is no OrderBy, so rows come back in whatever order the database returns
                // them. Only the demand and customer codes and the ten attribute columns are
                // copied.
                var query = context.spp_demand.Where(d => d.SCENARIO_NAME == scenarioName && d.SCENARIO_VERSION == scenarioVersion)
                    .Select(d => new Demand
                    {
                        DemandCode = d.DEMAND_CODE,
                        CustomerCode = d.CUSTOMER_CODE,
                        DemandAttr01 = d.DEMAND_ATTR01,
                        DemandAttr02 = d.DEMAND_ATTR02,
                        DemandAttr03 = d.DEMAND_ATTR03,
                        DemandAttr04 = d.DEMAND_ATTR04,
                        DemandAttr05 = d.DEMAND_ATTR05,
                        DemandAttr06 = d.DEMAND_ATTR06,
                        DemandAttr07 = d.DEMAND_ATTR07,
                        DemandAttr08 = d.DEMAND_ATTR08,
                        DemandAttr09 = d.DEMAND_ATTR09,
                        DemandAttr10 = d.DEMAND_ATTR10
                    });
                // The SQL is captured before execution so that a failure in ToListAsync can still
                // be logged with its statement.
                sql = query.ToQueryString();
                var list = await query.ToListAsync();
                return list;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed here rather than rethrown to the caller.
                ReportLoadLog(ex, sql);
                return new List<Demand>();
            }
        }

        /// <summary>
        /// 工单数据
        /// </summary>
        /// <param name="scenarioName">场景名称</param>
        /// <param name="scenarioVersion">场景版本</param>
        public async Task<List<MfgOrder>> LoadMfgOrder(string scenarioName, string scenarioVersion)
        {
            // The scope is held until the method returns, as in the other loaders.
            using var transaction = GetTransactionScope();
            var sql = string.Empty;
            try
            {
                using SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                // The projection copies only the twenty-one MFG_ORDER_ATTR columns, and the result
                // has no ordering.
                var query = context.spp_mfg_order.Where(order => order.SCENARIO_NAME == scenarioName && order.SCENARIO_VERSION == scenarioVersion)
                    .Select(m => new MfgOrder
                    {
                        MfgOrderAttr01 = m.MFG_ORDER_ATTR01,
                        MfgOrderAttr02 = m.MFG_ORDER_ATTR02,
                        MfgOrderAttr03 = m.MFG_ORDER_ATTR03,
                        MfgOrderAttr04 = m.MFG_ORDER_ATTR04,
                        MfgOrderAttr05 = m.MFG_ORDER_ATTR05,
                        MfgOrderAttr06 = m.MFG_ORDER_ATTR06,
                        MfgOrderAttr07 = m.MFG_ORDER_ATTR07,
                        MfgOrderAttr08 = m.MFG_ORDER_ATTR08,
                        MfgOrderAttr09 = m.MFG_ORDER_ATTR09,
                        MfgOrderAttr10 = m.MFG_ORDER_ATTR10,
                        MfgOrderAttr11 = m.MFG_ORDER_ATTR11,
                        MfgOrderAttr12 = m.MFG_ORDER_ATTR12,
                        MfgOrderAttr13 = m.MFG_ORDER_ATTR13,
                        MfgOrderAttr14 = m.MFG_ORDER_ATTR14,
                        MfgOrderAttr15 = m.MFG_ORDER_ATTR15,
                        MfgOrderAttr16 = m.MFG_ORDER_ATTR16,
                        MfgOrderAttr17 = m.MFG_ORDER_ATTR17,
                        MfgOrderAttr18 = m.MFG_ORDER_ATTR18,
                        MfgOrderAttr19 = m.MFG_ORDER_ATTR19,
                        MfgOrderAttr20 = m.MFG_ORDER_ATTR20,
                        MfgOrderAttr21 = m.MFG_ORDER_ATTR21,
                    });
                // The rendered text is kept for the catch block in case execution fails.
                sql = query.ToQueryString();
                var list = await query.ToListAsync();
                return list;
            }
            catch (Exception ex)
            {
                // Errors are logged with the SQL, and the caller receives an empty list instead of
                // an exception.
                ReportLoadLog(ex, sql);
                return new List<MfgOrder>();
            }
        }
    }
}
