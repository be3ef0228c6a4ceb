/*
 * Reads the machine resources (type "M") of one scenario name and version, sorts them and maps
 * each row to a Resource view object. The query is composed as an EF Core IQueryable, so
 * filtering, ordering and projection run in the database. Its SQL text is kept for the error log.
 * On any error inside the try block the error is logged and an empty list is returned, so callers
 * see no exception from the query itself.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy: IPersistenceProxy
    {
        /// <summary>
        /// The segment argument is not used in filtering. It is only copied onto every returned
        /// Resource, and null becomes an empty string.
        /// </summary>
        public async Task<List<Resource>> GetResources(string scenarioName, string scenarioVersion, string segment = "")
        {
            using (var scope = GetTransactionScope())
            {
                // Set before the try block so the catch can log it even when the failure happens
                // before the SQL text is built, in which case an empty string is logged.
                var queryString = string.Empty;
                // The context is created outside the try block, so an exception from
                // CreateInstance or Convert.ChangeType reaches the caller rather than the catch.
                using (var ctx = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Sorting is by DISPLAY_ORDER, then division, then resource code. Rows
                        // with a null DIVISION_CODE take their resource code as division. A
                        // negative DISPLAY_ORDER such as -1 gives IsVisible false, and 0 or more
                        // gives true. NoAutoPlan is the inverse of the column, so NO_AUTO_PLAN
                        // false yields NoAutoPlan true and display "O".
                        var result = ctx.spp_resource.Where(r => r.SCENARIO_NAME == scenarioName && r.SCENARIO_VERSION == scenarioVersion && r.RESOURCE_TYPE == "M")
                                                      .OrderBy(r => r.DISPLAY_ORDER)
                                                      .ThenBy(r => r.DIVISION_CODE)
                                                      .ThenBy(r => r.RESOURCE_CODE)
                                                      .Select(r => new Resource()
                                                      {
                                                          Id = r.ID,
                                                          PlantCode = r.PLANT_CODE,
                                                          ResourceCode = r.RESOURCE_CODE,
                                                          ResourceName = r.RESOURCE_NAME,
                                                          DivisionCode = r.DIVISION_CODE ?? r.RESOURCE_CODE,
                                                          ResourceType = r.RESOURCE_TYPE,
                                                          InScope = r.IN_SCOPE,
                                                          Quantity = r.QUANTITY,
                                                          CapaFactor = r.CAPA_FACTOR,
                                                          IsBreakable = r.IS_BREAKABLE,
                                                          WorkBreakType = r.WORK_BREAK_TYPE ?? string.Empty,
                                                          ForbidBreakType = r.FORBID_BREAK_TYPE ?? string.Empty,
                                                          IsVisible = r.DISPLAY_ORDER >= 0,
                                                          IsAccessible = true,
                                                          DisplayOrder = r.DISPLAY_ORDER,
                                                          ResourceModel = r.RESOURCE_MODEL,
                                                          Status = r.STATUS,
                                                          Display = r.DISPLAY,
                                                          EffectiveDate = r.EFFECTIVE_DATE,
                                                          Segment = segment ?? "",
                                                          NoAutoPlan = !r.NO_AUTO_PLAN,
                                                          NoAutoPlanDisplay = !r.NO_AUTO_PLAN ? "O" : "X",
                                                          ResAttr01 = r.RES_ATTR01,
                                                          ResAttr02 = r.RES_ATTR02,
                                                          ResAttr03 = r.RES_ATTR03,
                                                          ResAttr04 = r.RES_ATTR04,
                                                          ResAttr05 = r.RES_ATTR05,
                                                          ResAttr06 = r.RES_ATTR06,
                                                          ResAttr07 = r.RES_ATTR07,
                                                          ResAttr08 = r.RES_ATTR08,
                                                          ResAttr09 = r.RES_ATTR09,
                                                          ResAttr10 = r.RES_ATTR10,
                                                      });

                        // Captured before execution so that a failure in ToListAsync can still be
                        // logged with the SQL that caused it.
                        queryString = result.ToQueryString();

                        // Awaited inside both using blocks so the context stays alive until the
                        // rows are read.
                        return await result.ToListAsync();
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, queryString, "");
                        // An empty list here looks the same to the caller as a scenario with no
                        // machine resources.
                        return new List<Resource>();
                    }
                }
            }
        }
    }
}
