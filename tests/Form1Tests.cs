/*
 * NUnit tests that drive Form1 through its named controls, private fields and protected handlers.
 * Each test runs in its own temporary folder, which holds a copy of tests/sample under "model" and
 * a CropDss.Fle pointing at that copy, at the repository's stubs/DSSAT folder and at a text
 * editor. Any file a test changes must be in place before Start, because Form1 reads the settings
 * and experiment list when it is shown. Modal dialogs block PerformClick, so OnDialog reaches them
 * through a timer that ticks inside the dialog's own message loop. TearDown disposes the form and
 * deletes the whole folder.
 */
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
        /// <summary>
        /// Three levels up from the test assembly's folder; this only finds the repository if the
        /// build output lies exactly that deep.
        /// </summary>
        static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Form1Tests).Assembly.Location), "../../.."));
        string dir, model, settings;
        Form1 form;

        [SetUp]
        public void SetUp()
        {
            // A new GUID in "N" form (32 hex digits, no hyphens) gives each test a folder no other
            // run shares.
            dir = Path.Combine(Path.GetTempPath(), "model45-" + Guid.NewGuid().ToString("N"));
            model = Path.Combine(dir, "model");
            settings = Path.Combine(dir, "CropDss.Fle");
            Copy(Path.Combine(Repo, "tests/sample"), model);
            // An empty editor path, so the [TEXTEDITOR] line becomes just "PATH=".
            WriteSettings("");
        }

        [TearDown]
        public void TearDown()
        {
            // form is null if a test failed before Start, and already disposed when Form1 closed
            // itself after a run.
            if (form != null && !form.IsDisposed)
            {
                form.Dispose();
            }
            // Recursive, so the copied sample and any Output databases written by a run go too.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Rebuilds each path by cutting the source prefix and appending the rest to `to`, so
        /// `from` must not end in a separator; File.Copy does not overwrite, so `to` should be new.
        /// </summary>
        static void Copy(string from, string to)
        {
            foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(to + d.Substring(from.Length));
            }
            // GetDirectories never returns `from` itself, so `to` is created here for the case
            // where the source has no subfolders.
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
            // Each value line becomes "PATH=" plus a path; the five characters of "PATH=" are
            // exactly what Configuration.GetValue cuts off, so "PATH=/tmp/x/model" shows as
            // "/tmp/x/model".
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
            // Set before Show, which raises Load, so the settings are read from this test's
            // folder.
            Program.ProgramPath = dir;
            form.Show();
            // Runs the queued window messages, so the list and its cell controls are built before
            // the test looks at them.
            Application.DoEvents();
        }

        T Get<T>(string name) where T : Control
        {
            // The key indexer searches only the form's direct children by Name; a missing name
            // gives null.
            return (T)form.Controls[name];
        }

        object Field(string name)
        {
            // A misspelt field name makes GetField return null and this line throw.
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Raise(Control c, string method, EventArgs e)
        {
            // The method is matched on the exact runtime type of e, so e must be the handler's
            // declared argument type.
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Runs act on the first dialog of type T, other than Form1, that opens while click runs.
        /// </summary>
        void OnDialog<T>(Action<T> act, Action click) where T : Form
        {
            // A Forms timer ticks on the UI thread, and a modal dialog's nested message loop keeps
            // dispatching its ticks while click is blocked.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += delegate
            {
                // When T is Form, Form1 itself would match, so it is excluded.
                T d = Application.OpenForms.OfType<T>().FirstOrDefault(f => f != form);
                // A form can appear in OpenForms before it is shown, so act waits until it is
                // visible.
                if (d != null && d.Visible)
                {
                    // Stopped before act, because act can pump messages and would otherwise run a
                    // second time.
                    t.Stop();
                    act(d);
                }
            };
            t.Start();
            click();
            // If no dialog opened, act never ran; the timer is dropped here either way.
            t.Dispose();
        }

        [Test]
        public void StartListsExperimentsAndClimates()
        {
            Start();
            ListViewEx list = Get<ListViewEx>("expList");
            Assert.AreEqual(2, list.Items.Count);
            // The number column keeps the leading space of the EXP.LST field.
            Assert.AreEqual(" 2", list.Items[1].Text);
            Assert.AreEqual("TH198001 SCX Potential production (1980-1982)", list.Items[0].SubItems[1].Text);
            for (int row = 0; row < 2; row++)
            {
                // Column 2 of each row holds a CheckBox and column 3 a ProgressBar.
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
            // Setting the index raises the change event; the lists end up with one entry, so they
            // are replaced rather than appended to.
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
                // Each pass toggles: the first click checks every row and relabels the link
                // "Deselect All", the second undoes both.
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
            // A second model folder with one experiment numbered 7, so a reload from it is visible
            // in the list.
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
            // The dialog shows the path with its "PATH=" prefix removed.
            Assert.AreEqual(model, shown);
            // Cancel leaves the file untouched even though a text box was edited; only OK writes.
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
            // After OK, Form1 lists the experiments of the new model folder.
            Assert.AreEqual(1, list.Items.Count);
            Assert.AreEqual(" 7", list.Items[0].Text);
            Assert.IsInstanceOf<CheckBox>(list.GetEmbeddedControl(2, 0));
        }
        /// <summary>
        /// The rows of the table of an Output database, as column name to value.
        /// </summary>
        List<Dictionary<string, double>> Rows(string file, string table, out List<string> units)
        {
            // Every column except Smucode is read as a number; Smucode values go to units in the
            // order the SELECT returns the rows.
            List<Dictionary<string, double>> rows = new List<Dictionary<string, double>>();
            units = new List<string>();
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(model, "Output/" + file)))
            {
                c.Open();
                SqliteCommand cmd = c.CreateCommand();
                cmd.CommandText = "SELECT * FROM [" + table + "]";
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        Dictionary<string, double> row = new Dictionary<string, double>();
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            if (r.GetName(i) != "Smucode")
                            {
                                row[r.GetName(i)] = Convert.ToDouble(r.GetValue(i));
                            }
                        }
                        units.Add(r.GetString(r.GetOrdinal("Smucode")));
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        [Test]
        public void RunWritesEachUnitsRowsAndMeanAndSdToItsOwnCodesDatabases()
        {
            // Experiments of other crops: a checked MZX one and an unchecked RIX one.
            string filex = Path.Combine(model, "Filex");
            // Copies of TH198002.SCX under other crop extensions, listed as experiments 3 and 4,
            // so they take rows 2 and 3.
            File.Copy(Path.Combine(filex, "TH198002.SCX"), Path.Combine(filex, "TH198003.MZX"));
            File.Copy(Path.Combine(filex, "TH198002.SCX"), Path.Combine(filex, "TH198004.RIX"));
            File.AppendAllText(Path.Combine(filex, "EXP.LST"), " 3 TH198003 MZX Maize (1980-1982)\n 4 TH198004 RIX Rice (1980-1982)\n");
            Start();
            ((CheckBox)Get<ListViewEx>("expList").GetEmbeddedControl(2, 0)).Checked = true;
            ((CheckBox)Get<ListViewEx>("expList").GetEmbeddedControl(2, 2)).Checked = true;
            // The run finishes inside this call; the model program pauses 30 ms after each row it
            // writes.
            Get<Button>("bnConvert").PerformClick();
            Assert.IsTrue(form.IsDisposed, "the window closes after the run");
            // count is private to Form1 and is only read here to see that it moved past zero.
            Assert.Greater((int)Field("count"), 0, "the watcher saw Summary.out grow");

            // SMU066 has two units, SMU150 one; the experiment runs three years.
            var codes = new[] { new { Sub = "066", Units = new[] { "THKKTH66000001", "THKKTH66000002" } },
                                new { Sub = "150", Units = new[] { "THUBTH15000001" } } };
            foreach (var code in codes)
            {
                List<string> rawUnits, meanUnits;
                List<Dictionary<string, double>> raw = Rows("TH198001_RAW_" + code.Sub + ".MDB", code.Sub, out rawUnits);
                List<Dictionary<string, double>> mean = Rows("TH198001_" + code.Sub + ".MDB", code.Sub, out meanUnits);
                // Three years per unit, so SMU066 gives six raw rows, each unit three times in a
                // row, and one mean row per unit.
                CollectionAssert.AreEqual(code.Units.SelectMany(u => new[] { u, u, u }).ToList(), rawUnits);
                CollectionAssert.AreEqual(code.Units, meanUnits);
                for (int u = 0; u < code.Units.Length; u++)
                {
                    List<Dictionary<string, double>> years = raw.Where((r, i) => rawUnits[i] == code.Units[u]).ToList();
                    Assert.AreEqual(years[0]["Area"], mean[u]["Area"]);
                    foreach (string col in new[] { "SDAT", "PDAT", "MDAT", "DWAP", "CWAM", "HWAM", "H#AM", "LAIX", "IR#M", "NI#M", "GNAM", "RECM", "OCAM", "SPAM" })
                    {
                        // The dates are summed as day of year.
                        double[] x = years.Select(r => col.EndsWith("DAT") ? r[col] % 1000 : r[col]).ToArray();
                        double avg = x.Average();
                        // Sample deviation with n − 1: with three years the squared differences
                        // are divided by 2.
                        double sd = Math.Sqrt(x.Sum(v => (v - avg) * (v - avg)) / (x.Length - 1));
                        // The tolerance is relative, 0.001 of the value, but never below 0.001.
                        Assert.AreEqual(avg, mean[u][col + "_MEAN"], 1e-3 * Math.Max(1, avg), col);
                        Assert.AreEqual(sd, mean[u][col + "_SD"], 1e-3 * Math.Max(1, sd), col);
                        // Fails if a column holds the same value every year, which would hide a
                        // mean taken over the wrong rows.
                        Assert.Greater(sd, 0, col + " differs from year to year");
                    }
                }
            }
            // The checked MZX experiment is run as well and writes databases of its own.
            Assert.IsTrue(File.Exists(Path.Combine(model, "Output/TH198003_RAW_150.MDB")));
            // Afterwards Filex holds only the listed files, including the unchecked RIX
            // experiment.
            CollectionAssert.AreEquivalent(new[] { "EXP.LST", "SUMMARY.OUT", "TH.SOL", "TH198001.SCX", "TH198002.SCX", "TH198003.MZX", "TH198004.RIX" },
                Directory.GetFiles(filex).Select(Path.GetFileName));
            string[] summary = File.ReadAllLines(Path.Combine(model, "Filex/SUMMARY.OUT"));
            // SUMMARY.OUT ends with only the four header lines the model writes, and no data rows.
            Assert.AreEqual(4, summary.Length);
            StringAssert.StartsWith("*SUMMARY", summary[0]);
            StringAssert.StartsWith("@", summary[3]);
        }

        [Test]
        public void RunWithNoWeatherForTheYearsSkipsTheExperimentAfterAMessage()
        {
            string exp = Path.Combine(model, "Filex/EXP.LST");
            // No climate's weather covers 2090–2092; the climates list only 1980-1982 and
            // 1990-1999.
            File.WriteAllText(exp, File.ReadAllText(exp).Replace("(1980-1982)", "(2090-2092)"));
            Start();
            ((CheckBox)Get<ListViewEx>("expList").GetEmbeddedControl(2, 0)).Checked = true;
            bool shown = false;
            // Any form other than Form1 counts; closing it lets the run go on.
            OnDialog<Form>(d => { shown = true; d.Close(); }, Get<Button>("bnConvert").PerformClick);
            Assert.IsTrue(shown);
            Assert.IsTrue(form.IsDisposed);
            // No database is written for the skipped experiment.
            CollectionAssert.IsEmpty(Directory.GetFiles(Path.Combine(model, "Output"), "*.MDB"));
            CollectionAssert.AreEquivalent(new[] { "EXP.LST", "SUMMARY.OUT", "TH.SOL", "TH198001.SCX", "TH198002.SCX" },
                Directory.GetFiles(Path.Combine(model, "Filex")).Select(Path.GetFileName));
        }

        [Test]
        public void RunWithNothingCheckedClosesAndKeepsTheExperiments()
        {
            Start();
            // With no row checked the run writes nothing, yet the window still closes.
            Get<Button>("bnConvert").PerformClick();
            Assert.IsTrue(form.IsDisposed);
            CollectionAssert.AreEquivalent(new[] { "EXP.LST", "SUMMARY.OUT", "TH.SOL", "TH198001.SCX", "TH198002.SCX" },
                Directory.GetFiles(Path.Combine(model, "Filex")).Select(Path.GetFileName));
        }

        [Test]
        public void DoubleClickOpensTheExperimentInTheTextEditor()
        {
            string editor = Path.Combine(dir, "editor");
            // A shell script that writes each argument on its own line to its own path plus
            // ".args".
            File.WriteAllText(editor, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
            Process.Start("chmod", "+x " + editor).WaitForExit();
            WriteSettings(editor);
            Start();
            ListViewEx list = Get<ListViewEx>("expList");
            list.Items[0].Selected = true;
            // A left double click at (5, 30) with the first row selected.
            Raise(list, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 30, 0));
            // Waits up to 100 × 100 ms = 10 s for the editor process to start and write.
            for (int i = 0; i < 100 && !File.Exists(editor + ".args"); i++)
            {
                Thread.Sleep(100);
            }
            // The file can exist before the script has finished writing it.
            Thread.Sleep(100);
            // Form1 joins the path with backslashes, so here the editor gets one argument
            // containing literal backslashes.
            Assert.AreEqual(model + "\\Filex\\TH198001.SCX\n", File.ReadAllText(editor + ".args"));
        }
    }
}
