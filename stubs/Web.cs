// Plain stand-in for the applet framework's web part (applets, pages, controls, commands), which cannot be had.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.User;

namespace Welririx.UI.Web
{
    /// <summary>
    /// An applet shown in a modal page; it lives in the session, and so does its state.
    /// </summary>
    public class ChildVisualApplet
    {
        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

        protected string PagePath => HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
        protected virtual string PageUrl => PagePath;
        protected CompList CompList { get; } = new CompList();
        protected UserInfo CurrentUser { get; } = new UserInfo();
        public Controls.Page Page => HttpContext.Current.Handler as Controls.Page;

        protected void SaveStateValue(string key, object value) => m_State[key] = value;
        protected object GetStateValue(string key) => m_State.TryGetValue(key, out object value) ? value : null;
        protected void ClearStateValue(string key) => m_State.Remove(key);

        protected virtual Result SetDefaultValues() => Result.Success;
        protected virtual Result InitialLoad() => Result.Success;
        protected virtual void CleanUpStateSettings() { }
        internal Result Load() => SetDefaultValues() + InitialLoad();

        protected object NewComponent(string moniker, UserInfo user) =>
            Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(moniker)).First(t => t != null));

        protected Control FindControl(string id) => Page.FindControl(id);
        protected string GetDecoratedName(string id) => FindControl(id).ClientID;
        protected object GetControlValueContaining(string id) => (FindControl(id) as Grid)?.PostedState();

        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            HttpContext.Current.Session[url] = this;
            return Page.AddCommand(new Command("var f=document.createElement('iframe');f.id='wxModal';f.src=" + Command.Js(url) + ";f.title=" + Command.Js(title) +
                ";f.style.cssText='position:fixed;top:20px;left:20px;background:#fff;width:" + width + "px;height:" + height + "px';document.body.appendChild(f);"));
        }

        protected Result CloseModalView()
        {
            CleanUpStateSettings();
            return Page.AddCommand(new Command("parent.document.getElementById('wxModal').remove();"));
        }

        protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type) => Page.AddCommand(new CmdShowMessageBox(text, type));

        protected Result SetViewTabTitle(string text)
        {
            Page.Title = text;
            return Result.Success;
        }
    }
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// Runs the applet registered for its URL: SetDefaultValues and InitialLoad on first load,
    /// OnClickX on a postback from button X. Its commands render as one startup script.
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        private readonly List<Command> m_Commands = new List<Command>();

        public Result AddCommand(Command command)
        {
            m_Commands.Add(command);
            return Result.Success;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ChildVisualApplet applet = Session[Request.Path] as ChildVisualApplet;
            if (applet != null)
            {
                Result ret = !IsPostBack ? applet.Load() : Request.Form.AllKeys.Select(k => applet.GetType().GetMethod("OnClick" + k))
                    .FirstOrDefault(m => m != null)?.Invoke(applet, null) as Result ?? Result.Success;
                if (!ret.IsSuccess)
                {
                    AddCommand(new CmdShowMessageBox(ret.Description, CmdShowMessageBox.MessageBoxType.Information));
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.RegisterStartupScript(GetType(), "commands", string.Concat(m_Commands.Select(c => c.Script)), true);
        }
    }

    public class EditBox : TextBox { }

    /// <summary>
    /// A table with a checkbox a row; the data is kept in view state.
    /// </summary>
    public class Grid : WebControl
    {
        public Result AddData(DataTable table)
        {
            ViewState["Data"] = table;
            return Result.Success;
        }

        internal GridState PostedState()
        {
            GridState state = new GridState();
            foreach (string row in Page.Request.Form.GetValues(UniqueID) ?? new string[0])
            {
                state.SelectedRows.Add(new GridState.GridRow(row.Split('|')));
            }
            return state;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table border=\"1\" id=\"" + ClientID + "\">");
            if (ViewState["Data"] is DataTable table)
            {
                writer.Write("<tr><th></th>" + string.Concat(table.Columns.Cast<DataColumn>().Select(c => "<th>" + c.ColumnName + "</th>")) + "</tr>");
                foreach (DataRow row in table.Rows)
                {
                    writer.Write("<tr><td><input type=\"checkbox\" name=\"" + UniqueID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(string.Join("|", row.ItemArray)) + "\"/></td>" +
                        string.Concat(row.ItemArray.Select(v => "<td>" + HttpUtility.HtmlEncode(v) + "</td>")) + "</tr>");
                }
            }
            writer.Write("</table>");
        }
    }

    /// <summary>
    /// The rows of a grid posted as selected.
    /// </summary>
    public class GridState
    {
        public List<GridRow> SelectedRows { get; } = new List<GridRow>();

        public class GridRow
        {
            public GridRow(string[] values) => Cells = values.Select(v => new GridCell { Value = v }).ToList();
            public List<GridCell> Cells { get; }
        }

        public class GridCell
        {
            public object Value { get; set; }
        }
    }

    /// <summary>
    /// A piece of script for the browser.
    /// </summary>
    public class Command
    {
        public Command(string script) => Script = script;
        public string Script { get; }
        internal static string Js(string text) => HttpUtility.JavaScriptStringEncode(text, true);
    }

    public class CmdSetValidationMsg : Command
    {
        public CmdSetValidationMsg(string decoratedName, string text)
            : base("document.getElementById(" + Js(decoratedName) + ").insertAdjacentText('afterend'," + Js(text) + ");") { }
    }

    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Information }

        public CmdShowMessageBox(string text, MessageBoxType type) : base("alert(" + Js(text) + ");") { }
    }
}
