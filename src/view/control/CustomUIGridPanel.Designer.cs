namespace SyncPlanLite.view.control;

partial class CustomUIGridPanel
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _saveDockLayoutTimer?.Dispose();
            _saveDockLayoutTimer = null;
            _floatPanelMaximizer?.Dispose();
            _floatPanelMaximizer = null;
            if (components != null) components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        dockManager1 = new DevExpress.XtraBars.Docking.DockManager(components);
        ((System.ComponentModel.ISupportInitialize)dockManager1).BeginInit();
        SuspendLayout();
        // 
        // dockManager1
        // 
        dockManager1.Form = this;
        dockManager1.TopZIndexControls.AddRange(new[] { "DevExpress.XtraBars.BarDockControl", "DevExpress.XtraBars.StandaloneBarDockControl", "System.Windows.Forms.MenuStrip", "System.Windows.Forms.StatusStrip", "System.Windows.Forms.StatusBar", "DevExpress.XtraBars.Ribbon.RibbonStatusBar", "DevExpress.XtraBars.Ribbon.RibbonControl", "DevExpress.XtraBars.Navigation.OfficeNavigationBar", "DevExpress.XtraBars.Navigation.TileNavPane", "DevExpress.XtraBars.TabFormControl", "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl", "DevExpress.XtraBars.ToolbarForm.ToolbarFormControl" });
        // 
        // CustomUIGridPanel
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Name = "CustomUIGridPanel";
        Size = new System.Drawing.Size(1888, 677);
        ((System.ComponentModel.ISupportInitialize)dockManager1).EndInit();
        ResumeLayout(false);
    }

    #endregion

    protected DevExpress.XtraBars.Docking.DockManager dockManager1;

}
