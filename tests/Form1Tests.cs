using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ListViewEmbeddedControls;
using Mono.Data.Sqlite;
using NUnit.Framework;

namespace Model45.Tests
{
    /// <summary>
    /// Each test starts Form1 on a fresh copy of tests/sample, with its own CropDss.Fle.
    /// </summary>
    [TestFixture]
    public class Form1Tests
    {
        static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Form1Tests).Assembly.Location), "../../.."));
        string dir, model, settings;
        Form1 form;

        [SetUp]
        public void SetUp()
        {
            dir = Path.Combine(Path.GetTempPath(), "model45-" + Guid.NewGuid().ToString("N"));
            model = Path.Combine(dir, "model");
            settings = Path.Combine(dir, "CropDss.Fle");
            Copy(Path.Combine(Repo, "tests/sample"), model);
            WriteSettings("");
        }

        [TearDown]
        public void TearDown()
        {
            if (form != null && !form.IsDisposed)
            {
                form.Dispose();
            }
            Directory.Delete(dir, true);
        }

        static void Copy(string from, string to)
        {
            foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(to + d.Substring(from.Length));
            }
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(f, to + f.Substring(from.Length));
            }
        }

        /// <summary>
        /// The shipped CropDss.Fle, pointed at the copy of the sample and at stubs/DSSAT.
        /// </summary>
        void WriteSettings(string editor)
        {
            List<string> lines = File.ReadAllLines(Path.Combine(Repo, "src/CropDss.Fle")).ToList();
            lines[lines.IndexOf("[MENU]") + 1] = "PATH=" + model;
            lines[lines.IndexOf("[DSSAT]") + 1] = "PATH=" + Path.Combine(Repo, "stubs/DSSAT");
            lines[lines.IndexOf("[TEXTEDITOR]") + 1] = "PATH=" + editor;
            File.WriteAllLines(settings, lines.ToArray());
        }

        /// <summary>
        /// Shows Form1 as Main does, with CropDss.Fle read from the test's folder.
        /// </summary>
        void Start()
        {
            form = new Form1();
            Program.ProgramPath = dir;
            form.Show();
            Application.DoEvents();
        }

        T Get<T>(string name) where T : Control
        {
            return (T)form.Controls[name];
        }

        object Field(string name)
        {
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Runs act on the first dialog of type T that opens while click runs.
        /// </summary>
        static void OnDialog<T>(Action<T> act, Action click) where T : Form
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += delegate
            {
                T d = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (d != null && d.Visible)
                {
                    t.Stop();
                    act(d);
                }
            };
            t.Start();
            click();
            t.Dispose();
        }

        [Test]
        public void StartListsExperimentsAndClimates()
        {
            Start();
            ListViewEx list = Get<ListViewEx>("expList");
            Assert.AreEqual(2, list.Items.Count);
            Assert.AreEqual(" 2", list.Items[1].Text);
            Assert.AreEqual("TH198001 SCX Potential production (1980-1982)", list.Items[0].SubItems[1].Text);
            for (int row = 0; row < 2; row++)
            {
                Assert.IsInstanceOf<CheckBox>(list.GetEmbeddedControl(2, row));
                Assert.IsInstanceOf<ProgressBar>(list.GetEmbeddedControl(3, row));
            }
            ComboBox climate = Get<ComboBox>("ccClimate");
            CollectionAssert.AreEqual(new[] { "Baseline", "A2 2050s" }, climate.Items);
            Assert.AreEqual(0, climate.SelectedIndex);
            CollectionAssert.AreEqual(new[] { @"C:\DSSAT45\Weather\Baseline", @"C:\DSSAT45\Weather\Baseline" }, (List<string>)Field("WstaFolder"));
            CollectionAssert.AreEqual(new[] { "1980-1982", "1990-1999" }, (List<string>)Field("WstaYear"));
        }

        [Test]
        public void ChoosingAnotherClimateLoadsItsOwnWeather()
        {
            Start();
            Get<ComboBox>("ccClimate").SelectedIndex = 1;
            CollectionAssert.AreEqual(new[] { @"C:\DSSAT45\Weather\A2_2050s" }, (List<string>)Field("WstaFolder"));
            CollectionAssert.AreEqual(new[] { "1980-1982" }, (List<string>)Field("WstaYear"));
        }

        [Test]
        public void SelectAllChecksEveryRowThenDeselectAllUnchecksThem()
        {
            Start();
            ListViewEx list = Get<ListViewEx>("expList");
            LinkLabel link = Get<LinkLabel>("linkLabel1");
            foreach (bool check in new[] { true, false })
            {
                Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
                Assert.AreEqual(check ? "Deselect All" : "Select All", link.Text);
                for (int row = 0; row < list.Items.Count; row++)
                {
                    Assert.AreEqual(check, ((CheckBox)list.GetEmbeddedControl(2, row)).Checked);
                }
            }
        }

        [Test]
        public void ConfigurationOkWritesTheValuesAndReloadsCancelChangesNothing()
        {
            string other = Path.Combine(dir, "other");
            Copy(model, other);
            File.WriteAllLines(Path.Combine(other, "Filex/EXP.LST"), new[] { "@N FILENAME EXT ENAME", " 7 TH198002 SCX Rainfed production (1980-1982)" });
            string[] before = File.ReadAllLines(settings);
            Start();
            Button config = Get<Button>("bnConfig");
            string shown = null;
            OnDialog<Configuration>(d =>
            {
                shown = d.Controls["tbModel"].Text;
                d.Controls["tbModel"].Text = other;
                ((Button)d.Controls["bnCancel"]).PerformClick();
            }, config.PerformClick);
            Assert.AreEqual(model, shown);
            CollectionAssert.AreEqual(before, File.ReadAllLines(settings));

            OnDialog<Configuration>(d =>
            {
                d.Controls["tbModel"].Text = other;
                d.Controls["tbDSSAT"].Text = "/opt/dssat";
                d.Controls["tbTextEditor"].Text = "xedit";
                ((Button)d.Controls["bnOK"]).PerformClick();
            }, config.PerformClick);
            before[1] = "PATH=" + other;
            before[3] = "PATH=/opt/dssat";
            before[5] = "PATH=xedit";
            CollectionAssert.AreEqual(before, File.ReadAllLines(settings));
            ListViewEx list = Get<ListViewEx>("expList");
            Assert.AreEqual(1, list.Items.Count);
            Assert.AreEqual(" 7", list.Items[0].Text);
            Assert.IsInstanceOf<CheckBox>(list.GetEmbeddedControl(2, 0));
        }
    }
}
