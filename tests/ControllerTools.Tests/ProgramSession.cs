using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Services;
using Unity;

namespace ControllerTools.Tests
{
    /// <summary>
    /// Runs the program's own start (Program.Main) in an application domain of its own, with a
    /// working folder and an application configuration file of its own, and works its windows
    /// by their controls, as a person would.
    /// </summary>
    public class ProgramSession : MarshalByRefObject
    {
        private Thread _main;

        /// <summary>
        /// A new session: the folder gets the given configurations (copies of the shipped one,
        /// the TCP address pointed at the stand-in), the domain its own app.config.
        /// </summary>
        public static ProgramSession Create(string wifiAddress, params string[] configurationNames)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ct-" + Guid.NewGuid())).FullName;
            var shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.jcf"));
            foreach (var name in configurationNames)
            {
                File.WriteAllText(Path.Combine(folder, name), shipped.Replace("127.0.0.1", wifiAddress));
            }

            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(folder, "ControllerTools.exe.config")
            };
            File.WriteAllText(setup.ConfigurationFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration />");
            var domain = AppDomain.CreateDomain(folder, null, setup);
            var session = (ProgramSession)domain.CreateInstanceAndUnwrap(typeof(ProgramSession).Assembly.FullName, typeof(ProgramSession).FullName);
            session.Folder = folder;
            return session;
        }

        public string Folder { get; set; }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start()
        {
            Environment.CurrentDirectory = Folder;
            var main = typeof(PrivaZo.ControllerTools.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            _main = new Thread(() => main.Invoke(null, null)) { IsBackground = true };
            _main.SetApartmentState(ApartmentState.STA);
            _main.Start();
        }

        public bool Exited(int milliseconds)
        {
            return _main.Join(milliseconds);
        }

        public string InitialConfigFile()
        {
            return new SettingsStorage().GetInitialConfigFile();
        }

        /// <summary>
        /// A shown form of that type, else a control of that type on a shown form.
        /// </summary>
        private Control Find(string type)
        {
            var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
            return forms.LastOrDefault(f => f.GetType().Name == type) ??
                   forms.Select(f => Descendants(f).FirstOrDefault(c => c.GetType().Name == type)).LastOrDefault(c => c != null);
        }

        /// <summary>
        /// The form a control stands on: a control whose own handle is not made yet would run an
        /// Invoke on the calling thread.
        /// </summary>
        private static Control Owner(Control control)
        {
            return control.FindForm() ?? control;
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Waits until the form is shown and condition (a member path, see Read) is not empty.
        /// </summary>
        public bool WaitFor(string formType, string path = null, int milliseconds = 20000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (Find(formType) != null && (path == null || !string.IsNullOrEmpty(Read(formType, path))))
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Reads a member path from the form on its own thread, e.g. "Text",
        /// "statusBarConnectionPanel.Text".
        /// </summary>
        public string Read(string formType, string path)
        {
            var form = Find(formType);
            if (form == null)
            {
                return null;
            }

            string result = null;
            Owner(form).Invoke(new Action(() =>
            {
                object value = form;
                foreach (var member in path.Split('.'))
                {
                    if (value == null)
                    {
                        break;
                    }
                    var type = value.GetType();
                    var field = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    value = field != null ? field.GetValue(value) : type.GetProperty(member).GetValue(value, null);
                }
                var items = value as IEnumerable;
                result = value == null ? null : value is string || items == null ? value.ToString() : string.Join("\n", items.Cast<object>());
            }));
            return result;
        }

        /// <summary>
        /// Runs an action on a control of the form, by field name, without waiting (it may open a
        /// modal dialog): "click", "check", "node:N/N", "row:N" or "select:N".
        /// </summary>
        public void Act(string formType, string field, string action)
        {
            var form = Find(formType);
            var control = form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            Owner(form).BeginInvoke(new Action(() =>
            {
                if (action == "click")
                {
                    var item = control as ToolStripItem;
                    if (item != null)
                    {
                        item.PerformClick();
                    }
                    else
                    {
                        ((Button)control).PerformClick();
                    }
                }
                else if (action == "check")
                {
                    ((CheckBox)control).Checked = true;
                }
                else if (action.StartsWith("node:"))
                {
                    // A path of indexes from the root, e.g. "node:0/1".
                    var nodes = ((TreeView)control).Nodes;
                    TreeNode node = null;
                    foreach (var index in action.Substring("node:".Length).Split('/'))
                    {
                        node = nodes[int.Parse(index)];
                        nodes = node.Nodes;
                    }
                    node.TreeView.SelectedNode = node;
                }
                else if (action.StartsWith("row:"))
                {
                    var grid = (DataGridView)control;
                    grid.CurrentCell = grid.Rows[int.Parse(action.Substring("row:".Length))].Cells[0];
                }
                else
                {
                    control.GetType().GetProperty("SelectedIndex").SetValue(control, int.Parse(action.Substring("select:".Length)), null);
                }
            }));
            Thread.Sleep(300);
        }

        /// <summary>
        /// Sets a string member (path as for Read) on the control's thread.
        /// </summary>
        public void Write(string type, string path, string text)
        {
            var control = Find(type);
            Owner(control).Invoke(new Action(() =>
            {
                object target = control;
                var members = path.Split('.');
                for (var i = 0; i < members.Length - 1; i++)
                {
                    target = Member(target, members[i]);
                }
                var last = members[members.Length - 1];
                var field = target.GetType().GetField(last, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var property = target.GetType().GetProperty(last);
                var memberType = field != null ? field.FieldType : property.PropertyType;
                var value = Convert.ChangeType(text, Nullable.GetUnderlyingType(memberType) ?? memberType, CultureInfo.InvariantCulture);
                if (field != null)
                {
                    field.SetValue(target, value);
                }
                else
                {
                    property.SetValue(target, value, null);
                }
            }));
        }

        /// <summary>
        /// Calls one of the view's public methods without arguments on its thread.
        /// </summary>
        public void Call(string type, string method)
        {
            var control = Find(type);
            Owner(control).Invoke(new Action(() => control.GetType().GetMethod(method).Invoke(control, null)));
        }

        private static object Member(object target, string name)
        {
            var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field != null ? field.GetValue(target) : target.GetType().GetProperty(name).GetValue(target, null);
        }

        /// <summary>
        /// Raises one of the view's events, as its own controls do, without waiting (the handler
        /// may open a modal dialog).
        /// </summary>
        public void Raise(string type, string eventName, params string[] assignments)
        {
            RaiseWith(type, eventName, null, assignments);
        }

        /// <summary>
        /// Raises the event with arguments of the program's type argsType, its properties set
        /// from "Name=value" assignments.
        /// </summary>
        public void RaiseWith(string type, string eventName, string argsType, params string[] assignments)
        {
            var control = Find(type);
            FieldInfo field = null;
            for (var t = control.GetType(); field == null && t != null; t = t.BaseType)
            {
                field = t.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            var handler = (Delegate)field.GetValue(control);
            var args = Activator.CreateInstance(argsType != null
                ? typeof(PrivaZo.ControllerTools.Program).Assembly.GetType(argsType)
                : handler.GetType().GetMethod("Invoke").GetParameters()[1].ParameterType);
            foreach (var assignment in assignments)
            {
                var property = args.GetType().GetProperty(assignment.Substring(0, assignment.IndexOf('=')));
                var text = assignment.Substring(assignment.IndexOf('=') + 1);
                property.SetValue(args, Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            Owner(control).BeginInvoke(new Action(() => handler.DynamicInvoke(control, args)));
            Thread.Sleep(300);
        }

        /// <summary>
        /// Edits a parameter as its editor does: the value, and Include.
        /// </summary>
        public bool EditParameter(uint id, string value)
        {
            var parameter = PrivaZo.ControllerTools.Program.UnityContainer.Resolve<IParameterStoreService>().Get(id);
            parameter.Include = true;
            return parameter.SetValue(value);
        }

        public string ParameterValue(uint id)
        {
            var parameter = PrivaZo.ControllerTools.Program.UnityContainer.Resolve<IParameterStoreService>().Get(id);
            return parameter.ValueError ? null : parameter.GetValueString();
        }

        /// <summary>
        /// A property of each item of a collection (path as for Read), as text.
        /// </summary>
        public string[] Items(string type, string path, string property)
        {
            var control = Find(type);
            string[] items = null;
            Owner(control).Invoke(new Action(() =>
            {
                object value = control;
                foreach (var member in path.Split('.'))
                {
                    value = Member(value, member);
                }
                items = ((IEnumerable)value).Cast<object>().Select(i => Convert.ToString(Member(i, property), CultureInfo.InvariantCulture)).ToArray();
            }));
            return items;
        }

        /// <summary>
        /// The live data page's points as shown: "id=text".
        /// </summary>
        public string[] LiveValues()
        {
            var view = Find("LiveDataView");
            string[] values = null;
            Owner(view).Invoke(new Action(() =>
            {
                var model = (PrivaZo.ControllerTools.Models.LiveDataPagesModel)Member(view, "Model");
                // No results until the page's first read has completed.
                var results = model.CurrentPageResults;
                values = results == null ? new string[0] : results.OrderBy(r => r.Key).Select(r => r.Key + "=" + r.Value.FormatForDisplay()).ToArray();
            }));
            return values;
        }

        public string[] TabNames()
        {
            var form = (Form)Find("MainView");
            string[] names = null;
            Owner(form).Invoke(new Action(() =>
            {
                var tabs = (TabControl)form.GetType().GetField("pagesTabControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                names = tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
            }));
            return names;
        }

        public void Close(string formType)
        {
            var form = Find(formType);
            if (form != null)
            {
                form.BeginInvoke(new Action(((Form)form).Close));
            }
        }
    }
}
