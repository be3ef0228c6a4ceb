/*
 * Checks the filter strings built by three toolbar groups. A check box adds its comparison only
 * while checked, and Clear unchecks it. A text box builds a LIKE with '%' around its text and
 * single quotes doubled, and blank text gives no filter. A combo box maps code 1 to True and code
 * 0 to False, and an empty FilterString means the group adds no condition.
 */
using SyncPlanLite.view.control.bar;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>The column filters that the toolbar groups of view/control/bar build.</summary>
public class BarGroupFilterTests
{
    [Fact]
    public void Check_box_filters_with_its_comparison_only_while_checked()
    {
        // The last argument is the starting checked state; unchecked gives an empty filter.
        var group = new CheckBoxBarButtonGroup("Done", "IsDone", "=", "True", false);
        Assert.Equal("", group.GetColumnFilter().FilterString);

        group = new CheckBoxBarButtonGroup("Done", "IsDone", "=", "True", true);
        Assert.Equal("[IsDone] = True", group.GetColumnFilter().FilterString);

        group.Clear();
        Assert.Equal("", group.GetColumnFilter().FilterString);
    }

    [Fact]
    public void Text_box_filters_with_like_around_the_text_and_doubles_quotes()
    {
        var group = new TextBoxWithLabelBarButtonGroup("Item", "ItemCode");
        Assert.Equal("", group.GetColumnFilter().FilterString);

        group.TextBoxValue("o'k");
        // The text o'k becomes o''k inside the quoted pattern.
        Assert.Equal("[ItemCode] LIKE '%o''k%'", group.GetColumnFilter().FilterString);

        group.TextBoxValue("   ");
        Assert.Equal("", group.GetColumnFilter().FilterString);
    }

    [Theory]
    [InlineData("1", "[Active] = True")]
    [InlineData("0", "[Active] = False")]
    [InlineData("", "")]
    public void Combo_box_codes_one_and_zero_filter_true_and_false(string code, string expected)
    {
        // The dictionary maps codes to display texts; the filter is built from the code that is
        // set.
        var group = new ComboBoxWithLabelBarButtonGroup("Active", "Active", new Dictionary<string, string> { ["1"] = "Yes", ["0"] = "No" });

        group.SetEditValue(code);

        Assert.Equal(expected, group.GetColumnFilter().FilterString);
    }
}

internal static class BarGroupTestExtensions
{
    /// <summary>Puts text into the group's text box, as typing and Enter do.</summary>
    public static void TextBoxValue(this TextBoxWithLabelBarButtonGroup group, string text)
    {
        // Single throws if the group holds more or fewer than one BarEditItem.
        var edit = group.ItemLinks.Select(l => l.Item).OfType<DevExpress.XtraBars.BarEditItem>().Single();
        edit.EditValue = text;
    }
}
