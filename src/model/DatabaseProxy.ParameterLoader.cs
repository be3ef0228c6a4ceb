/*
 * Loads one scenario's planning data from the SyncPlanContext database: manufacturing orders,
 * parameters, human resources, strategy names and settings, and holidays. Each loader opens a
 * transaction scope from GetTransactionScope, builds a context by converting CreateInstance() to
 * DbType, and filters by scenario name and version or by module and segment. Each one captures the
 * generated SQL with ToQueryString before running it, so a failure can be logged together with its
 * query. Errors are logged and swallowed, and the caller gets that method's default value.
 * LoadParameters sets the shared TimeConvert that LoadMfgOrdersDictionary later uses to convert
 * due dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.model.codefirst;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Builds a dictionary of orders keyed by MoCode. It projects the rows, converts each
        /// DueDate to local time, and copies CustomerCode from the matching demand.
        /// </summary>
        public virtual Dictionary<string, MfgOrder> LoadMfgOrdersDictionary(
            string scenarioName,
            string scenarioVersion)
        {
            // Only replaced after every step succeeds, so any failure returns this empty
            // dictionary.
            var mfgOrdersDictionary = new Dictionary<string, MfgOrder>();
            using (var transactionScope = GetTransactionScope())
            {
                // Stays empty if the exception is thrown before ToQueryString runs, so the log
                // then carries no SQL.
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Progress is computed inside the query as MAKE_QUANTITY / QUANTITY * 100.
                        // The zero check keeps a QUANTITY of 0 from being used as a divisor. With
                        // decimal values, 50 made of 200 gives 25. A null DESCRIPTION becomes an
                        // empty string.
                        var mfgOrders = context.spp_mfg_order
                            .Where(mo => mo.SCENARIO_NAME == scenarioName && mo.SCENARIO_VERSION == scenarioVersion)
                            .Select(mo => new MfgOrder
                            {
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
                                Progress = (mo.MAKE_QUANTITY == 0 || mo.QUANTITY == 0) ? 0 : mo.MAKE_QUANTITY / mo.QUANTITY * 100,
                                ProductVer = mo.PRODUCT_VER ,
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
                            });
                        // The SQL is captured before ToList runs the query, so it is available to
                        // the catch block.
                        query = mfgOrders.ToQueryString();
                        var list = mfgOrders.ToList();
                        //更新时区，显示本地时属
                        var mfgOrderUTCFormat = new List<MfgOrder>();
                        // Demands are loaded once per call, and each order then searches this
                        // list.
                        var demands = LoadDemand(scenarioName, scenarioVersion);
                        foreach (var o in list)
                        { 
                            var mfgOrder = o;
                            // If TimeConvert has not been set by LoadParameters or SetTimeConvert,
                            // the null-conditional leaves DueDate unchanged.
                            mfgOrder.DueDate = TimeConvert?.ToLocalDateTime(o.DueDate) ?? o.DueDate;
                            // Find returns the first demand with an equal code. With no match,
                            // CustomerCode keeps whatever the projection left.
                            var demand = demands.Find(d => d.DemandCode == o.DemandCode);
                            if (demand != null)
                            { 
                                o.CustomerCode = demand.CustomerCode ?? string.Empty;
                            }
                            mfgOrderUTCFormat.Add(o);
                        }
                        // A duplicate or null MoCode makes ToDictionary throw. The catch then logs
                        // it and the empty dictionary is returned.
                        mfgOrdersDictionary = mfgOrderUTCFormat.ToDictionary(m => m.MoCode, m => m);
                    }
                    catch (Exception e)
                    {
                        // The exception is not rethrown, so callers cannot tell a failed load from
                        // a scenario with no orders.
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            return mfgOrdersDictionary;
        }

        /// <summary>
        /// Returns parameters keyed by ParamCode. As a side effect, it replaces TimeConvert using
        /// the scenario's UTC_OFFSET value.
        /// </summary>
        public virtual Dictionary<string, Parameter> LoadParameters(
            string scenarioName,
            string scenarioVersion)
        {
            var parameterDictionary = new Dictionary<string, Parameter>();
            using (var transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var parameters = context.spp_parameter
                            .Where(p => p.SCENARIO_NAME == scenarioName && p.SCENARIO_VERSION == scenarioVersion)
                            .Select(p => new Parameter
                            {
                                Id = p.ID,
                                ParamCode = p.PARAM_CODE,
                                ParamName = p.PARAM_NAME,
                                ParamValue = p.PARAM_VALUE,
                                ParamType = p.PARAM_TYPE,
                                ParamDesc = p.PARAM_DESC,
                                Apply = p.APPLY,
                                Display = p.DISPLAY
                            });
                        query = parameters.ToQueryString();
                        // ToDictionary runs the query. A duplicate ParamCode throws before
                        // TimeConvert is replaced, so the previous converter stays in place.
                        parameterDictionary = parameters.ToDictionary(p => p.ParamCode, p => p);
                        // A missing UTC_OFFSET leaves param null, and TimeConvert is then built
                        // from an empty string.
                        parameterDictionary.TryGetValue("UTC_OFFSET", out var param);
                        var utcOffset = param == null ? string.Empty : param.ParamValue;
                        //计划结果存储，做时区转换
                        TimeConvert = new TimeConvert(utcOffset);
                        _log.Debug("Load Parameters");
                    }
                    catch (Exception e)
                    {
                        // Failures here go to ErrorLoadLog rather than ReportLoadLog. The method
                        // still returns the empty dictionary.
                        ErrorLoadLog(e, query, "");
                    }
                }
            }
            return parameterDictionary;
        }

        /// <summary>
        /// Lets a caller set the offset directly, replacing any converter created by
        /// LoadParameters.
        /// </summary>
        public void SetTimeConvert(string utcOffset)
        {
            TimeConvert = new TimeConvert(utcOffset);
        }

        /// <summary>
        /// Returns the entity rows as stored, with no projection. On failure, it returns a new
        /// empty list.
        /// </summary>
        public virtual List<SPP_HUMAN_RESOURCE> LoadHumanResources(
            string scenarioName,
            string scenarioVersion)
        {
            using (var transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var hrs = context.spp_human_resource
                            .Where(hr => hr.SCENARIO_NAME == scenarioName && hr.SCENARIO_VERSION == scenarioVersion);
                        query = hrs.ToQueryString();
                        // Returning here disposes the context and the transaction scope before the
                        // list reaches the caller.
                        return hrs.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            // Reached only when the query threw and the catch fell through.
            return new List<SPP_HUMAN_RESOURCE>();
        }
        /// <summary>
        /// Runs the same query as LoadHumanResources inside Task.Run. The transaction scope and
        /// context are created and disposed on that task.
        /// </summary>
        public virtual async Task<List<SPP_HUMAN_RESOURCE>> LoadHumanResourcesAsync(
            string scenarioName,
            string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var transactionScope = GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var hrs = context.spp_human_resource
                                .Where(hr => hr.SCENARIO_NAME == scenarioName && hr.SCENARIO_VERSION == scenarioVersion);
                            query = hrs.ToQueryString();
                            // The await stays inside both using blocks, so they are not disposed
                            // until the rows have been read.
                            return await hrs.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query, "");
                            // Matches the synchronous version, which returns an empty list on
                            // failure.
                            return new  List<SPP_HUMAN_RESOURCE>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns the distinct strategy names for a module and segment. On failure it returns null
        /// rather than an empty array, so callers must check for null.
        /// </summary>
        public virtual string[] LoadStrategyNames(string moduleName, string segment)
        {
            string[] names = null;
            using (var transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var strategies = context.spc_strategy
                            .Where(s => s.MODULE_NAME == moduleName && s.SEGMENT == segment)
                            .Select(s => s.STRATEGY_NAME);
                        // This SQL is captured before Distinct is applied, so a logged query omits
                        // the DISTINCT clause.
                        query = strategies.ToQueryString();
                        names = strategies.Distinct().ToArray();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Turns the strategy rows into Parameter objects. ParamName is filled from PARAM_CODE, and
        /// Id, ParamType, ParamDesc and Display keep their defaults.
        /// </summary>
        public virtual List<Parameter> LoadStrategyParameters(string moduleName, string segment, string strategyName)
        {
            var parameters = new List<Parameter>();
            using (var transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var strategyQuery = context.spc_strategy
                            .Where(
                                s => s.MODULE_NAME == moduleName
                                && s.SEGMENT == segment
                                && s.STRATEGY_NAME == strategyName)
                            .Select(
                                s => new Parameter
                                {
                                    ParamCode = s.PARAM_CODE,
                                    ParamValue = s.PARAM_VALUE,
                                    ParamName = s.PARAM_CODE,
                                    Apply = s.APPLY
                                });

                        query = strategyQuery.ToQueryString();
                        // Replaces the empty list only on success, so a failure returns no
                        // parameters.
                        parameters = strategyQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Filters holidays only by segment, not by scenario name or version. On failure it returns
        /// an empty list.
        /// </summary>
        public virtual List<SPS_HOLIDAY> LoadHolidays(string segment)
        {
            var holidays = new List<SPS_HOLIDAY>();
            using (var transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var hols = context.sps_holiday.Where(h => h.SEGMENT == segment);
                        query = hols.ToQueryString();
                        holidays = hols.ToList();
                    }
                    catch (Exception e)
                    {
                        // The exception is swallowed, so an empty result can mean either no
                        // holidays or a failed query.
                        ReportLoadLog(e, query, "");
                    }
                }
            }
            return holidays;
        }
    }
}
