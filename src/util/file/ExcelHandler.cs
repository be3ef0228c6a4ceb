/*
 * Writes the visible columns and rows of a DataGridView to a CSV file chosen through a save
 * dialog. ExportCsv writes one header line from the column header texts, then one line per row.
 * ExportHeaderGridCsv first adds one or two heading rows built from ColumnInfo lists, skipping
 * entries whose Code is "Id" or "Group". Cell values pass through CsvField for quoting, and
 * nothing is written unless the dialog returns OK. Any exception is logged instead of thrown, and
 * Export is an empty virtual hook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NLog;
using SmartGanttConfiguration.info;

namespace SyncPlanLite.util.file;

public class ExcelHandler
{
    protected static readonly Logger _log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Does nothing here; a subclass can override it.
    /// </summary>
    public virtual void Export(DataGridView dataGridView)
    {
    }

    public virtual void ExportCsv(DataGridView dataGridView, string fileName)
    {
        try
        {
            var content = new List<string>();
            var columns = dataGridView.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible)
                .Select(column => column.HeaderText.Replace("\n", "")).ToArray();
            var columnHeaderLine = string.Join(",", columns);
            content.Add(columnHeaderLine);
            // Cell values are quoted where needed, so a comma, quote or newline stays inside its
            // field; a null value becomes an empty field.
            var noneChecked = dataGridView.Rows.Cast<DataGridViewRow>().Select(row => string.Join(",",
                row.Cells.Cast<DataGridViewCell>().Where(cell => cell.Visible).Select(cell => CsvField(cell.Value)))).ToArray();
            content.AddRange(noneChecked);
            // The suggested name ends with a 14-digit timestamp running from year to second, so
            // repeated exports offer distinct names.
            var csvFileSaveDialog = GetSaveDialog("csv", $"Smart Gantt {fileName} {DateTime.Now:yyyyMMddHHmmss}");

            if (csvFileSaveDialog.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllLines(csvFileSaveDialog.FileName, content, Encoding.UTF8);
            }
        }
        catch (Exception ex)
        {
            _log.Error("Excel Export Exception", ex);
        }
    }

    public virtual void ExportHeaderGridCsv(DataGridView dataGridView, string fileName, List<ColumnInfo> headerHeaderColumn, List<ColumnInfo> headerColumn)
    {
        try
        {
            // A null Name becomes an empty field, because string.Join treats null elements as
            // empty.
            var content = new List<string>
            {
                string.Join(",", headerHeaderColumn.Where(a => a.Code != "Id" && a.Code != "Group")
                    .Select(a=> a.Name?.Replace("\n", "")).ToList())
            };

            // The second heading row is optional and is left out when headerColumn is null.
            if (headerColumn != null)
            {
                // As in the first row, newlines are removed from these names and each name is
                // quoted where needed.
                content.Add(string.Join(",", headerColumn.Where(a => a.Code != "Id" && a.Code != "Group")
                    .Select(a => CsvField(a.Name?.Replace("\n", "").Replace("\r", ""))).ToList()));
            }

            // Commas are stripped from grid header texts so that each header stays a single field
            // without quoting.
            var columns = dataGridView.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible)
                .Select(column => column.HeaderText.Replace("\n", "").Replace(",", "")).ToArray();
            var columnHeaderLine = string.Join(",", columns);
            content.Add(columnHeaderLine);
            var noneChecked = dataGridView.Rows.Cast<DataGridViewRow>().Select(row => string.Join(",",
                row.Cells.Cast<DataGridViewCell>().Where(cell => cell.Visible).Select(cell => CsvField(cell.Value)))).ToArray();
            content.AddRange(noneChecked);
            // Unlike ExportCsv, this offers the caller's fileName as given, with no timestamp
            // added.
            var csvFileSaveDialog = GetSaveDialog("csv", fileName);

            if (csvFileSaveDialog.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllLines(csvFileSaveDialog.FileName, content, Encoding.UTF8);
            }
        }
        catch (Exception ex)
        {
            _log.Error("Excel Export Exception", ex);
        }
    }

    /// <summary>
    /// Any fileType other than "excel" gives a .csv default extension and a filter offering CSV or
    /// all files; the dialog is returned unopened, so the caller decides when to show it.
    /// </summary>
    public virtual SaveFileDialog GetSaveDialog(string fileType, string fileName)
    {
        var fileSaveDialog = new SaveFileDialog()
        {
            CheckPathExists = true,
            AddExtension = true,
            ValidateNames = true,
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            DefaultExt = fileType.Equals("excel") ? ".xlsx" : ".csv",
            Filter = fileType.Equals("excel") ? "Microsoft Excel Workbook (*xls)|*.xlsx" : "CSV file (*.csv)|*.csv| All Files (*.*)|*.*",
            FileName = fileName
        };

        return fileSaveDialog;
    }

    /// <summary>
    /// Quotes a field only when it holds a comma, quote, CR or LF, doubling each inner quote: a,"b"
    /// becomes "a,""b""", while plain text is returned unchanged and null gives an empty string.
    /// </summary>
    private static string CsvField(object value)
    {
        var text = value?.ToString() ?? "";
        return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
    }
}
