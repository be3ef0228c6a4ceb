/*
 * Sends the ribbon's fix and unfix buttons and the Gantt chart's activity context-menu items to
 * SetFixedSelectActivities, passing true to fix the selected activities and false to unfix them,
 * so both entry points share one code path.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToastNotifications;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using NLog;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.util.file;
using SyncPlanLite.view;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using Timer = System.Threading.Timer;

namespace SyncPlanLite
{
    public partial class SmartGanttForm
    {
        public event EventHandler FormAbnormalClose;

        protected void FixedBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetFixedSelectActivities(true);
        }

        protected void UnFixedBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetFixedSelectActivities(false);
        }

        /// <summary>
        /// Virtual, so a derived form can change how the context menu fixes or unfixes without
        /// changing the ribbon buttons.
        /// </summary>
        public virtual void MainGantt_ActivityFixedMenuClick(object sender, EventArgs e)
        {
            SetFixedSelectActivities(true);
        }

        public virtual void MainGantt_ActivityUnfixedMenuClick(object sender, EventArgs e)
        {
            SetFixedSelectActivities(false);
        }
    }
}
