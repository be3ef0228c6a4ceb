/*
 * Localizes UI objects by resource key and shows localized DevExpress message boxes. Each object's
 * keys are kept in a weak table, text is looked up by GetString, and UpdateControl writes it to
 * the member that fits the object's type. SetLocale switches the UI culture and Update replays
 * every stored key so visible text follows the new culture. The message box helpers translate
 * caption, text and each standard button, and can persist the do-not-show-again choice.
 */
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.view.control;
using NLog;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;

namespace SyncPlanLite.util;

[ProvideProperty("ResourceKey", typeof(Control))]
public partial class ControlTextExtender
{
   private static readonly Logger Log = LogManager.GetCurrentClassLogger();
   private readonly ResourceManager _baseResourceManager;
   private ResourceManager? _additionalResourceManager;

   /// <summary>
   /// Code-to-name lists per text key, read by CheckComboBox to relabel lookup rows.
   /// </summary>
   private readonly Dictionary<string, CodeNameInfo[]> _dictionary;
   /// <summary>
   /// Weak keys, so a registered control can still be collected; values are the key arrays.
   /// </summary>
   private readonly ConditionalWeakTable<object, string []> _controls = new();
   /// <summary>
   /// Cleared only while Update replays the stored keys, so UpdateControl does not store them
   /// again.
   /// </summary>
   private bool _addResourceKey = true;

   public ControlTextExtender(string resourceClassName)
   {
      _dictionary = [];
      ResourceClassName = resourceClassName;
      // Resources come from this class's assembly and are matched ignoring case.
      _baseResourceManager = new ResourceManager(ResourceClassName, GetType().Assembly) {IgnoreCase = true};
   }

   public void SetAdditionalResourceManager(ResourceManager resourceManager)
   {
      resourceManager.IgnoreCase = true;
      _additionalResourceManager = resourceManager;
   }

   [Description("Full name of resource class, like YourAppNamespace.Resource1")]
   public string ResourceClassName { get; set; }

   /// <summary>
   /// An unregistered object is returned as is, and UpdateControl(object) then uses its ToString as
   /// the key.
   /// </summary>
   public object GetResourceKey(object control)
   {
      return _controls.TryGetValue(control, out string[]? val) ? 
         val : control;
   }

   /// <summary>
   /// The additional manager wins when it has the key, then the base one; a key found in neither
   /// comes back unchanged, so "Ok" missing everywhere yields "Ok". A null key gives an empty
   /// string, and a lookup exception is logged and also gives an empty string.
   /// </summary>
   public string GetString(string str)
   {
      try
      {
         if (str == null) return "";
         var text = _baseResourceManager.GetString(str);
         if (_additionalResourceManager?.GetString(str) != null) text = _additionalResourceManager.GetString(str);
         text ??= str;
         return text;
      }
      catch (Exception ex)
      {
         Log.Error("GetString Type Error :", ex);
         return string.Empty;
      }
   }

   /// <summary>
   /// A null or empty key list unregisters the object.
   /// </summary>
   public void SetResourceKey(object control, params string[] keys)
   {
      if ((keys == null) || (keys.Length == 0))
      {
         _controls.Remove(control);
      }
      else
      {
         _controls.AddOrUpdate(control, keys);
      }
   }

   /// <summary>
   /// "detect" or an empty name means the current culture; an unknown name makes GetCultureInfo
   /// throw, and an unchanged UI culture returns without updating controls.
   /// </summary>
   public virtual void SetLocale(string localeName)
   {
      if (localeName == "detect" || string.IsNullOrEmpty(localeName))
         localeName = Thread.CurrentThread.CurrentCulture.Name;

      if (Thread.CurrentThread.CurrentUICulture == System.Globalization.CultureInfo.GetCultureInfo(localeName))
         return;

      Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(localeName);
      Update();
   }

   public virtual void SetTooltip(ToolTip toolTip, Control control, string key)
   {
      var value = GetString(key);
      toolTip.SetToolTip(control, value);
   }

   public virtual void Update()
   {
      _addResourceKey = false;
      // Keys are copied to a list first, so the table is not walked while controls are being
      // updated.
      foreach (var o in _controls.Select(entry => entry.Key).ToList())
         UpdateControl(o);
      _addResourceKey = true;
   }

   private void UpdateControl(object obj)
   {
      var key = GetResourceKey(obj);
      if (key is string[] arr) UpdateControl(obj, arr);
      else UpdateControl(obj, key.ToString() ?? string.Empty);
   }

   /// <summary>
   /// Keys go in the order OK, Cancel, optional, Save, matching the indexes the ButtonPanel case
   /// reads.
   /// </summary>
   public virtual void UpdateControl(ButtonPanel buttonPanel, string okText = "Ok", string cancelText = "Cancel", string optionText = "Option", string saveText = "Save")
   {
      string[] keys = [okText, cancelText, optionText, saveText]; 
      UpdateControl(buttonPanel, keys);
   }
   
   /// <summary>
   /// keys[0] gives the main text and keys[1] a tooltip or second text; at least one key is
   /// required, as keys[0] is read unconditionally.
   /// </summary>
   public virtual void UpdateControl(object obj, params string[] keys)
   {
      if (_addResourceKey) SetResourceKey(obj, keys);
      var text = GetString(keys[0]);
      bool hasSuperTip = keys.Any() && keys.Length > 1 && !string.IsNullOrWhiteSpace(keys[1]);

      switch (obj)
      {
         case DataGridViewColumn dataGridViewColumn:
            dataGridViewColumn.HeaderText = text;
            if (hasSuperTip)
               dataGridViewColumn.ToolTipText = GetString(keys[1]);
            break;
         case DataRow dataRow:
            // Column 1 holds the display text.
            dataRow[1] = text;
            break;
         case ButtonPanel buttonPanel:
            buttonPanel.TextOkButton = text;
            if (hasSuperTip)
            {
               buttonPanel.TextCancelButton = GetString(keys[1]);
            }

            // Missing or blank later keys leave those buttons' texts as they were.
            if (keys.Any() && keys.Length > 2 && !string.IsNullOrWhiteSpace(keys[2]))
            {
               buttonPanel.TextOptionalButton = GetString(keys[2]);
            }

            if (keys.Any() && keys.Length > 3 && !string.IsNullOrWhiteSpace(keys[3]))
            {
               buttonPanel.TextSaveButton = GetString(keys[3]);
            }
            break;
         case Control control:
            control.Text = text;
            break;
         case ToolStripItem toolStripItem:
            toolStripItem.Text = text;
            break;
         case BarItem barItem:
            // A blank first key keeps the existing caption but still builds the super tip from
            // keys[1].
            if (!string.IsNullOrWhiteSpace(keys[0]))
               barItem.Caption = text;
            if (hasSuperTip)
            {
               var superToolTip = new SuperToolTip();
               var superToolTipSetupArgs = new SuperToolTipSetupArgs();
               superToolTipSetupArgs.Title.Text = text;
               superToolTipSetupArgs.Contents.Text = GetString(keys[1]);
               superToolTip.Setup(superToolTipSetupArgs);
               barItem.SuperTip = superToolTip;
            }

            CheckComboBox(barItem, keys[0]);
            break;
         case BaseLayoutItem baseLayoutItem:
            baseLayoutItem.Text = text;
            break;
         case RibbonPageGroup ribbonPageGroup:
            ribbonPageGroup.Text = text;
            break;
         case RibbonPage ribbonPage:
            ribbonPage.Text = text;
            break;
         case GridColumn gridColumn:
            gridColumn.Caption = text;
            break;
         // A type matched by no case above reaches this cast, which throws InvalidCastException.
         default:
            ((Control)obj).Text = text;
            break;
      }
   }

   private void CheckComboBox(BarItem barItem, string key)
   {
      // Only a bar edit item with a lookup editor and a data source qualifies, and only when codes
      // were registered for this key through the infos overload.
      if (barItem is not BarEditItem { Edit: RepositoryItemLookUpEdit { DataSource: not null } repo } ) return;
      if (!_dictionary.TryGetValue(key, out CodeNameInfo[]? infos)) return;

      var dic = infos.ToDictionary(k => k.Code, v => v.Name);
      
      foreach (DataRow item in ((DataTable)repo.DataSource).Rows)
      {
         if (item.ItemArray.Length > 1)
         {
            // Column 0 holds a code, mapped to its name and then localized into column 1; a code
            // absent from the infos throws KeyNotFoundException.
            item[1] = GetString(dic[item[0].ToString() ?? string.Empty]);
         }
      }
   }

   /// <summary>
   /// The short form the form and the modules call for a notice: OK button, information icon.
   /// </summary>
   public DialogResult ShowMessageBox(string textId, string captionId = "Information")
   {
      return ShowMessageBox(textId, captionId, MessageBoxButtons.OK, MessageBoxIcon.Information);
   }

   public virtual DialogResult ShowMessageBox(string textId, string captionId,
      MessageBoxButtons button, MessageBoxIcon icon, bool doNotShowCheckbox = false, params object[] args)
   {
      string text = GetString(textId);
      // Omitting args still passes an empty array, so the text always goes through string.Format
      // and literal braces must be escaped.
      if (args != null)
      {
         text = string.Format(text, args);
      }

      string caption = GetString(captionId);

      XtraMessageBoxArgs mArgs = GetXtraMessageBoxArgs(button, icon, caption, text, doNotShowCheckbox);
      return XtraMessageBox.Show(mArgs);
   }

   /// <summary>
   /// XtraMessageBoxArgs 의 버튼 설정 로직 
   /// </summary>
   /// <param name="e"> 이벤트 인자 </param>
   /// <param name="button"> 버튼 옵션 </param>
   /// <param name="text"> 버튼에 표시할 텍스트 </param>
   private void SetButtonText(XtraMessageShowingArgs e, DialogResult button, string text)
   {
      if (e.Buttons[button] != null)
      {
         e.Buttons[button].Text = text;
      }
   }

   private XtraMessageBoxArgs GetXtraMessageBoxArgs(
      MessageBoxButtons button, MessageBoxIcon icon, string caption, string text, bool doNotShowCheckbox = false)
   {
      // Every standard button text is localized, then applied in Showing only to the buttons this
      // box has.
      Dictionary<DialogResult, string> buttonTexts = new Dictionary<DialogResult, string>
      {
         { DialogResult.OK, GetString("Ok") },
         { DialogResult.Cancel, GetString("Cancel") },
         { DialogResult.Yes, GetString("Yes") },
         { DialogResult.No, GetString("No") },
         { DialogResult.Abort, GetString("Abort") },
         { DialogResult.Retry, GetString("Retry") },
         { DialogResult.Ignore, GetString("Ignore") },
         { (DialogResult)10, GetString("TryAgain") }, // DialogResult.TryAgain, which Mono's WinForms lacks
         { (DialogResult)11, GetString("Continue") }, // DialogResult.Continue
      };
      
      var mArgs = new XtraMessageBoxArgs
      {
         Caption = caption, 
         Text = text,
         Icon = XtraMessageHelper.MessageBoxIconToIcon(icon),
         Buttons = CreateButtons(button).ToArray(), 
         DefaultButtonIndex = 2,
         DoNotShowAgainCheckBoxVisible = doNotShowCheckbox,
         DoNotShowAgainCheckBoxText = GetString("DoNotShowThisMessageAgain"),
      };
      
      mArgs.Showing += (sender, e) =>
      {
         foreach (var kvp in buttonTexts)
         {
            SetButtonText(e, kvp.Key, kvp.Value);
         }
      };
      
      // The checkbox state is restored from and saved to the registry only when the checkbox is
      // shown.
      if (doNotShowCheckbox)
      {
         mArgs.Load += (sender, e) =>
         {
            e.RestoreFromRegistry();
         };

         mArgs.Closed += (sender, e) =>
         {
            e.SaveToRegistry();
         };
      }
      
      return mArgs;
   }

   public virtual DialogResult ShowErrorMessageBox(string textId, string exceptionMessage = "", string captionId = "Error", bool doNotShowCheckbox = false)
   {
      string text = GetString(textId);
      // The message follows on a new line, so an empty one leaves a trailing newline.
      text += Environment.NewLine + exceptionMessage;
      string caption = GetString(captionId);

      XtraMessageBoxArgs mArgs = GetXtraMessageBoxArgs(MessageBoxButtons.OK, MessageBoxIcon.Error, caption, text, doNotShowCheckbox);

      return XtraMessageBox.Show(mArgs);
   }

   public void UpdateControl(object obj, string textId, CodeNameInfo[] infos)
   {
      // Dictionary.Add throws for a textId already registered, so each text key takes infos once
      // per extender.
      _dictionary.Add(textId, infos);
      UpdateControl(obj, [textId]);
   }
}
