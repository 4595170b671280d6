using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ElroRel.Tests
{
    /// <summary>
    /// Gives each test a fresh copy of the shipped Config/ and Help/ as its working folder, the
    /// base dir "." as Program sets it, and new singletons; reaches the program's private members.
    /// </summary>
    static class TestEnvironment
    {
        public static string Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ElroRelTest_" + Guid.NewGuid().ToString("N"));
            foreach (string folder in new[] { "Config", "Help" })
            {
                string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(dir, folder, file.Substring(source.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            Directory.SetCurrentDirectory(dir);
            // Mono's file dialogs open in the folder kept in ~/.mono/mwf_config; one that no longer
            // exists opens its Desktop, which refuses a typed path, so they open here instead.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig")
                .GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", dir });
            Utils.SetBaseDir(".");
            NextStart();
            return dir;
        }

        /// <summary>
        /// Forgets what the program keeps in memory, as a new start of it in the same folder.
        /// </summary>
        public static void NextStart()
        {
            foreach (Type type in new[] { typeof(Data), typeof(Txt), typeof(KlaSettings), typeof(MelvatecModInt) })
            {
                type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
            }
        }

        /// <summary>
        /// The main form as Program creates it, shown, with the module of the given name selected
        /// as a double-click on the device list selects it.
        /// </summary>
        public static MainForm StartWithModule(string moduleName)
        {
            MainForm form = new MainForm();
            form.Show();
            Tick(Get(form, "deviceSelectPanel"));
            SelectRow(form, moduleName);
            Call(Get(form, "deviceSelectPanel"), "listView1_DoubleClick", null, EventArgs.Empty);
            return form;
        }

        public static void SelectRow(MainForm form, string moduleName)
        {
            ListView list = (ListView)Get(Get(form, "deviceSelectPanel"), "listView1");
            list.Items.Cast<ListViewItem>().First(item => item.SubItems[2].Text == moduleName.ToUpper()).Selected = true;
        }

        /// <summary>
        /// One tick of the form's or panel's timer, as the message loop runs it every interval.
        /// </summary>
        public static void Tick(object target)
        {
            Call(target, "timer1_Tick", null, EventArgs.Empty);
        }

        /// <summary>The error text of the main form's status bar.</summary>
        public static string Status(MainForm form)
        {
            return ((ToolStripStatusLabel)Get(form, "toolStripStatusLabel2")).Text;
        }

        public static object Get(object target, string name)
        {
            Type type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        /// <summary>
        /// Runs the action while a timer answers each modal box that opens: answer gets the open
        /// form and presses one of its buttons. Returns the texts of the boxes answered.
        /// </summary>
        public static string Answer(Action action, Func<Form, string> answer)
        {
            string texts = "";
            System.Collections.Generic.List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !before.Contains(f));
                string button = box == null ? null : answer(box);
                // A button that is still disabled, as the progress dialog's OK, is pressed later.
                if (box != null && Controls(box).OfType<Button>().All(b => b.Text != button || b.Enabled))
                {
                    before.Add(box);
                    // Mono's message box paints its text itself instead of holding it in a label.
                    FieldInfo message = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts += message?.GetValue(box) + " " + string.Join(" ", Controls(box).Select(c => c.Text)) + "\n";
                    // Pressed after this tick, so that a box the button opens is answered as well.
                    box.BeginInvoke(new Action(() => Press(box, button)));
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>
        /// Answers a file dialog: types the path into its file name box and presses its button.
        /// </summary>
        public static string ChooseFile(Form dialog, string path)
        {
            Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
            return Controls(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").Text;
        }

        /// <summary>
        /// A box without the button is closed, so that a test fails instead of waiting.
        /// </summary>
        public static void Press(Form form, string buttonText)
        {
            Button button = Controls(form).OfType<Button>().FirstOrDefault(b => b.Text == buttonText);
            if (button == null)
            {
                form.Close();
                return;
            }
            button.PerformClick();
        }

        public static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
