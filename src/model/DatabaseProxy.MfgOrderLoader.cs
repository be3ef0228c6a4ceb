/*
 * Reads the manufacturing orders for one scenario name and version from the database context and
 * maps each row into an MfgOrder. An async variant runs the same synchronous load on a thread-pool
 * thread. The query runs inside the scope from GetTransactionScope, using a context that is
 * created for this call and disposed after it. If building or running the query throws, the error
 * is logged with the SQL text and an empty list is returned, so callers see failure the same way
 * as no matching rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.model {
    public partial class DatabaseProxy : IPersistenceProxy {

        public virtual List<MfgOrder> LoadMfgOrders(string scenarioName, string scenarioVersion) {
            using (GetTransactionScope()) {
                // Stays empty if the exception comes before the SQL is captured, so the log then
                // holds no query text.
                string query = string.Empty;
                // Exceptions while creating or converting the context happen outside the try
                // below, so they reach the caller instead of being logged.
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType)) {
                    try {
                        var queryRes = from mo in db.spp_mfg_order
                                       where mo.SCENARIO_NAME == scenarioName && mo.SCENARIO_VERSION == scenarioVersion
                                       select new MfgOrder {
                                           MoCode = mo.MO_CODE,
                                           DemandCode = mo.DEMAND_CODE,
                                           DemandType = mo.DEMAND_TYPE,
                                           DueDate = mo.DUE_DATE,
                                           ResourceCode = mo.RESOURCE_CODE,
                                           ReleaseDate = mo.RELEASE_DATE,
                                           StartDate = mo.START_DATE,
                                           EndDate = mo.END_DATE,
                                           Priority = mo.PRIORITY,
                                           OperationStatus = mo.OPERATION_STATUS,
                                           InScope = mo.IN_SCOPE,
                                           Description = mo.DESCRIPTION ?? string.Empty,
                                           MakeQuantity = mo.MAKE_QUANTITY,
                                           Quantity = mo.QUANTITY,
                                           OriginQuantity = mo.ORIGIN_QUANTITY,
                                           Progress = (mo.MAKE_QUANTITY == 0 || mo.QUANTITY == 0) ? 0 : (mo.MAKE_QUANTITY / mo.QUANTITY) * 100,
                                           ProductVer = mo.PRODUCT_VER,
                                           OrderSeq = mo.ORDER_SEQ,
                                           MoAttr01 = mo.MO_ATTR01,
                                           MoAttr02 = mo.MO_ATTR02,
                                           MoAttr03 = mo.MO_ATTR03,
                                           MoAttr04 = mo.MO_ATTR04,
                                           MoAttr05 = mo.MO_ATTR05,
                                           MoAttr06 = mo.MO_ATTR06,
                                           MoAttr07 = mo.MO_ATTR07,
                                           MoAttr08 = mo.MO_ATTR08,
                                           MoAttr09 = mo.MO_ATTR09,
                                           MoAttr10 = mo.MO_ATTR10
                                       };
                        // Captured before ToList executes, so a database error during execution is
                        // logged together with the SQL that caused it.
                        query = queryRes.ToQueryString();
                        return queryRes.ToList();
                    } catch(Exception e) {
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            // Reached only when the catch ran, since the successful path returns inside the try.
            return new List<MfgOrder>();
        }

        public virtual async Task<List<MfgOrder>> LoadMfgOrdersAsync(string scenarioName, string scenarioVersion) {
            // Failures are handled the same way as in the synchronous load, so the task completes
            // with an empty list instead of faulting.
            return await Task.Run(() => { 
                return LoadMfgOrders(scenarioName, scenarioVersion);
            });
        }
    }
}
