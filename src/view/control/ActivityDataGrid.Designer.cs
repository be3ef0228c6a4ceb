using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.info;
using SyncPlanLite.view.control.bar;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace SyncPlanLite.view.control
{
    partial class ActivityDataGrid
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BarButtonItem barButtonItem1;
        private Bar bar;
        private BarManager barManger;
        private GridControl gridControl;
        private GridView gridView;
        private DataTable dataTable;
        private PanelControl gridPanel;
        private BarButtonItem searchBarButtonItem;
        private BarButtonItem clearBarButtonItem;
        private BarButtonItem excelDownBarButtonItem;
        private BarCheckItem pressCtrlBarCheckItem;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem activityBatchSelectMenu;
        private BarButtonItem activityUnassignedMenu;
        private BarButtonItem activityDeleteMenu;
        private BarButtonItem activityQtyMoveMenu;
        private PopupMenu contextMenu;
        private PopupMenu popupMenu;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityDataGrid));
            this.dataTable = new System.Data.DataTable();
            this.gridPanel = new DevExpress.XtraEditors.PanelControl();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.barManger = new DevExpress.XtraBars.BarManager(this.components);
            this.bar = new DevExpress.XtraBars.Bar();
            this.searchBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.clearBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.excelDownBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.pressCtrlBarCheckItem = new DevExpress.XtraBars.BarCheckItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.activityBatchSelectMenu = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.activityUnassignedMenu = new DevExpress.XtraBars.BarButtonItem();
            this.activityDeleteMenu = new DevExpress.XtraBars.BarButtonItem();
            this.activityQtyMoveMenu = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanel)).BeginInit();
            this.gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManger)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // dataTable
            // 
            this.dataTable.Namespace = "";
            // 
            // gridPanel
            // 
            this.gridPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridPanel.Controls.Add(this.gridControl);
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPanel.Location = new System.Drawing.Point(0, 24);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.Size = new System.Drawing.Size(1161, 506);
            this.gridPanel.TabIndex = 2;
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(1161, 506);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {this.gridView});
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsClipboard.ClipboardMode = DevExpress.Export.ClipboardMode.Formatted;
            this.gridView.OptionsClipboard.CopyColumnHeaders = DevExpress.Utils.DefaultBoolean.True;
            this.gridView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.GridViewOnRowClick);
            this.gridView.CustomRowCellEditForEditing += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewOnCustomRowCellEditForEditing);
            this.gridView.ColumnPositionChanged += new System.EventHandler(this.GridView_ColumnPositionChanged);
            this.gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.GridViewOnCellValueChanged);
            this.gridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridViewOnMouseDown);
            // 
            // barManger
            // 
            this.barManger.AllowCustomization = false;
            this.barManger.AllowQuickCustomization = false;
            this.barManger.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar});
            this.barManger.DockControls.Add(this.barDockControlTop);
            this.barManger.DockControls.Add(this.barDockControlBottom);
            this.barManger.DockControls.Add(this.barDockControlLeft);
            this.barManger.DockControls.Add(this.barDockControlRight);
            this.barManger.Form = this;
            this.barManger.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.searchBarButtonItem,
            this.clearBarButtonItem,
            this.excelDownBarButtonItem,
            this.pressCtrlBarCheckItem,
            this.activityBatchSelectMenu,
            this.activityUnassignedMenu,
            this.activityDeleteMenu,
            this.activityQtyMoveMenu});
            this.barManger.MainMenu = this.bar;
            this.barManger.MaxItemId = 8;
            // 
            // bar
            // 
            this.bar.BarItemHorzIndent = 10;
            this.bar.BarName = "bar";
            this.bar.DockCol = 0;
            this.bar.DockRow = 0;
            this.bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.searchBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.clearBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.excelDownBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.pressCtrlBarCheckItem)});
            this.bar.OptionsBar.UseWholeRow = true;
            this.bar.Text = "bar";
            // 
            // searchBarButtonItem
            // 
            this.searchBarButtonItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.searchBarButtonItem.Id = 0;
            this.searchBarButtonItem.Name = "searchBarButtonItem";
            this.searchBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SearchBarButtonItem_CheckedChanged);
            // 
            // clearBarButtonItem
            // 
            this.clearBarButtonItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.clearBarButtonItem.Id = 1;
            this.clearBarButtonItem.Name = "clearBarButtonItem";
            this.clearBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ClearBarButtonItem_CheckedChanged);
            // 
            // excelDownBarButtonItem
            // 
            this.excelDownBarButtonItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.excelDownBarButtonItem.Id = 2;
            this.excelDownBarButtonItem.Name = "excelDownBarButtonItem";
            this.excelDownBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ExcelDownBarButtonItem_CheckedChanged);
            // 
            // pressCtrlBarCheckItem
            // 
            this.pressCtrlBarCheckItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.pressCtrlBarCheckItem.Caption = "Ctrl 키 입력";
            this.pressCtrlBarCheckItem.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.pressCtrlBarCheckItem.Id = 3;
            this.pressCtrlBarCheckItem.Name = "pressCtrlBarCheckItem";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManger;
            this.barDockControlTop.Size = new System.Drawing.Size(1161, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 530);
            this.barDockControlBottom.Manager = this.barManger;
            this.barDockControlBottom.Size = new System.Drawing.Size(1161, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManger;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 506);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1161, 24);
            this.barDockControlRight.Manager = this.barManger;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 506);
            // 
            // activityBatchSelectMenu
            // 
            this.activityBatchSelectMenu.ActAsDropDown = true;
            this.activityBatchSelectMenu.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.activityBatchSelectMenu.Caption = "작업 일괄 선택";
            this.activityBatchSelectMenu.DropDownControl = this.popupMenu;
            this.activityBatchSelectMenu.Id = 4;
            this.activityBatchSelectMenu.Name = "activityBatchSelectMenu";
            // 
            // popupMenu
            // 
            this.popupMenu.Manager = this.barManger;
            this.popupMenu.Name = "popupMenu";
            // 
            // activityUnassignedMenu
            // 
            this.activityUnassignedMenu.Caption = "작업 미할당";
            this.activityUnassignedMenu.Id = 5;
            this.activityUnassignedMenu.Name = "activityUnassignedMenu";
            this.activityUnassignedMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ActivityUnassignedMenu_ItemClick);
            // 
            // activityDeleteMenu
            // 
            this.activityDeleteMenu.Caption = "작업 삭제";
            this.activityDeleteMenu.Id = 6;
            this.activityDeleteMenu.Name = "activityDeleteMenu";
            this.activityDeleteMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ActivityDeleteMenu_ItemClick);
            // 
            // activityQtyMoveMenu
            // 
            this.activityQtyMoveMenu.Caption = "물량 이동";
            this.activityQtyMoveMenu.Id = 7;
            this.activityQtyMoveMenu.Name = "activityQtyMoveMenu";
            this.activityQtyMoveMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ActivityQtyMoveMenu_ItemClick);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // contextMenu
            // 
            this.contextMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.activityBatchSelectMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.activityUnassignedMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.activityDeleteMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.activityQtyMoveMenu)});
            this.contextMenu.Manager = this.barManger;
            this.contextMenu.Name = "contextMenu";
            // 
            // ActivityDataGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridPanel);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ActivityDataGrid";
            this.Size = new System.Drawing.Size(1161, 530);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanel)).EndInit();
            this.gridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManger)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
