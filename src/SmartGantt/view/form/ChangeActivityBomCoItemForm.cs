/*
 * Builds a replacement activity that makes a different by-product item in the same time slot as an
 * existing activity. The constructor fills the lookup with the co-product items recorded for the
 * old activity's item. On OK, the chosen item drives a new operation task and Activity. That
 * Activity is given routing, BOM, BOH and setup data loaded through the proxy for the active
 * scenario. It copies the old activity's resource, times and status. The caller reads oldActivity
 * and newActivity after the dialog closes.
 */
using DevExpress.XtraEditors;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SmartGantt.view.form;
public partial class ChangeActivityBomCoItemForm : EscForm
{
    /// <summary>
    /// Public so the caller can compare the two after the dialog; newActivity stays null until OK
    /// builds it and is reset to null if building throws.
    /// </summary>
    public Activity oldActivity;      // 변경 전 Activity
    public Activity newActivity;      // 변경 후 Activity

    private readonly GanttModel _model;
    private readonly DatabaseProxy _proxy;

    public ChangeActivityBomCoItemForm(
        ControlTextExtender textExtender,
        GanttModel model,
        DatabaseProxy proxy,
        Activity activity)
    {
        // Must run first, because the lookup, button panel and label set up below are created
        // here.
        InitializeComponent();

        _textExtender = textExtender;
        oldActivity = activity;
        _model = model;
        _proxy = proxy;

        LoadItemSearchLookUpEdit();

        _textExtender.UpdateControl(
            buttonPanel,
            "Ok", "Cancel", "Option", "Save"
        );

        SetLocale();
    }

    private void SetLocale()
    {
        Text = _textExtender?.GetString("ChangeActivityBomCoItem");
        item.Text = _textExtender?.GetString("ActivityBomCoItem");
    }

    protected virtual void LoadItemSearchLookUpEdit()
    {
        // Only the first co-product row whose ITEM_ID matches the old activity's item is used;
        // with no match the lookup is left without a data source.
        var sppBomCoproduct = _model.GetSppBomCoproducts().Find(a => a.ITEM_ID == oldActivity.ItemId);

        if (sppBomCoproduct == null)
        {
            return;
        }

        // Candidates are the SPP items whose ItemId equals that row's CO_ITEM_ID.
        var filteredItems = _model.GetSppItems().FindAll(a => a.ItemId == sppBomCoproduct.CO_ITEM_ID);

        if (filteredItems == null)
        {
            return;
        }

        // The anonymous type's property names must match the DisplayMember and ValueMember strings
        // set below.
        var itemList = filteredItems
            .Select(a => new { a.ItemId, a.ItemName })
            .ToList();

        itemSearchLookUpEdit.Properties.DataSource = itemList;
        itemSearchLookUpEdit.Properties.DisplayMember = "ItemId";
        itemSearchLookUpEdit.Properties.ValueMember = "ItemName";
        // Starts with nothing chosen, so the user must pick an item before OK passes the check
        // below.
        itemSearchLookUpEdit.EditValue = "";
    }

    protected virtual void Ok_Click(object sender, EventArgs e)
    {
        // Setting DialogResult back to None keeps the modal form open after the message instead of
        // closing with a result.
        if (itemSearchLookUpEdit.Text == "")
        {
            _textExtender?.ShowMessageBox(
                "ActivityChangeBomCoItemFailMsg", "Information",
                MessageBoxButtons.OK, MessageBoxIcon.Error,
                false, null
            );

            DialogResult = DialogResult.None;
            return;
        }

        try
        {
            // The editor's Text is its display member, ItemId, so the chosen item is found by
            // ItemId; if none is found the method returns and newActivity stays unset.
            var item = _model.GetSppItems().Find(a => a.ItemId == itemSearchLookUpEdit.Text);
            if (item == null)
            {
                return;
            }

            // 현재 시간 및 식별자 생성
            var dt = DateTime.Now;
            // One tick value serves as the task ID, the MO_CODE suffix, SEQ_NO and later
            // ScheduleId, so all of them refer to the same creation moment.
            var t = dt.Ticks;
            var u = _model.LoginUser?.LoginId;
            var s = _model.ActiveScenario.Name;
            var v = _model.ActiveScenario.Version;
            var p = _model.ActiveScenario.Segment;

            var itemCode = item.ItemCode;
            var itemId = item.ItemId;
            var oldStartTime = oldActivity.StartTime;
            var oldEndTime = oldActivity.EndTime;
            // The new activity keeps the old slot, e.g. 08:00 to 10:30 gives 150 minutes.
            var oldProcessTime = (decimal)(oldEndTime - oldStartTime).TotalMinutes;

            // 오퍼레이션 태스크정보 생성
            var sppTask = new SPP_OPERATION_TASK()
            {
                ID = t,
                SCENARIO_NAME = s,
                SCENARIO_VERSION = v,
                MO_CODE = $"C{t}",
                SEQ_NO = t.ToString(),
                ITEM_ID = itemId,
                PLANT_CODE = p ?? "",
                ITEM_CODE = itemCode,
                ITEM_NAME = itemCode,
                ROUTING_CODE = itemCode,
                OPERATION_CODE = oldActivity.OperationCode,
                OPERATION_NAME = oldActivity.OperationName,
                OPERATION_TYPE = oldActivity.OperationType,
                QUANTITY = 0,
                BREAKABLE = oldActivity.Breakable,
                LAST_OP = oldActivity.LastOp,
                SCH_MODE = oldActivity.SchMode,
                CAMPAIGN_ID = itemCode,
                STARTABLE_TIME = 0,
                PREPARE_TIME = 0,
                TEARDOWN_TIME = 0,
                BOM_VER = oldActivity.BomVer,
                ROUTING_VER = oldActivity.RoutingVer,
                SPT_MODEL = oldActivity.SptModel,
                CREATOR = u,
                CREATED_AT = dt,
                UPDATER = u,
                UPDATED_AT = dt
            };
            // The new activity takes an id one above the model's current maximum.
            newActivity = new Activity((_model.GetMaxActivityId() + 1), sppTask);

            // BOR 생성
            var borDict = _proxy.LoadBors(s, v)
                                    .GroupBy(bor => bor.GetKey())
                                    .ToDictionary(b => b.Key, b => b.ToList());
            // The same key selects both the routing rows here and the BOH rows further down.
            var borKey = newActivity.GetBorKey();
            borDict.TryGetValue(borKey, out var bors);
            if (bors != null)
            {
                newActivity.AddBor(bors);
            }
            var bor = bors?.Find(a => a.ResourceCode == oldActivity.ResourceCode);
            // Defaults to 1 when no routing row exists for the old resource, so quantity then
            // equals the minutes.
            var tactTime = 1.0M;
            if (bor != null)
            {
                tactTime = bor.TactTime;
            }
            // Quantity is whole units that fit in the old duration: 150 minutes at tact 4 gives
            // 37.5, truncated to 37.
            var quantity = Math.Truncate(oldProcessTime / tactTime);
            newActivity.AddMfgOrder(null, null, dt, 0M, true, 30, 1, itemCode, "", quantity);

            // BOM 생성
            var itemDict = _proxy.LoadItems(s, v)
                                    .GroupBy(item => item.GetKey())
                                    .ToDictionary(group => group.Key, group => group.First());
            // Items sharing a key keep only the first, and the BOM entry and Item are set only
            // when the key is found.
            itemDict.TryGetValue(newActivity.GetItemKey(), out var i);
            if (i != null)
            {
                newActivity.Boms.Add(new Bom(i.PlantCode, i.ItemCode, i.ItemId, i.ItemName, i.ItemType, i.IsCritical));
                newActivity.Item = i;
            }

            // BOH 생성
            var bohDict = _proxy.LoadBohs(s, v)
                                    .GroupBy(boh => boh.GetKey())
                                    .ToDictionary(b => b.Key, b => b.ToList());
            bohDict.TryGetValue(borKey, out var bohs);
            if (bohs != null)
            {
                newActivity.AddBohs(bohs);
            }

            // SetUp 생성
            var setupList = _proxy.LoadItemSetupType(s, v);
            // Setup values are matched by item code, not item id.
            foreach (var setup in setupList.FindAll(a => a.ITEM_CODE == itemCode))
            {
                newActivity.SetSetupTypeValue(setup.SETUP_TYPE, setup.TYPE_VALUE);
            }

            // Timing is copied from the old activity, and the prepare and teardown spans below are
            // set to zero length at the old start and end.
            newActivity.ScheduleId = t;
            newActivity.DivisionCode = oldActivity.DivisionCode;
            newActivity.ResourceCode = oldActivity.ResourceCode;
            newActivity.StartTime = oldStartTime;
            newActivity.EndTime = oldEndTime;
            newActivity.ProcessTime = oldProcessTime;
            newActivity.SetQuantity(quantity);
            newActivity.MakeQuantity = 0;
            newActivity.IsFixed = false;
            newActivity.FixStartTime = null;
            newActivity.ApplyFixStartTime = false;
            newActivity.SetupTime = 0.0M;
            newActivity.PrepareStartTime = oldStartTime;
            newActivity.PrepareEndTime = oldStartTime;
            newActivity.PrepareTime = 0.0M;
            newActivity.TeardownStartTime = oldEndTime;
            newActivity.TeardownEndTime = oldEndTime;
            newActivity.TeardownTime = 0.0M;
            newActivity.OperationStatus = oldActivity.OperationStatus;
            newActivity.OperationStatusName = oldActivity.OperationStatusName;
            newActivity.IsParallel = false;
            newActivity.IsAccessible = true;
            // These flags mark the activity, its order and its task as newly added.
            newActivity.Added = true;
            newActivity.MoAdded = true;
            newActivity.TaskAdded = true;
            newActivity.SetResourceCnt(oldActivity.ResourceCnt);

            // Delay state is computed only when a delay configuration is present in the model.
            if (_model.ActivityDelayConfiguration != null)
            {
                newActivity.SetIsDelay(_model.ActivityDelayConfiguration);
            }

            newActivity.SetSkillCode();
        }
        catch (Exception ex)
        {
            // On failure the partly built activity is discarded and the dialog stays open.
            _log.Error("ChangeActivityBomCoItem Exception", ex);
            newActivity = null;
            DialogResult = DialogResult.None;
        }
    }
}
