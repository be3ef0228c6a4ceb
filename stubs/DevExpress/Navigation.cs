// Stand-in for DevExpress WinForms: DevExpress.XtraBars.Navigation's TabPane and TabNavigationPage.
// Written from the callers in this repository (SettingForm and its designer part). The pane is a
// WinForms tab control whose pages are its tab pages: SelectedPageIndex picks the shown page, and
// SelectedPageChanged tells the new page. Page captions are the tabs'
// texts; appearance is left to WinForms.
namespace DevExpress.XtraBars.Navigation
{
    public delegate void SelectedPageChangedEventHandler(object sender, SelectedPageChangedEventArgs e);

    /// <summary>A page of a TabPane; its Caption is the tab's text.</summary>
    public class TabNavigationPage : TabPage
    {
        public string Caption { get => Text; set => Text = value; }
    }

    /// <summary>Pages shown one at a time under their tabs.</summary>
    public class TabPane : TabControl
    {
        private TabPage shown;

        public TabPageCollection Pages => TabPages;

        public int SelectedPageIndex { get => SelectedIndex; set => SelectedIndex = value; }

        public event SelectedPageChangedEventHandler SelectedPageChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var old = shown;
            shown = SelectedTab;
            if (old != shown) SelectedPageChanged?.Invoke(this, new SelectedPageChangedEventArgs(shown));
        }
    }
}
