/*
 * Reads manufacturing orders, routings and demands for one scenario through Entity Framework. It
 * also writes two kinds of state change: taking an order out of scheduling scope, and stamping
 * elapsed processing time on work-in-progress job segments. Each public method builds its own
 * SyncPlanContext inside a scope from GetTransactionScope and disposes both before returning.
 * Failures go to ReportLoadLog and are swallowed, so callers get an empty list or a plain return
 * instead of an exception. The private helper takes the caller's context, so the segments it
 * returns stay tracked for the caller's SaveChangesAsync.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using DbConstants = SyncPlanLite.entity.DbConstants;
using Entity = SyncPlanLite.entity;

namespace SyncPlanLite.model
{
    [Serializable]
    public class DatabaseProxy : IPersistenceProxy
    {
        #region 載入工單資料
        /// <summary>
        /// 使用ef + 資料庫交易來讀取工單資料.
        /// </summary>
        /// <param name="scenarioName"></param>
        /// <param name="scenarioVersion"></param>
        /// <returns></returns>
        public async Task<List<Entity.MfgOrder>> LoadMfgOrdersAsync(
            string scenarioName, string scenarioVersion)
        {

            using (var transactionScope = GetTransactionScope())
            {
                string sqlStr = string.Empty;
                // The context is created through CreateInstance and converted to DbType; it lives
                // only for this one query and is disposed before the method returns.
                using (SyncPlanContext db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        //LINQ
                        
                        IQueryable<Entity.MfgOrder> queryMfgOrder = db
                            .spp_mfg_order
                            .Where(mo => mo.SCENARIO_NAME == scenarioName &&
                                         mo.SCENARIO_VERSION == scenarioVersion)
                            .Select(
                                mo => new Entity.MfgOrder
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
                                    Progress = mo.MAKE_QUANTITY == 0 || mo.QUANTITY == 0
                                        ? 0
                                        : (mo.MAKE_QUANTITY / mo.QUANTITY) * 100,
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
                                }
                            );
                        // The SQL text is captured before execution so that, if ToListAsync
                        // throws, the catch block can log the statement that was being run.
                        sqlStr = queryMfgOrder.ToQueryString();
                        return await queryMfgOrder.ToListAsync();
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged with the captured SQL and turned into an empty
                        // list, so a caller cannot tell a failed read from a scenario that has no
                        // orders.
                        ReportLoadLog(ex, sqlStr);
                        return new List<Entity.MfgOrder>();
                    }
                } //end using (db)
            } //end using (transactionScope)
        }
        #endregion

        #region 將工單移出排單範圍
        /// <summary>
        /// Takes an order out of the schedule in one save: its job segments go back to pending with
        /// no location, the order row is marked out of scope, its demand is deleted and a history
        /// row is appended.
        /// </summary>
        public async Task KickToDemandPoolAsync(Entity.MfgOrder moToKickOut)
        {
            // A null order is ignored without logging and without opening a context.
            if (moToKickOut == null)
            {
                return;
            }
            using (var transactionScope = GetTransactionScope())
            {
                string sqlStr = string.Empty;
                try
                {
                    using SyncPlanContext db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

                    // 更新在製單location
                    var moInProcesses = db.spp_job_segment.Where(w => w.MO_CODE == moToKickOut.MoCode);
                    // Any and the foreach each run the segment query. The loop changes the
                    // entities tracked from the second run, and SaveChangesAsync later writes
                    // those changes.
                    if (moInProcesses.Any())
                    {
                        foreach (var item in moInProcesses)
                        {
                            // Counter and queue time go back to zero and both location fields are
                            // cleared, so the segment no longer points at any station.
                            item.COUNTER = 0;
                            item.WIP_STATUS = (int)JobSegment.WipStatus.Pending;
                            item.LOCATION_TYPE = null;
                            item.LOCATION_CODE = null;
                            item.QUEUE_TIME = 0;
                        }
                    }

                    // 更新工單資訊
                    var moInDb = db.spp_mfg_order.FirstOrDefault(mo => mo.MO_CODE == moToKickOut.MoCode);
                    // Only the first matching order row is updated. If no row matches, the demand
                    // removal and the history row still proceed.
                    if(moInDb != null)
                    {
                        moInDb.IN_SCOPE = false;
                        moInDb.COUNTER = 1;
                    }                    

                    // 刪除Demand
                    var jobInDb = db.spp_demand.FirstOrDefault(d => d.DEMAND_CODE == moToKickOut.DemandCode);
                    if(jobInDb != null)
                    {
                        // Only the demand whose code equals DemandCode exactly is removed; codes
                        // with a colon suffix, which GetDemandCodeAsync also returns, are not
                        // touched here.
                        db.spp_demand.Remove(jobInDb);
                    }

                    // 新增工單異動歷史
                    db.spp_mo_history.Add(new()
                    {
                        MO_CODE = moToKickOut.MoCode,
                        DEMAND_CODE = moToKickOut.DemandCode,
                        CLASS_CODE = DbConstants.RecordHistoryKits.Generate_RH_SF_Details(
                            DbConstants.RecordHistoryKits.AccessOp.Move_To_DemandPool),
                        COST_TIME = moToKickOut.ProcessTime,
                        CREATE_TIME = moToKickOut.DueDate,
                        WHO_CREATE = ConfigurationManager.AppSettings["UserName"]
                    });

                    //儲存覆蓋後的排程紀錄
                    await db.SaveChangesAsync();
                    // Complete is reached only after SaveChangesAsync succeeds; an exception
                    // anywhere above skips it, and the scope is disposed without completing.
                    transactionScope.Complete();
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so callers get no signal that the
                    // order was left unchanged.
                    ReportLoadLog(ex, sqlStr);
                }
            }
        }
        #endregion       

        #region 載入製程繞徑資料
        /// <summary>
        /// 使用ef + 資料庫交易來讀取製程繞徑資料.
        /// </summary>
        /// <param name="scenarioName"></param>
        /// <param name="scenarioVersion"></param>
        /// <returns></returns>
        public async Task<List<SPP_ROUTING>> LoadSppRoutingsAsync(
            string scenarioName, string scenarioVersion)
        {
            using (var transactionScope = GetTransactionScope())
            {
                string sqlStr = string.Empty;
                using (SyncPlanContext db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Only the four routing columns are projected; every other SPP_ROUTING
                        // property keeps its default value in the returned objects.
                        var queryMfgOrder = db.spp_routing
                            .Where(sr => sr.SCENARIO_NAME == scenarioName && sr.SCENARIO_VERSION == scenarioVersion)
                            .Select(sr => new SPP_ROUTING()
                            {
                                PLANT_CODE = sr.PLANT_CODE,
                                ROUTING_CODE = sr.ROUTING_CODE,
                                OPERATION_CODE = sr.OPERATION_CODE,
                                NEXT_OPERATION_CODE = sr.NEXT_OPERATION_CODE,
                            });
                        sqlStr = queryMfgOrder.ToQueryString();
                        return await queryMfgOrder.ToListAsync();
                    }
                    catch (Exception ex)
                    {
                        // This log call receives the method name and an empty string instead of
                        // the captured SQL text.
                        ReportLoadLog(ex, "", nameof(LoadSppRoutingsAsync));
                        return new List<SPP_ROUTING>();
                    }
                } //end using (db)
            } //end using (transactionScope)
        }

        #endregion
        
        #region 取得工單對應Demand

        /// <summary>
        /// Finds the demand rows that belong to an order: the row whose code equals the order's
        /// DemandCode, plus any rows whose code starts with that code followed by a colon.
        /// </summary>
        public async Task<List<Demand>> GetDemandCodeAsync(Entity.MfgOrder mo)
        {
            // A null order yields an empty list without touching the database.
            if(mo == null)
            {
                return new List<Demand>();
            }
            using (var transactionScope = GetTransactionScope())
            {
                string sqlStr = string.Empty;
                using (SyncPlanContext db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        //LINQ
                        string demandStr = mo.DemandCode;
                        // With DemandCode D100 this matches D100 and D100:2 but not D1000, because
                        // the colon is part of the prefix tested by StartsWith.
                        var queryStr = db.spp_demand.Where(dm => dm.DEMAND_CODE == demandStr || dm.DEMAND_CODE.StartsWith(demandStr + ":")).Select( s => new Demand() {
                            DemandCode = s.DEMAND_CODE,
                            DemandType = s.DEMAND_TYPE,
                            ItemCode = s.ITEM_CODE,
                            ItemRev = s.ITEM_REV,
                            PlantCode = s.PLANT_CODE,
                            RoutingCode = s.ROUTING_CODE,
                            Quantity = s.QUANTITY,
                            DueDate = s.DUE_DATE,
                            Priority = s.PRIORITY,
                            ShipDate = s.SHIP_DATE
                        });

                        sqlStr = queryStr.ToQueryString();
                        return await queryStr.ToListAsync();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, sqlStr);
                        return new List<Demand>();
                    }
                }
            }
        }

        #endregion  

        #region 離開時工單狀態更新
        
        /// <summary>
        /// 同步更新工單完成狀態以及在製品工單經過站點之處理時間.
        /// </summary>
        /// <param name="partOnProductionMOs"></param>
        /// <returns></returns>
        /// <exception cref="InvalidDataEngineTypeException"></exception>
        public async Task<List<(string moCode, string opCode, int counter, int time)>> 
            LoadPartsOnProductionMOTimeAsync(IEnumerable<Entity.MfgOrder> partOnProductionMOs)
        {
            // Null or empty input returns an empty list at once; Count() walks the sequence one
            // time just to make this check.
            if(partOnProductionMOs == null || partOnProductionMOs.Count() == 0)
            {
                return new();
            }
            using (var transactionScope = GetTransactionScope())
            {
                using (SyncPlanContext db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {   
                        // (location_code, counter)
                        var partSegments = await GetPartOfProductionJobSegmentsAsync(db, partOnProductionMOs);

                        // datas is built in the same order as partSegments, so index i names the
                        // same segment in both lists; every entry starts with a time of 0.
                        var datas = partSegments.Select(
                                        ps => (ps.job.MO_CODE, ps.job.OPERATION_CODE, (int)ps.job.COUNTER, 0)).ToList();
                        
                        // 取得目前在製品工單進入站點的時間與現在時間之差值來計算end_time
                        for  (int i = 0;  i < partSegments.Count();  i ++)
                        {
                            var job_seg = partSegments[i].job;
                            int counter = (int)job_seg.COUNTER;
                            // The matching event for this order at the segment's current location
                            // and counter gives the start time. FirstOrDefault on the nullable
                            // time yields null when no such event exists.
                            DateTime? init_time = db.spp_event_history.Where(h =>
                                                        h.EVENT_TYPE == 1 &&
                                                        h.WIP_TYPE == 1 &&
                                                        h.WIP_CODE == job_seg.MO_CODE &&  // mo_code
                                                        h.LOCATION_CODE == job_seg.LOCATION_CODE &&
                                                        h.COUNTER == counter)                                                       
                                                            .Select(h => h.EVENT_TIME).FirstOrDefault();
                            // Without a start event, the segment keeps time 0 in datas and its
                            // entity is left unmodified.
                            if (init_time == null)
                            {
                                continue;
                            }
                            // Elapsed seconds are truncated by the int cast; for example, a start
                            // 90.7 seconds ago stores 90 both in datas and in PROCESS_TIME.
                            var time_span = DateTime.Now - init_time;
                            datas[i] = (job_seg.MO_CODE, job_seg.OPERATION_CODE, counter, (int)(time_span?.TotalSeconds ?? 0));


                            job_seg.COUNTER = counter;
                            job_seg.PROCESS_TIME = (int)(time_span?.TotalSeconds ?? 0);
                            // END_TIME reads the clock again, so it can be slightly later than the
                            // moment used to compute the elapsed time.
                            job_seg.END_TIME = DateTime.Now;
                        }
                         
                        // One save writes every segment updated in the loop; Complete and the
                        // return of datas follow only if the save succeeds.
                        await db.SaveChangesAsync();

                        transactionScope.Complete();
                        return datas;
                    }
                    catch (Exception exception)
                    {
                        // A failure at any step, including the save, is logged and yields an empty
                        // list rather than partial results.
                        ReportLoadLog(exception);
                        return new();
                    }
                    finally
                    {
                        // DetachAll runs on both the success path and the failure path, before the
                        // context is disposed.
                        db.DetachAll();
                    }
                } //end using (db)
            } //end using (transactionScope)
        }

        /// <summary>
        /// Returns the work-in-progress job segments of the given orders. A segment is kept only
        /// when its location is a station for one of the orders' resource codes and its order row
        /// exists with the same plant. Each segment is paired with its station row.
        /// </summary>
        private async Task<List<(SPP_JOB_SEGMENT job, SPP_LOCATION station)>> 
            GetPartOfProductionJobSegmentsAsync(SyncPlanContext db, IEnumerable<Entity.MfgOrder> partOnProductionMOs)
        {
            //建立id集合
            IEnumerable<string> moCodes = partOnProductionMOs.Select(mo => mo.MoCode);
            // The orders' ResourceCode values are compared with location OPERATION_CODE in the
            // filter below, not with the segment's own OPERATION_CODE.
            IEnumerable<string> opCodes = partOnProductionMOs.Select(mo => mo.ResourceCode);
            //造成效能瓶頸所在
            var list = await 
                db.spp_job_segment.Where(js => moCodes.Contains(js.MO_CODE) &&
                                               //工作站代碼表一定有
                                               db.spp_location.Any(l => l.NODE_CODE == js.LOCATION_CODE &&
                                                                        opCodes.Contains(l.OPERATION_CODE)) &&
                                               //工單隸屬場域一定有
                                               db.spp_mfg_order.Any(mo => mo.MO_CODE == js.MO_CODE &&
                                                                        mo.PLANT_CODE == js.PLANT_CODE) &&
                                               //選出在製品工單
                                               js.WIP_STATUS == (int)JobSegment.WipStatus.Wip
                )
                //挑出資料表與扣分條件
                .Select(js => new
                {
                    job = js,
                    //此欄的資料可能為null,但joinkey用到此欄須先過濾null的值
                    station = db.spp_location.FirstOrDefault(
                        s => s.NODE_CODE == js.LOCATION_CODE && s.OPERATION_CODE == js.OPERATION_CODE
                    )
                })
                .ToListAsync();
            // The anonymous results are turned into value tuples only after ToListAsync, because
            // C# expression trees cannot contain tuple literals. station is null when no location
            // matches both the segment's node and its operation.
            return list.Select(x => (x.job, x.station)).ToList();
        }

        #endregion
    }
}
