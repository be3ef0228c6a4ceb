using DevExpress.Utils;
using DevExpress.XtraEditors;
using SyncPlanLite.view.control;

namespace SyncPlanLite.view.form;

partial class AccessRightForm
{
    private System.ComponentModel.IContainer components;
    protected ActivityDataGrid rolePermissionGrid;
    protected SplitContainerControl splitContainer;
    protected ActivityDataGrid accessRightGrid;
    protected ToolTipController toolTip;
    protected GroupControl rolePermissionGroupControl;
    protected GroupControl accessRightGroupControl;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessRightForm));
        rolePermissionGrid = new ActivityDataGrid();
        splitContainer = new SplitContainerControl();
        rolePermissionGroupControl = new GroupControl();
        accessRightGroupControl = new GroupControl();
        accessRightGrid = new ActivityDataGrid();
        toolTip = new ToolTipController(components);
        ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
        ((System.ComponentModel.ISupportInitialize)splitContainer.Panel1).BeginInit();
        splitContainer.Panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)splitContainer.Panel2).BeginInit();
        splitContainer.Panel2.SuspendLayout();
        splitContainer.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)rolePermissionGroupControl).BeginInit();
        rolePermissionGroupControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)accessRightGroupControl).BeginInit();
        accessRightGroupControl.SuspendLayout();
        SuspendLayout();
        // 
        // rolePermissionGrid
        // 
        rolePermissionGrid.BarVisible = false;
        rolePermissionGrid.ContextMenuStripVisible = false;
        rolePermissionGrid.Dock = DockStyle.Fill;
        rolePermissionGrid.Location = new Point(2, 26);
        rolePermissionGrid.Name = "rolePermissionGrid";
        rolePermissionGrid.Size = new Size(336, 136);
        rolePermissionGrid.TabIndex = 2;
        rolePermissionGrid.Load += ActivityDataGrid_Load;
        // 
        // splitContainer
        // 
        splitContainer.Dock = DockStyle.Fill;
        splitContainer.Horizontal = false;
        splitContainer.Location = new Point(10, 10);
        splitContainer.Name = "splitContainer1";
        splitContainer.Panel1.Controls.Add(rolePermissionGroupControl);
        splitContainer.Panel2.Controls.Add(accessRightGroupControl);
        splitContainer.Size = new Size(340, 403);
        splitContainer.SplitterPosition = 164;
        splitContainer.TabIndex = 0;
        // 
        // rolePermissionGroupControl
        // 
        rolePermissionGroupControl.AppearanceCaption.Font = new Font("Tahoma", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
        rolePermissionGroupControl.AppearanceCaption.Options.UseFont = true;
        rolePermissionGroupControl.Controls.Add(rolePermissionGrid);
        rolePermissionGroupControl.Dock = DockStyle.Fill;
        rolePermissionGroupControl.Location = new Point(0, 0);
        rolePermissionGroupControl.Name = "groupControl1";
        rolePermissionGroupControl.Size = new Size(340, 164);
        rolePermissionGroupControl.TabIndex = 1;
        rolePermissionGroupControl.Text = "rolePermissionLabel";
        // 
        // accessRightGroupControl
        // 
        accessRightGroupControl.AppearanceCaption.Font = new Font("Tahoma", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
        accessRightGroupControl.AppearanceCaption.Options.UseFont = true;
        accessRightGroupControl.Controls.Add(accessRightGrid);
        accessRightGroupControl.Dock = DockStyle.Fill;
        accessRightGroupControl.Location = new Point(0, 0);
        accessRightGroupControl.Name = "groupControl2";
        accessRightGroupControl.Size = new Size(340, 229);
        accessRightGroupControl.TabIndex = 3;
        accessRightGroupControl.Text = "accessRightLabel";
        // 
        // accessRightGrid
        // 
        accessRightGrid.BarVisible = false;
        accessRightGrid.ContextMenuStripVisible = false;
        accessRightGrid.Dock = DockStyle.Fill;
        accessRightGrid.Location = new Point(2, 26);
        accessRightGrid.Name = "accessRightGrid";
        accessRightGrid.Size = new Size(336, 201);
        accessRightGrid.TabIndex = 4;
        // 
        // AccessRightForm
        // 
        AutoScaleDimensions = new SizeF(7F, 14F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(360, 423);
        Controls.Add(splitContainer);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AccessRightForm";
        Padding = new Padding(10);
        Text = "DataAccessRightForm";
        ((System.ComponentModel.ISupportInitialize)splitContainer.Panel1).EndInit();
        splitContainer.Panel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitContainer.Panel2).EndInit();
        splitContainer.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
        splitContainer.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)rolePermissionGroupControl).EndInit();
        rolePermissionGroupControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)accessRightGroupControl).EndInit();
        accessRightGroupControl.ResumeLayout(false);
        ResumeLayout(false);
    }
}
