/*
 * Runs the dscsm045.exe model in batch for the experiments listed in FileX\EXP.LST and loads the
 * results into Access databases. Form1_Load reads folder paths and climate names from CropDss.Fle
 * and fills the list, and choosing a climate loads that climate's WED folder and year pairs. On
 * Run, each checked experiment file is split into three parts, and WriteFile clones it into one
 * temporary experiment per SMU .dat line and writes a model batch list. ChangeWED points the
 * copied profile at the weather folder for the experiment's years, and a generated .bat runs the
 * model while the form keeps pumping messages. add2Database then parses Summary.out into raw rows
 * and per-unit mean and SD rows, and DeleteTempFile clears the working files. Much of the state is
 * shared through fields, so for each experiment WriteFile must run before ChangeWED, the database
 * opens and add2Database.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Security.Principal;
using System.Security.Permissions;

namespace Model45
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Open summary-database connections, added in the same order as SMUcode. add2Database
        /// picks conn[i] by the index it finds in SMUcount, so these three lists must stay aligned
        /// by index.
        /// </summary>
        private List<OleDbConnection> conn = new List<OleDbConnection>();
        /// <summary>
        /// Open raw-row database connections, indexed like SMUcode in the same way as conn.
        /// openDatabaseRaw refills the list and closeDatabaseRaw closes its entries.
        /// </summary>
        private List<OleDbConnection> connRaw = new List<OleDbConnection>();
        /// <summary>
        /// Bar embedded in column 3 of the expList row being run. WriteFile assigns it, and
        /// bnConvert_Click and fileSystemWatcher1_Changed then set its value. It is null until the
        /// first WriteFile call.
        /// </summary>
        private ProgressBar progress;
        /// <summary>
        /// Insert template for one mean/SD row. Its table name is the literal 066, which
        /// add2Database replaces with the SMU code suffix before each execute.
        /// </summary>
        private string strSQL;
        /// <summary>
        /// Insert template for one raw per-year row. It uses the same 066 table placeholder, which
        /// add2Database swaps for the matching SMU code suffix.
        /// </summary>
        private string strSQLRaw;
        /// <summary>
        /// Root folder taken from the [MENU] entry of CropDss.Fle. The Filex, Model, Output and
        /// Crop folders are all resolved beneath it.
        /// </summary>
        private string strPath;
        /// <summary>
        /// Folder from the [DSSAT] entry. It holds dscsm045.exe and the master DSSATPRO.V45 that
        /// CheckProfile copies into FileX.
        /// </summary>
        private string strDSSAT;
        /// <summary>
        /// Program used to open an experiment on double-click. When it is null or empty, notepad is
        /// used instead.
        /// </summary>
        private string strTextEditor;
        /// <summary>
        /// Eight-character experiment name taken from the list row during a run, such as TH198001.
        /// DeleteTempFile later overwrites it with only characters 4 to 7.
        /// </summary>
        private string FileName;
        /// <summary>
        /// Three-character experiment extension, such as SCX. It is also the extension of every
        /// temporary experiment file made from it.
        /// </summary>
        private string ExtFile;
        /// <summary>
        /// Number of simulated years per unit, read from the column under NYERS in the experiment
        /// file. It sets how many Summary.out rows make up one unit's mean and SD, and it scales
        /// the watcher's progress count.
        /// </summary>
        private int simYear;
        /// <summary>
        /// Text between the last '(' and the last ')' of the list row, such as 1980-1989. ChangeWED
        /// matches it against WstaYear.
        /// </summary>
        private string year;
        /// <summary>
        /// Number of SUMMARY.OUT change events seen since the current experiment started.
        /// bnConvert_Click resets it to 0 for each experiment.
        /// </summary>
        private int count;
        /// <summary>
        /// Last three characters of the last non-empty line of Crop\CountryCode.code.
        /// </summary>
        private string countryCode;
        /// <summary>
        /// WstaFolder and WstaYear are parallel lists filled from the selected climate's WED lines,
        /// so index i pairs a weather folder with its year text.
        /// </summary>
        private List<string> WstaFolder = new List<string>();
        private List<string> WstaYear = new List<string>();
        /// <summary>
        /// Trimmed lines of Model\SelectSMU.txt, appended by WriteFile. The characters from index 3
        /// on name each output database and its table.
        /// </summary>
        private List<string> SMUcode = new List<string>();
        /// <summary>
        /// Running totals of .dat lines, appended by WriteFile alongside SMUcode. add2Database uses
        /// them as upper bounds when routing rows to a database.
        /// </summary>
        private List<int> SMUcount = new List<int>();
        /// <summary>
        /// One entry per .dat line: the four characters at index 7, then the trimmed last 11
        /// characters. WriteFile reads the station and soil id from each entry, and add2Database
        /// matches Summary.out rows against the entry's tail.
        /// </summary>
        private List<string> smuList = new List<string>();
        /// <summary>
        /// Trimmed lines of the .are files. add2Database reads them by the same index as smuList.
        /// </summary>
        private List<string> smuArea = new List<string>();
        /// <summary>
        /// Lines of the experiment file that come before *FIELDS.
        /// </summary>
        private List<string> BEFORE = new List<string>();
        /// <summary>
        /// Lines from *FIELDS through the first blank line after it, with that blank line included.
        /// </summary>
        private List<string> FIELDS = new List<string>();
        /// <summary>
        /// Every line after the FIELDS block. BEFORE, FIELDS and AFTER together reproduce the file
        /// line by line.
        /// </summary>
        private List<string> AFTER = new List<string>();
        /// <summary>
        /// Runs before Form1_Load, so Program.ProgramPath is already set when Load and
        /// ccClimate_SelectedIndexChanged look for CropDss.Fle.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
             // OleDbCommand fills parameters by position, not by name. The order of the
             // AddWithValue calls in add2Database must therefore follow this column order. Jet
             // treats any name it does not recognise in VALUES, including Smucode and the
             // bracketed [@...] names, as a parameter.
             strSQL = "INSERT INTO [066](DTF_MEAN,DTF_SD,DTM_MEAN,DTM_SD,Smucode,Area,SDAT_MEAN,SDAT_SD,PDAT_MEAN,PDAT_SD,ADAT_MEAN,ADAT_SD,MDAT_MEAN,MDAT_SD,HDAT_MEAN,HDAT_SD,DWAP_MEAN,DWAP_SD,CWAM_MEAN,CWAM_SD,HWAM_MEAN,HWAM_SD,HWAH_MEAN,HWAH_SD,BWAH_MEAN,BWAH_SD,PWAM_MEAN,PWAM_SD,HWUM_MEAN,HWUM_SD,[H#AM_MEAN],[H#AM_SD],[H#UM_MEAN],[H#UM_SD],HIAM_MEAN,HIAM_SD,LAIX_MEAN,LAIX_SD,[IR#M_MEAN],[IR#M_SD],IRCM_MEAN,IRCM_SD,PRCM_MEAN,PRCM_SD,ETCM_MEAN,ETCM_SD,EPCM_MEAN,EPCM_SD,ESCM_MEAN,ESCM_SD,ROCM_MEAN,ROCM_SD,DRCM_MEAN,DRCM_SD,SWXM_MEAN,SWXM_SD,[NI#M_MEAN],[NI#M_SD],NICM_MEAN,NICM_SD,NFXM_MEAN,NFXM_SD,NUCM_MEAN,NUCM_SD,NLCM_MEAN,NLCM_SD,NIAM_MEAN,NIAM_SD,CNAM_MEAN,CNAM_SD,GNAM_MEAN,GNAM_SD,RECM_MEAN,RECM_SD,ONTAM_MEAN,ONTAM_SD,ONAM_MEAN,ONAM_SD,OCTAM_MEAN,OCTAM_SD,OCAM_MEAN,OCAM_SD,[PI#M_MEAN],[PI#M_SD],PICM_MEAN,PICM_SD,PUPC_MEAN,PUPC_SD,SPAM_MEAN,SPAM_SD) VALUES (@DTF_MEAN,@DTF_SD,@DTM_MEAN,@DTM_SD,Smucode,@Area,@SDAT_MEAN,@SDAT_SD,@PDAT_MEAN,@PDAT_SD,@ADAT_MEAN,@ADAT_SD,@MDAT_MEAN,@MDAT_SD,@HDAT_MEAN,@HDAT_SD,@DWAP_MEAN,@DWAP_SD,@CWAM_MEAN,@CWAM_SD,@HWAM_MEAN,@HWAM_SD,@HWAH_MEAN,@HWAH_SD,@BWAH_MEAN,@BWAH_SD,@PWAM_MEAN,@PWAM_SD,@HWUM_MEAN,@HWUM_SD,[@H#AM_MEAN],[@H#AM_SD],[@H#UM_MEAN],[@H#UM_SD],@HIAM_MEAN,@HIAM_SD,@LAIX_MEAN,@LAIX_SD,[@IR#M_MEAN],[@IR#M_SD],@IRCM_MEAN,@IRCM_SD,@PRCM_MEAN,@PRCM_SD,@ETCM_MEAN,@ETCM_SD,@EPCM_MEAN,@EPCM_SD,@ESCM_MEAN,@ESCM_SD,@ROCM_MEAN,@ROCM_SD,@DRCM_MEAN,@DRCM_SD,@SWXM_MEAN,@SWXM_SD,[@NI#M_MEAN],[@NI#M_SD],@NICM_MEAN,@NICM_SD,@NFXM_MEAN,@NFXM_SD,@NUCM_MEAN,@NUCM_SD,@NLCM_MEAN,@NLCM_SD,@NIAM_MEAN,@NIAM_SD,@CNAM_MEAN,@CNAM_SD,@GNAM_MEAN,@GNAM_SD,@RECM_MEAN,@RECM_SD,@ONTAM_MEAN,@ONTAM_SD,@ONAM_MEAN,@ONAM_SD,@OCTAM_MEAN,@OCTAM_SD,@OCAM_MEAN,@OCAM_SD,[@PI#M_MEAN],[@PI#M_SD],@PICM_MEAN,@PICM_SD,@PUPC_MEAN,@PUPC_SD,@SPAM_MEAN,@SPAM_SD)";
             // The same positional rule holds here. The first AddWithValue block in add2Database's
             // row loop fills these placeholders, from Smucode through SPAM, in this order.
             strSQLRaw = "INSERT INTO [066](Smucode,Area,SDAT,PDAT,ADAT,MDAT,HDAT,DWAP,CWAM,HWAM,HWAH,BWAH,PWAM,HWUM,[H#AM],[H#UM],HIAM,LAIX,[IR#M],IRCM,PRCM,ETCM,EPCM,ESCM,ROCM,DRCM,SWXM,[NI#M],NICM,NFXM,NUCM, NLCM, NIAM, CNAM, GNAM, RECM,ONTAM, ONAM, OCTAM, OCAM, [PI#M],PICM,PUPC,SPAM) VALUES (Smucode,@Area,@SDAT,@PDAT, @ADAT, @MDAT, @HDAT, @DWAP, @CWAM,@HWAM, @HWAH, @BWAH, @PWAM, @HWUM, [@H#AM],[@H#UM], @HIAM, @LAIX, [@IR#M], @IRCM, @PRCM, @ETCM, @EPCM, @ESCM, @ROCM,@DRCM, @SWXM, [@NI#M], @NICM, @NFXM,@NUCM, @NLCM, @NIAM, @CNAM, @GNAM, @RECM,@ONTAM, @ONAM, @OCTAM, @OCAM, [@PI#M],@PICM, @PUPC, @SPAM)";
            Program.ProgramPath = Application.StartupPath;
        }

        /// <summary>
        /// Rebuilds the form's state from files. bnConfig_Click calls it again after the dialog,
        /// which is why it clears the climate combo, the WED lists and expList before filling them.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            WstaFolder.Clear();
            WstaYear.Clear();
            ccClimate.Items.Clear();
            // [MENU], [DSSAT] and [TEXTEDITOR] are headers whose value sits on the next line after
            // a five-character prefix. Any other bracketed line names a climate section. A header
            // must be followed by a line, since ReadLine would return null and Substring would
            // throw.
            FileInfo fi = new FileInfo(Program.ProgramPath + "\\CropDss.Fle");
            StreamReader sr = fi.OpenText();
            string strLine = sr.ReadLine();
            while (strLine !=null)
            {
                if (strLine != "")
                {
                    if (strLine == "[MENU]")
                    {
                        string strPathLine = sr.ReadLine();
                        strPath = strPathLine.Substring(5, strPathLine.Length - 5);
                    }
                    else if (strLine == "[DSSAT]")
                    {
                        string strPathLine = sr.ReadLine();
                        strDSSAT = strPathLine.Substring(5, strPathLine.Length - 5);
                    }
                    else if (strLine == "[TEXTEDITOR]")
                    {
                        string strPathLine = sr.ReadLine();
                        strTextEditor = strPathLine.Substring(5, strPathLine.Length - 5);
                    }
                    else
                    {
                        // A line must be longer than two characters, so '[]' never becomes an
                        // empty climate name. WED lines are also skipped here, because they do not
                        // start with '['.
                        if (strLine.Length > 2)
                        {
                            if (strLine[0] == '[' && strLine[strLine.Length - 1] == ']')
                            {
                                // Drops the brackets: '[ABC]' becomes 'ABC'.
                                // ccClimate_SelectedIndexChanged later looks for the same
                                // bracketed text again.
                                ccClimate.Items.Add(strLine.Substring(1, strLine.Length - 2));
                            }
                        }
                    }
                }
                strLine = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
            // countryCode is reset first because the loop below keeps only the last non-empty
            // line's value.
            countryCode = "";
            fi = new FileInfo(strPath + "\\Crop\\CountryCode.code");
            sr = fi.OpenText();
            strLine = sr.ReadLine();
            while (strLine != null)
            {
                if (strLine != "")
                {
                    // A non-empty line shorter than three characters would make Substring throw
                    // here.
                    countryCode=strLine.Substring(strLine.Length-3 ,3);
                }
                strLine = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();

            // Lines that begin with '*' or '@' are skipped. Every other non-blank line is a
            // two-character number, one separator character, then text such as 'TH198001 SCX
            // Potential production (1980-1989)', which bnConvert_Click cuts at fixed positions.
            FileInfo fid = new FileInfo(strPath + "\\Filex\\EXP.LST");
            StreamReader sr1 = fid.OpenText();
            expList.Items.Clear();
            // i counts only the rows actually added, so it equals each new item's index.
            // AddEmbeddedControl needs that index to place the controls on the right row.
            int i = 0;
            string strLine1 = sr1.ReadLine();
            while (strLine1 != null)
            {
                if (strLine1.Trim() != "")
                {
                    if (strLine1.Substring(0, 1) != "*" && strLine1.Substring(0, 1) != "@")
                    {
                        ListViewItem lv1 = new ListViewItem(strLine1.Substring(0, 2), 0);
                        lv1.SubItems.Add(strLine1.Substring(3, strLine1.Length - 3));
                        expList.Items.Add(lv1);
                        // Column 2 holds the checkbox that bnConvert_Click, DeleteTempFile and
                        // linkLabel1 read back by row. Column 3 holds the bar that WriteFile takes
                        // as progress.
                        CheckBox cb = new CheckBox();
                        expList.AddEmbeddedControl(cb, 2, i);
                        ProgressBar pb = new ProgressBar();
                        pb.Style = ProgressBarStyle.Continuous;
                        expList.AddEmbeddedControl(pb, 3, i++);
                    }
                }
                strLine1 = sr1.ReadLine();
            }
            sr1.Close();
            sr1.Dispose();

            // Items.Clear left the selection at -1, so setting index 0 raises
            // ccClimate_SelectedIndexChanged, which loads the WED pairs. With no climate sections,
            // WstaFolder stays empty and ChangeWED turns down every experiment.
            if (ccClimate.Items.Count >0)
            {
                ccClimate.SelectedIndex = 0;
            }
        }
        

        /// <summary>
        /// Processes each checked row in turn on the UI thread: split the experiment, write the
        /// temporary files, set the weather folder, run the model, then load Summary.out. It
        /// finishes by removing the working files and closing the form.
        /// </summary>
        private void bnConvert_Click(object sender, EventArgs e)
        {
            // Puts a fresh copy of the profile into FileX once per click, before any experiment.
            // ChangeWED then rewrites that copy for each experiment, and if the copy cannot be
            // made nothing else runs.
            if (!CheckProfile())
            {
                return;
            }
            // Disabled because the DoEvents loops below keep handling clicks. Without this, Run or
            // the checkboxes could be used again in the middle of a run.
            bnConvert.Enabled = false;
            expList.Enabled = false;
            for (int row = 0; row<expList.Items.Count; row++ )
            {
                CheckBox cb = (CheckBox) expList.GetEmbeddedControl(2, row);
                if (cb.Checked == true)
                {
                    // Restarts the watcher's event count so that this experiment's progress starts
                    // from zero.
                    count = 0;
                    
                    // The reading loop below only appends, so the three parts must be emptied for
                    // each experiment.
                    BEFORE.Clear();
                    FIELDS.Clear();
                    AFTER.Clear();
                    // Fixed positions: for 'TH198001 SCX Potential production (1980-1989)',
                    // FileName is 'TH198001' and ExtFile is 'SCX'. The text therefore needs at
                    // least 12 characters.
                    FileName = expList.Items[row].SubItems[1].Text.Substring(0, 8);
                    ExtFile = expList.Items[row].SubItems[1].Text.Substring(9, 3);
                    label2.Text = FileName + "." + ExtFile;
                    label3.Text = "Create FileX";
                    string tmp = expList.Items[row].SubItems[1].Text.Trim();
                    int startY=0;
                    int stopY=0;
                    // Keeps the last '(' and the last ')', so the example row gives year
                    // '1980-1989'. Without parentheses both stay 0 and the Substring length
                    // becomes -1, which throws.
                    for (int i = 0; i < tmp.Length; i++)
                    {
                        if (tmp[i] == '(')
                        {
                            startY = i;
                        }
                        if (tmp[i] == ')')
                        {
                            stopY = i;
                        }
                    }

                    year = tmp.Substring(startY + 1, stopY - startY-1);
                    FileInfo f1 = new FileInfo(strPath + "\\Filex\\" + FileName + "." + ExtFile);
                    StreamReader sr = f1.OpenText();
                    // LongBefore stays true until the FIELDS block ends. The blank line that ends
                    // it is kept in FIELDS, and every later line goes to AFTER.
                    Boolean LongBefore = true;
                    Boolean inFields = false;
                    Boolean inControls = false;
                    Boolean afterGeneral = false;
                    string strRead = sr.ReadLine();
                    while (strRead != null)
                    {
                        if (LongBefore)
                        {
                            if (strRead == "*FIELDS")
                            {
                                inFields = true;
                            }
                            if (inFields)
                            {
                                FIELDS.Add(strRead);
                                if (strRead == "")
                                {
                                    inFields = false;
                                    LongBefore = false;
                                }
                            }
                            else
                            {
                                BEFORE.Add(strRead);
                            }
                        }
                        else
                        {
                            AFTER.Add(strRead);
                        }
                        // Separate from the split above, every line is also checked for the NYERS
                        // value. The first line after the '@N GENERAL' header within *SIMULATION
                        // CONTROLS gives simYear. A later *SIMULATION CONTROLS section would
                        // overwrite it.
                        if (strRead == "*SIMULATION CONTROLS")
                        {
                            inControls = true;
                        }
                        else if (inControls && strRead == "@N GENERAL     NYERS NREPS START SDATE RSEED SNAME....................")
                        {
                            afterGeneral = true;
                        }
                        else if (inControls)
                        {
                            if (afterGeneral)
                            {
                                inControls = false; 
                                afterGeneral = false;
                                // Index 15 to 19 lies directly under 'NYERS' in the header text.
                                // Convert.ToInt32 accepts the surrounding blanks, so '   10' gives
                                // 10.
                                simYear = Convert.ToInt32(strRead.Substring(15, 5));
                            }
                        }
                        strRead = sr.ReadLine();
                    }
                    sr.Close();
                    sr.Dispose();
                    // Must come before ChangeWED, the database opens and add2Database. It fills
                    // smuList, smuArea, SMUcode and SMUcount, and sets progress.
                    WriteFile(row);
                    // WriteFile filled this bar while it counted temporary files. It is cleared
                    // here so the bar can show model progress next.
                    progress.Value = 0;
                    try
                    {
                        // Removes a Summary.out left by an earlier experiment before the model
                        // starts, so this run's output is not mixed with it.
                        FileInfo f = new FileInfo(strPath + "\\Filex\\Summary.out");
                        if (f.Exists)
                        {
                            f.Delete();
                        }

                    }
                    catch (Exception ex)
                    {
                        // Output message
                        Console.WriteLine(ex.Message);
                    }
                    // When no weather folder matches, the model run and the database step are
                    // skipped for this row. The loop goes on, and DeleteTempFile still removes the
                    // files that WriteFile made.
                    if (ChangeWED())
                    {
                        // Watches FileX so that fileSystemWatcher1_Changed sees SUMMARY.OUT change
                        // while the model writes it.
                        fileSystemWatcher1.Path = Path.Combine(strPath, "Filex");
                        fileSystemWatcher1.EnableRaisingEvents = true;
                        // For strPath 'X:\A\B' the batch file holds 'X:', 'CD\', 'CD A\B\Filex'
                        // and then the model command. strPath must start with a drive letter, a
                        // colon and a backslash, because Substring(3) drops those three
                        // characters.
                        FileInfo f2 = new FileInfo(strPath + "\\Filex\\" + FileName + ".bat");
                        StreamWriter sw = f2.CreateText();
                        sw.WriteLine(strPath.Substring(0, 2));
                        sw.WriteLine("CD\\");
                        sw.WriteLine("CD " + strPath.Substring(3, strPath.Length - 3) + "\\Filex");
                        // Runs the model with N on the FileName.V45 list that WriteFile wrote.
                        // Each line of that list points at one temporary experiment.
                        sw.WriteLine(strDSSAT + "\\dscsm045.exe N " + FileName + ".V45");
                        sw.Close();
                        sw.Dispose();
                        // A batch file runs through the command processor, as opening it does.
                        process1.StartInfo.FileName = "cmd";
                        process1.StartInfo.Arguments = "/c \"" + strPath + "\\Filex\\" + FileName + ".bat\"";
                        process1.Start();
                        label3.Text = "Run Model 45";
                        Application.DoEvents();
                        // Polls HasExited without sleeping. DoEvents keeps the window painting and
                        // delivers the watcher's Changed events, which SynchronizingObject routes
                        // to this thread.
                        while (!process1.HasExited)
                        {
                            try{
                            Application.DoEvents();
                            }catch (Exception ex)
                            {
                                Console.Write(ex.Message);
                            }
                        }
                        // Releases the process resources once the command processor has exited.
                        process1.Close();
                        // Both sets of databases must be open before add2Database writes through
                        // conn and connRaw. Opening them re-creates or empties each table, so the
                        // rows from an earlier run of this experiment are replaced.
                        openDatabase();
                        openDatabaseRaw();
                        label3.Text = "Add to database";
                        add2Database();
                        closeDatabase();
                        closeDatabaseRaw();
                    }

                }
            }
            // DeleteTempFile runs after the loop and counts temporary files by smuList, which
            // holds the data from the last WriteFile call.
            fileSystemWatcher1.EnableRaisingEvents = false;
            DeleteTempFile();
            bnConvert.Enabled = true;
            expList.Enabled = true;
            this.Close();
        }

        /// <summary>
        /// Clears working files after every experiment has run. It first deletes each checked row's
        /// temporary experiments, then deletes every FileX file not on the keep list, and finally
        /// rewrites SUMMARY.OUT with only its header lines.
        /// </summary>
        private void DeleteTempFile()
        {
            List<string> ExtList = new List<string>();
            // Collects the extensions of all rows, checked or not. The bulk pass below keeps any
            // file with one of these extensions.
            for (int r = 0; r < expList.Items.Count; r++)
            {
                ExtList.Add(expList.Items[r].SubItems[1].Text.Substring(9, 3).ToUpper());
                CheckBox cb = (CheckBox)expList.GetEmbeddedControl(2, r);
                if (cb.Checked == true)
                {
                    // The shared FileName is reset to characters 4 to 7, such as '8001', so the
                    // names built below match WriteFile's '80010001', '80010002' and so on. These
                    // names need deleting here because they carry the experiment's extension,
                    // which the bulk pass keeps.
                    FileName = expList.Items[r].SubItems[1].Text.Substring(4, 4);
                    ExtFile = expList.Items[r].SubItems[1].Text.Substring(9, 3);
                    for (int c = 1; c <= smuList.Count; c++)
                    {
                        // The counter is written in hex and padded to four digits: c = 26 gives
                        // '001A', the same way WriteFile numbered the files.
                        label2.Text = FileName + c.ToString("X").PadLeft(4, '0') + "." + ExtFile;
                        label3.Text = "Delete Temp";
                        Application.DoEvents();
                            FileInfo fi1 = new FileInfo(strPath + "\\Filex\\" +
                            FileName + c.ToString("X").PadLeft(4, '0') + "." + ExtFile);
                            if (fi1.Exists)
                            {
                                fi1.Delete();
                            }
                    }
                }
            }
            DirectoryInfo di = new DirectoryInfo(strPath + "\\Filex");
            string[] Lab = new string[3];
            foreach (FileInfo fi in di.GetFiles())
            {
                // The last piece after the final dot is the extension. A name without a dot gives
                // the whole name.
                string[] strF = fi.Name.Split('.');
                // TH.SOL, EXP.LST and every file with a listed experiment's extension are kept.
                // Everything else in FileX is deleted, including the generated batch, profile and
                // output files.
                if (fi.Name.ToUpper() != "TH.SOL" && fi.Name.ToUpper() != "EXP.LST" &&
                    !ExtList.Contains(strF[strF.Length - 1].ToUpper()))
                {
                    
                    // read three first lines from Summary.OUT

                    if (fi.Name.ToUpper() == "SUMMARY.OUT")
                    {                        
                        StreamReader sr = fi.OpenText();
                        Lab[0] = sr.ReadLine();
                        sr.ReadLine();
                        Lab[1] = sr.ReadLine();
                        Lab[2] = sr.ReadLine();
                        sr.Close();
                        sr.Dispose();
                    }
                    fi.Delete();
                }
            }

            // Recreat SUMMARY.OUT
            {
                FileInfo fi2 = new FileInfo(strPath + "\\Filex\\SUMMARY.OUT");
                {
                    StreamWriter sw = fi2.CreateText();
                    sw.WriteLine(Lab[0]);
                    sw.WriteLine("");
                    sw.WriteLine(Lab[1]);
                    sw.WriteLine(Lab[2]);
                    sw.Close();
                    sw.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies the master DSSATPRO.V45 from the strDSSAT folder into FileX. It returns false,
        /// after showing a message, when the old copy cannot be deleted or the master is missing.
        /// </summary>
        private bool CheckProfile()
        {
            FileInfo f4 = new FileInfo(strPath + "\\Filex\\DSSATPRO.V45");
            if (f4.Exists)
            {
                try
                {
                    // The existing copy is deleted first because FileInfo.CopyTo without overwrite
                    // throws when the target already exists.
                    f4.Delete();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return false;
                }
            }
            FileInfo f3 = new FileInfo(strDSSAT + "\\DSSATPRO.V45");
            if (!f3.Exists)
            {
                MessageBox.Show("File not found " + strDSSAT + "\\DSSATPRO.V45");
                return false;
            }

            f3.CopyTo(strPath + "\\Filex\\DSSATPRO.V45");
            return true;
        }

        /// <summary>
        /// Opens one raw database per SMUcode entry and leaves each connection open in connRaw.
        /// FileName must still hold the eight-character name at this point.
        /// </summary>
        private void openDatabaseRaw()
        {
            connRaw.Clear();
            for (int i = 0; i < SMUcode.Count; i++)
            {
                // The table and file suffix is the code from index 3 on, so the file name is
                // Output\<FileName>_RAW_<suffix>.MDB.
                string sub = SMUcode[i].Substring(3, SMUcode[i].Length - 3);
                string str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                    strPath + "\\Output\\" + FileName + "_RAW_" + sub + ".MDB;";
                // Catalog.Create makes a new database file. When it throws, for example because
                // the file already exists, the error is only logged and the existing file is
                // opened below.
                ADOX.Catalog cat = new ADOX.Catalog();
                try
                {
                    cat.Create(str + "Jet OLEDB:Engine Type=5");
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
                OleDbConnection cnns = new OleDbConnection(str);
                cnns.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.Connection = cnns;
                cmd.CommandText = "CREATE TABLE [" + sub + "](Smucode" +
                        "\tVARCHAR(15),Area\t\tSINGLE,SDAT\t    SINGLE,PDAT\t    SINGLE,ADAT" +
                        "\t    SINGLE,MDAT\t    SINGLE,HDAT\t    SINGLE,DWAP\t    SINGLE,CWAM" +
                        "\t    SINGLE,HWAM\t    SINGLE,HWAH\t    SINGLE,BWAH\t    SINGLE,PWAM" +
                        "\t    SINGLE,HWUM\t    SINGLE,[H#AM]     SINGLE,[H#UM]     SINGLE,HIAM" +
                        "\t    SINGLE,LAIX\t    SINGLE,[IR#M]     SINGLE,IRCM\t    SINGLE,PRCM" +
                        "\t    SINGLE,ETCM\t    SINGLE,EPCM\t    SINGLE,ESCM\t    SINGLE,ROCM" +
                        "\t    SINGLE,DRCM\t    SINGLE,SWXM\t    SINGLE,[NI#M]     SINGLE,NICM" +
                        "\t    SINGLE,NFXM\t    SINGLE,NUCM\t    SINGLE,NLCM\t    SINGLE,NIAM" +
                        "\t    SINGLE,CNAM\t    SINGLE,GNAM\t    SINGLE,RECM\t    SINGLE,ONTAM" +
                        "\t    SINGLE,ONAM\t    SINGLE,OCTAM\t    SINGLE,OCAM\t    SINGLE,[PI#M]     SINGLE,PICM\t    SINGLE,PUPC\t    SINGLE,SPAM\t    SINGLE)";
                // If CREATE TABLE fails, for example because the table already exists, DELETE FROM
                // empties the table instead. Either way, each run starts from an empty table.
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    cmd.CommandText = "DELETE FROM [" + sub + "]";
                    cmd.ExecuteNonQuery();
                }
                cmd.Dispose();
                // The connection stays open and sits at the same index as its SMUcode entry.
                connRaw.Add(cnns);
            }
        }
        /// <summary>
        /// Closes and disposes every raw connection. The list itself is cleared only at the next
        /// openDatabaseRaw call.
        /// </summary>
        private void closeDatabaseRaw()
        {
            foreach (OleDbConnection cnns in connRaw)
            {
                cnns.Close();
                cnns.Dispose();
            }
        }
        /// <summary>
        /// Points every WED line of FileX\DSSATPRO.V45 at the weather folder whose year text
        /// matches this experiment. It returns false, after showing a message, when no folder
        /// matches.
        /// </summary>
        private bool ChangeWED()
        {
            string wfc = "";
            // Strips any '(' or ')' left at either end, so the text compares equal to WstaYear
            // entries such as '1980-1989'.
            this.year = year.Trim('(');
            this.year = this.year.Trim(')');
            // Scans all entries, so when two entries share a year text the last one wins.
            for (int i = 0; i < WstaYear.Count; i++)
            {
                if (WstaYear[i] == year)
                {
                    wfc = WstaFolder[i];
                }
            }
            if (wfc == "")
            {
                MessageBox.Show("Can not found WSTA Folder " + year + "\nExample in EXP.LST\nTH198001 SCX Potential production (1980-1989)");
                return false;
            }
            FileInfo f = new FileInfo(strPath + "\\Filex\\DSSATPRO.V45");
            StreamReader sr = f.OpenText();
            List<string> vl = new List<string>();
            string strLine = sr.ReadLine();
            while (strLine != null)
            {
                // Every line starting with WED is replaced: a folder value 'ABCDEF' gives 'WED AB
                // CDEF'. All other lines are copied unchanged, and a folder value shorter than two
                // characters would make Substring throw.
                if (strLine != "" && strLine.Length >= 3 && strLine.Substring(0, 3) == "WED")
                {
                    vl.Add("WED "+wfc.Substring(0,2)+" "+wfc.Substring(2,wfc.Length-2));
                }
                else
                {
                    vl.Add(strLine);
                }
                strLine = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
            // The whole file is read into vl before CreateText truncates it, because the same file
            // is read and rewritten.
            StreamWriter sw = f.CreateText();
            foreach(string st in vl)
            {
                sw.WriteLine(st);
            }
            sw.Close();
            sw.Dispose();
            return true;
        }
        /// <summary>
        /// Writes FileX\&lt;FileName&gt;.V45, a batch list with one line per SMU .dat line. For
        /// each of those lines it also writes a temporary copy of the experiment with the station,
        /// soil id and field id replaced. Along the way it fills smuList, smuArea, SMUcode and
        /// SMUcount for later steps.
        /// </summary>
        private void WriteFile(int row)
        {
            // The temporary-file counter starts at 1, so the first file ends in 0001.
            int l=1;
            FileStream fs = new FileStream(strPath + "\\Filex\\" + FileName + ".V45", FileMode.Create);
            // Characters are written one at a time and each line ends with a bare '\n', rather
            // than the CRLF that StreamWriter.WriteLine gives on Windows.
            BinaryWriter sw = new BinaryWriter(fs);
            List<string> vl = new List<string>();
            vl.Add("$BATCH(SEASONAL)");
            vl.Add("!");
            vl.Add("! Directory    : " + strPath + "\\FILEX");
            vl.Add("! Command Line : " + strDSSAT + "\\DSCSM045.EXE S " + FileName + ".v45");
            vl.Add("! Crop         : Seasonal");
            vl.Add("! Experiment   : " + FileName + "."+ExtFile);
            vl.Add("! ExpNo        : 1");
            vl.Add("! Debug        : " + strDSSAT + "\\DSCSM045.EXE \" S " + FileName + ".v45\"");
            vl.Add("!");
            // The data lines below pad the path to column 94 and then add their values under the
            // TRTNO, RP, SQ, OP and CO columns of this header.
            vl.Add("@FILEX                                                                                        TRTNO     RP     SQ     OP     CO");
            foreach (string s in vl)
            {
                for (int j = 0; j < s.Length; j++)
                {
                    sw.Write(s[j]);
                }
                sw.Write('\n');
            }

            // The row's embedded bar becomes progress, and it counts temporary files written in
            // this method.
            progress = (ProgressBar)expList.GetEmbeddedControl(3, row);
            progress.Enabled = true;
            progress.Value = 0;
            progressBar1.Value = 0;
            progressBar1.Maximum = 0;
            // smuList and smuArea are cleared, but SMUcode and SMUcount are only ever appended to,
            // here and in every later WriteFile call.
            smuList.Clear();
            smuArea.Clear();
            FileInfo fi = new FileInfo(strPath+"\\Model\\SelectSMU.txt");
            StreamReader sr = fi.OpenText();
            string str = sr.ReadLine();
            while (str != null)
            {
                // Each SelectSMU.txt line, once trimmed, names a Model\<code>.dat and a
                // Model\<code>.are file.
                SMUcode.Add(str.Trim());
                FileInfo fi1 = new FileInfo(strPath + "\\Model\\" + str.Trim() + ".dat");
                StreamReader sr1 = fi1.OpenText();
                string str1 = sr1.ReadLine();
                while (str1 != null)
                {
                    progressBar1.Maximum += 1;
                    // Example: a line with 'ABCD' at index 7 that ends in ' XX12345678' gives
                    // 'ABCDXX12345678'. Lines shorter than 11 characters make Substring throw.
                    smuList.Add(str1.Substring(7, 4) + str1.Substring(str1.Length - 11, 11).Trim());

                    str1 = sr1.ReadLine();
                }
                sr1.Close();
                sr1.Dispose();
                // Stores the total so far, not this file's count: .dat files with 5 and then 3
                // lines store 5 and then 8.
                SMUcount.Add(progressBar1.Maximum);
                fi1 = new FileInfo(strPath + "\\Model\\" + str.Trim() + ".are");
                sr1 = fi1.OpenText();
                str1 = sr1.ReadLine();
                while (str1 != null)
                {
                    // add2Database reads an area by the index of a matching smuList entry. The
                    // .are lines must therefore pair with the .dat lines in both count and order.
                    smuArea.Add(str1.Trim());
                    str1 = sr1.ReadLine();
                }
                sr1.Close();
                sr1.Dispose();


                str = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();

            // progress.Maximum equals the total number of .dat lines, which is also the number of
            // temporary files written below.
            progress.Maximum = progressBar1.Maximum;
            foreach (string smu in smuList)
            {
                Application.DoEvents();
                progressBar1.Value += 1;
                progress.Value += 1;
                label1.Text = progressBar1.Value + "/" + progressBar1.Maximum;
                // The soil id is taken from the last 10 characters of the smuList entry, and the
                // 4-character station code from the first 4.
                string soilId = smu.Substring(smu.Length - 10, 10);
                string wsta = smu.Substring(0, 4);
                // Uses the last four characters of FileName and a four-digit hex counter:
                // 'TH198001' with l = 26 gives '8001001A'. Past 65535 units the counter grows to
                // five digits.
                string tempName = FileName.Substring(FileName.Length - 4, 4) + l.ToString("X").PadLeft(4, '0');
                l++;
                string filexLine = strPath + "\\FILEX\\" + tempName + "." + ExtFile;
                // PadRight does not truncate. A path longer than 94 characters pushes the values
                // to the right of their header columns.
                filexLine = filexLine.PadRight(94, ' ');
                filexLine = filexLine + "    1      1      0      0      0";
                for (int j = 0; j < filexLine.Length; j++)
                {
                    sw.Write(filexLine[j]);
                }
                sw.Write('\n');

                // The file name matches the batch line just written, so the model finds each
                // temporary experiment.
                FileInfo f = new FileInfo(strPath + "\\Filex\\" + tempName + "." + ExtFile);
                StreamWriter sx = f.CreateText();
                for (int i = 0; i < BEFORE.Count; i++)
                {
                    sx.WriteLine(BEFORE[i]);
                }
                for (int i = 0; i < FIELDS.Count; i++)
                {
                    // Only the third line of the FIELDS block, two after '*FIELDS', is rebuilt.
                    // Every other line is copied as it is.
                    if (i == 2)
                    {
                        string st1 = FIELDS[i].Trim();
                        // The Replace passes shrink runs of blanks in stages: nine spaces become
                        // five, then two, then one. Split(' ') then returns the values as
                        // consecutive tokens.
                        st1=st1.Replace("     ", " ");
                        st1 = st1.Replace("    ", " ");
                        st1 = st1.Replace("   ", " ");
                        st1 = st1.Replace("  ", " ");
                        string[] token = st1.Split(' ');


                            // Rebuilds the line in fixed widths. token[1] is replaced by tempName,
                            // token[2] by the station code and the token after token[10] by
                            // soilId, while tokens 3 to 10 keep their values. The line needs at
                            // least 11 tokens.
                            sx.Write(token[0].PadLeft(2, ' '));
                            sx.Write(tempName.PadLeft(9, ' '));
                            sx.Write(" " + wsta.PadRight(8, ' '));
                            sx.Write(token[3].PadLeft(6, ' '));
                            sx.Write(token[4].PadLeft(6, ' '));
                            sx.Write(token[5].PadLeft(6, ' '));
                            sx.Write(token[6].PadLeft(6, ' '));
                            sx.Write(token[7].PadLeft(6, ' '));
                            sx.Write(token[8].PadLeft(6, ' '));
                            sx.Write(token[9].PadLeft(6, ' '));
                            sx.Write(token[10].PadLeft(6, ' '));
                            sx.Write(" " + soilId);
                            sx.WriteLine();
                    }
                    else
                    {
                        sx.WriteLine(FIELDS[i]);
                    }
                }
                for (int i = 0; i < AFTER.Count; i++)
                {
                    sx.WriteLine(AFTER[i]);
                }
                sx.Close();
                sx.Dispose();

            }

            // Closing the BinaryWriter also closes its FileStream, which completes the .V45 list.
            sw.Close();
        }
        /// <summary>
        /// Does the same as openDatabaseRaw for the mean/SD tables, which live in
        /// Output\&lt;FileName&gt;_&lt;suffix&gt;.MDB. Each table is created, or emptied if it
        /// already exists, and each connection is kept at its SMUcode index.
        /// </summary>
        private void openDatabase()
        {
            conn.Clear();

            for (int i = 0; i < SMUcode.Count; i++)
            {
                string sub = SMUcode[i].Substring(3, SMUcode[i].Length - 3);
                string str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                    strPath + "\\Output\\" + FileName + "_" + sub + ".MDB;";
                 ADOX.Catalog cat = new ADOX.Catalog();
                try
                {
                    cat.Create(str + "Jet OLEDB:Engine Type=5");
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
                OleDbConnection cnns = new OleDbConnection(str);
                cnns.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.Connection = cnns;
                cmd.CommandText = "CREATE TABLE [" + sub + "](DTF_MEAN\t    SINGLE,DTF_SD\t\t    SINGLE,DTM_MEAN\t    SINGLE,DTM_SD\t\t    SINGLE,Smucode" +
                    "\t\tVARCHAR(15),Area\t\t    SINGLE,SDAT_MEAN\t    SINGLE,SDAT_SD\t\tSINGLE,PDAT_MEAN\t    SINGLE,PDAT_SD" +
                    "\t\tSINGLE,ADAT_MEAN\t    SINGLE,ADAT_SD\t\tSINGLE,MDAT_MEAN\t    SINGLE,MDAT_SD\t\tSINGLE,HDAT_MEAN\t    SINGLE,HDAT_SD" +
                    "\t\tSINGLE,DWAP_MEAN\t    SINGLE,DWAP_SD\t\tSINGLE,CWAM_MEAN\t    SINGLE,CWAM_SD\t\tSINGLE,HWAM_MEAN\t    SINGLE,HWAM_SD\t\tSINGLE,HWAH_MEAN" +
                    "\t    SINGLE,HWAH_SD\t\tSINGLE,BWAH_MEAN\t    SINGLE,BWAH_SD\t\tSINGLE,PWAM_MEAN\t    SINGLE,PWAM_SD\t\tSINGLE,HWUM_MEAN" +
                    "\t    SINGLE,HWUM_SD\t\tSINGLE,[H#AM_MEAN]    SINGLE,[H#AM_SD]\t\tSINGLE,[H#UM_MEAN]    SINGLE,[H#UM_SD]" +
                    "\t\tSINGLE,HIAM_MEAN\t    SINGLE,HIAM_SD\t\tSINGLE,LAIX_MEAN\t    SINGLE,LAIX_SD\t\tSINGLE,[IR#M_MEAN]    SINGLE,[IR#M_SD]" +
                    "\t\tSINGLE,IRCM_MEAN\t    SINGLE,IRCM_SD\t\tSINGLE,PRCM_MEAN\t    SINGLE,PRCM_SD\t\tSINGLE,ETCM_MEAN\t    SINGLE,ETCM_SD" +
                    "\t\tSINGLE,EPCM_MEAN\t    SINGLE,EPCM_SD\t\tSINGLE,ESCM_MEAN\t    SINGLE,ESCM_SD\t\tSINGLE,ROCM_MEAN\t    SINGLE,ROCM_SD" +
                    "\t\tSINGLE,DRCM_MEAN\t    SINGLE,DRCM_SD\t\tSINGLE,SWXM_MEAN\t    SINGLE,SWXM_SD\t\tSINGLE,[NI#M_MEAN]    SINGLE,[NI#M_SD]" +
                    "\t\tSINGLE,NICM_MEAN\t    SINGLE,NICM_SD\t\tSINGLE,NFXM_MEAN\t    SINGLE,NFXM_SD\t\tSINGLE,NUCM_MEAN\t    SINGLE,NUCM_SD" +
                    "\t\tSINGLE,NLCM_MEAN\t    SINGLE,NLCM_SD\t\tSINGLE,NIAM_MEAN\t    SINGLE,NIAM_SD\t\tSINGLE,CNAM_MEAN\t    SINGLE,CNAM_SD" +
                    "\t\tSINGLE,GNAM_MEAN\t    SINGLE,GNAM_SD\t\tSINGLE,RECM_MEAN\t    SINGLE,RECM_SD\t\tSINGLE,ONTAM_MEAN\t    SINGLE,ONTAM_SD" +
                    "\t    SINGLE,ONAM_MEAN\t    SINGLE,ONAM_SD\t\tSINGLE,OCTAM_MEAN\t    SINGLE,OCTAM_SD\t    SINGLE,OCAM_MEAN\t    SINGLE,OCAM_SD" +
                    "\t\tSINGLE,[PI#M_MEAN]    SINGLE,[PI#M_SD]\t\tSINGLE,PICM_MEAN\t    SINGLE,PICM_SD\t\tSINGLE,PUPC_MEAN\t    SINGLE,PUPC_SD" +
                    "\t\tSINGLE,SPAM_MEAN\t    SINGLE,SPAM_SD\t\tSINGLE)";
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    cmd.CommandText = "DELETE FROM [" + sub + "]";
                    cmd.ExecuteNonQuery();
                }
                cmd.Dispose();
                conn.Add(cnns);
            }
        }
        /// <summary>
        /// Reads Summary.out in one pass. Each '@' line maps column names to positions, and each
        /// data row goes into a raw table. After every simYear rows, it also writes one row of
        /// means and standard deviations for that unit. Rows must arrive grouped by unit in the
        /// same order as the .dat lines, because routing counts units through progressBar1.
        /// </summary>
        private void add2Database()
        {
            FileInfo f = new FileInfo(strPath + "\\Filex\\Summary.out");
            StreamReader sr = f.OpenText();
            Boolean Found = false;
            string SmucodeNow = "";
            float AreaNow = 0;
            // Counts rows within the current unit, starting at 1. When it reaches simYear, the
            // unit's statistics are written and the count starts again.
            int unitRow = 1;
            progressBar1.Value = 0;
            // Running sums and sums of squares, each value in a fixed slot. Slot 5 holds the days
            // to ADAT and slot 6 the days to MDAT, slots 10 to 14 hold the day-of-year parts of
            // SDAT through HDAT, and slots from 15 on hold the other columns. After the statistics
            // are computed, Sqrproduct holds the SDs.
            double[] product = new double[64];
            double[] Sqrproduct = new double[64];
            // Maps each column key, with '#' written as 'S', to its HeaderLocation in the row
            // text.
            Hashtable ht = new Hashtable();
            string Daa = sr.ReadLine();
            while (Daa != null)
            {
                Application.DoEvents();
                if (Daa != "")
                {
                    if (Daa[0] == '@')
                    {
                        string Head = Daa;
                        Found = true;
                        string word = "";
                        List<string> listHead = new List<string>();
                        // Each token keeps the blanks that come before it. '@RUNNO   TRNO' splits
                        // into '@RUNNO' and '   TRNO', so a right-aligned number is read over its
                        // full column width.
                        for (int x = 0; x < Head.Length; x++)
                        {
                            if (Head[x] == ' ' || x == Head.Length - 1)
                            {
                                if (word != "")
                                {
                                    if (word[word.Length - 1] != ' ')
                                    {
                                        if (x == Head.Length - 1)
                                        {
                                            word = word + Head[x];
                                        }
                                        listHead.Add(word);
                                        word = "";
                                    }
                                }
                            }
                            word = word + Head[x];
                        }
                        // Starts at 1, so the first token, which holds the '@', gets no entry.
                        for (int x = 1; x < listHead.Count; x++)
                        {
                            string strH = listHead[x];
                            // Takes the first place where the token, blanks included, occurs. For
                            // '   TRNO' in the example that is y = 6, giving x = 6 and width 7.
                            for (int y = 0; y < Head.Length - strH.Length + 1; y++)
                            {
                                string st2 = Head.Substring(y, strH.Length);
                                if (st2 == strH)
                                {
                                    HeaderLocation head = new HeaderLocation();
                                    // These columns are read from the first letter of the name
                                    // over a fixed width. A token '  WSTA....' found at y = 20
                                    // gives x = 22 and width 8, and SOIL_ID... gives width 10.
                                    if (strH.Trim() == "FNAM")
                                    {
                                        head.x = y + strH.Length - 4;
                                        head.width = 8;
                                    }
                                    else if (strH.Trim() == "WSTA....")
                                    {
                                        head.x = y + strH.Length - 8;
                                        head.width = 8;
                                    }
                                    else if (strH.Trim() == "SOIL_ID...")
                                    {
                                        head.x = y + strH.Length - 10;
                                        head.width = 10;
                                    }
                                    else
                                    {
                                        head.x = y;
                                        head.width = strH.Length;
                                    }
                                    // A key written as H#AM is stored as HSAM, which is why the
                                    // lookups below ask for HSAM, IRSM and so on. ht is never
                                    // reset and Hashtable.Add throws on a key already present, so
                                    // a column name may appear only once across all header lines
                                    // read.
                                    ht.Add(strH.Replace('#' , 'S').Trim(), head);
                                    break;
                                }
                            }
                        }
                    }
                    else if (Found)
                    {
                        // The key is the first four characters of WSTA.... followed by SOIL_ID...,
                        // built the same way as smuList entries. When it changes, the area is
                        // looked up again: the last smuList entry whose tail matches wins, and
                        // with no match the previous area is kept.
                        if (SmucodeNow == "" || SmucodeNow != GetValue(Daa, ht["WSTA...."]).Substring(0, 4) + GetValue(Daa, ht["SOIL_ID..."]))
                        {
                            SmucodeNow = GetValue(Daa, ht["WSTA...."]).Substring(0, 4) + GetValue(Daa, ht["SOIL_ID..."]);
                            for (int iDaa = 0; iDaa < smuList.Count; iDaa++)
                            {
                                if (SmucodeNow == smuList[iDaa].Substring(smuList[iDaa].Length - SmucodeNow.Length, SmucodeNow.Length))
                                {
                                    AreaNow = Convert.ToSingle(smuArea[iDaa]);
                                }
                            }
                        }

                            OleDbCommand cmd = new OleDbCommand();
                            for (int i = 0; i < SMUcount.Count; i++)
                            {
                                // SMUcount holds running totals of .dat lines, one per SelectSMU
                                // entry. For example, files with 5 and 3 lines give [5, 8]. While a
                                // unit's rows are read, progressBar1.Value counts the units finished
                                // before it, so the first total above it picks which database and
                                // table the row goes to: a value of 5 (the sixth unit) selects the
                                // second SMU code.
                                if (progressBar1.Value < SMUcount[i])
                                {
                                    cmd.Connection = connRaw[i];
                                    cmd.CommandText = strSQLRaw;
                                    cmd.CommandText = cmd.CommandText.Replace("066", SMUcode[i].Substring(3, SMUcode[i].Length - 3));
                                    break;
                                }
                            }
                            
                            // The names here are not matched against the SQL text. What counts is
                            // that this call order follows the strSQLRaw placeholders, from
                            // Smucode through SPAM.
                            cmd.Parameters.AddWithValue("@Smucode", SmucodeNow);
                            cmd.Parameters.AddWithValue("@Area", AreaNow);
                            // The date columns are read as whole numbers, such as 1980150. The
                            // code later treats the first four digits as the year and the last
                            // three as the day of the year.
                            cmd.Parameters.AddWithValue("@SDAT", Convert.ToInt32(GetValue(Daa, ht["SDAT"])));
                            cmd.Parameters.AddWithValue("@PDAT", Convert.ToInt32(GetValue(Daa, ht["PDAT"])));
                            cmd.Parameters.AddWithValue("@ADAT", Convert.ToInt32(GetValue(Daa, ht["ADAT"])));
                            cmd.Parameters.AddWithValue("@MDAT", Convert.ToInt32(GetValue(Daa, ht["MDAT"])));
                            cmd.Parameters.AddWithValue("@HDAT", Convert.ToInt32(GetValue(Daa, ht["HDAT"])));
                            cmd.Parameters.AddWithValue("@DWAP", Convert.ToSingle(GetValue(Daa, ht["DWAP"])));
                            // If the CWAM value is blank or not a number, Convert throws before
                            // anything is added. The column then gets HWAM × 1.2 instead: an HWAM
                            // of 2000 stores 2400.
                            try
                            {
                                cmd.Parameters.AddWithValue("@CWAM", Convert.ToSingle(GetValue(Daa, ht["CWAM"])));
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                cmd.Parameters.AddWithValue("@CWAM",
                                    Convert.ToSingle(GetValue(Daa, ht["HWAM"])) * 1.2);
                            }
                            cmd.Parameters.AddWithValue("@HWAM", Convert.ToSingle(GetValue(Daa, ht["HWAM"])));
                            cmd.Parameters.AddWithValue("@HWAH", Convert.ToSingle(GetValue(Daa, ht["HWAH"])));
                            cmd.Parameters.AddWithValue("@BWAH", Convert.ToSingle(GetValue(Daa, ht["BWAH"])));
                            cmd.Parameters.AddWithValue("@PWAM", Convert.ToSingle(GetValue(Daa, ht["PWAM"])));
                            cmd.Parameters.AddWithValue("@HWUM", Convert.ToSingle(GetValue(Daa, ht["HWUM"])));
                            cmd.Parameters.AddWithValue("[@H#AM]", Convert.ToSingle(GetValue(Daa, ht["HSAM"])));
                            cmd.Parameters.AddWithValue("[@H#UM]", Convert.ToSingle(GetValue(Daa, ht["HSUM"])));
                            cmd.Parameters.AddWithValue("@HIAM]", Convert.ToSingle(GetValue(Daa, ht["HIAM"])));
                            cmd.Parameters.AddWithValue("@LAIX", Convert.ToSingle(GetValue(Daa, ht["LAIX"])));
                            cmd.Parameters.AddWithValue("[@IR#M]", Convert.ToSingle(GetValue(Daa, ht["IRSM"])));
                            cmd.Parameters.AddWithValue("@IRCM", Convert.ToSingle(GetValue(Daa, ht["IRCM"])));
                            cmd.Parameters.AddWithValue("@PRCM", Convert.ToSingle(GetValue(Daa, ht["PRCM"])));
                            cmd.Parameters.AddWithValue("@ETCM", Convert.ToSingle(GetValue(Daa, ht["ETCM"])));
                            cmd.Parameters.AddWithValue("@EPCM", Convert.ToSingle(GetValue(Daa, ht["EPCM"])));
                            cmd.Parameters.AddWithValue("@ESCM", Convert.ToSingle(GetValue(Daa, ht["ESCM"])));
                            cmd.Parameters.AddWithValue("@ROCM", Convert.ToSingle(GetValue(Daa, ht["ROCM"])));
                            cmd.Parameters.AddWithValue("@DRCM", Convert.ToSingle(GetValue(Daa, ht["DRCM"])));
                            cmd.Parameters.AddWithValue("@SWXM", Convert.ToSingle(GetValue(Daa, ht["SWXM"])));
                            cmd.Parameters.AddWithValue("[@NI#M]", Convert.ToSingle(GetValue(Daa, ht["NISM"])));
                            cmd.Parameters.AddWithValue("@NICM", Convert.ToSingle(GetValue(Daa, ht["NICM"])));
                            cmd.Parameters.AddWithValue("@NFXM", Convert.ToSingle(GetValue(Daa, ht["NFXM"])));
                            cmd.Parameters.AddWithValue("@NUCM", Convert.ToSingle(GetValue(Daa, ht["NUCM"])));
                            cmd.Parameters.AddWithValue("@NLCM", Convert.ToSingle(GetValue(Daa, ht["NLCM"])));
                            cmd.Parameters.AddWithValue("@NIAM", Convert.ToSingle(GetValue(Daa, ht["NIAM"])));
                            cmd.Parameters.AddWithValue("@CNAM", Convert.ToSingle(GetValue(Daa, ht["CNAM"])));
                            cmd.Parameters.AddWithValue("@GNAM", Convert.ToSingle(GetValue(Daa, ht["GNAM"])));
                            cmd.Parameters.AddWithValue("@RECM", Convert.ToSingle(GetValue(Daa, ht["RECM"])));
                            cmd.Parameters.AddWithValue("@ONTAM", Convert.ToSingle(GetValue(Daa, ht["ONTAM"])));
                            cmd.Parameters.AddWithValue("@ONAM", Convert.ToSingle(GetValue(Daa, ht["ONAM"])));
                            cmd.Parameters.AddWithValue("@OCTAM", Convert.ToSingle(GetValue(Daa, ht["OCTAM"])));
                            cmd.Parameters.AddWithValue("@OCAM", Convert.ToSingle(GetValue(Daa, ht["OCAM"])));
                            // PI#M, PICM and PUPC are always stored as -99, whatever the row
                            // holds.
                            cmd.Parameters.AddWithValue("[@PI#M]", -99);
                            cmd.Parameters.AddWithValue("@PICM", -99);
                            cmd.Parameters.AddWithValue("@PUPC", -99);
                            cmd.Parameters.AddWithValue("@SPAM", Convert.ToSingle(GetValue(Daa, ht["SPAM"])));
                            try
                            {
                                // A failed insert, including one whose command found no connection
                                // in the routing loop, is only logged. The row still counts toward
                                // the statistics.
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                            cmd.Dispose();


                            try{
                            // Days from PDAT to ADAT, with 366 days per year of difference. ADAT
                            // 1981010 and PDAT 1980350 give 1×366 + (10 − 350) = 26. A blank ADAT
                            // throws and is counted as 0.
                            product[5] = product[5] + ((Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(0, 4)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(0, 4))) * 366 + (Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(4, 3)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3))));
                            }catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                product[5] = product[5] + 0;
                            }
                            try{
                            Sqrproduct[5] = Sqrproduct[5] + Math.Pow(((Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(0, 4)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(0, 4))) * 366 + (Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(4, 3)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3))))
                                , 2);
                            }catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                Sqrproduct[5] = Sqrproduct[5] + 0;
                            }
                            try
                            {
                                // The same day count from PDAT to MDAT fills slot 6. When either
                                // date cannot be parsed, slot 6 gets nothing added to its sum or
                                // to its sum of squares.
                                product[6] = product[6] + ((Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(0, 4)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(0, 4))) * 366 + (Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(4, 3)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3))));
                                Sqrproduct[6] = Sqrproduct[6] + Math.Pow(((Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(0, 4)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(0, 4))) * 366 + (Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(4, 3)) - Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3))))
                                    , 2);
                            }catch (Exception ex)
                            {
                                product[6] = product[6] + 0;
                                Sqrproduct[6] = Sqrproduct[6] + 0;
                                Console.WriteLine(ex.Message);
                            }
                            // Only the day-of-year digits are summed, so 1980150 adds 150. SDAT,
                            // PDAT and HDAT have no try block, so a blank value in one of them
                            // throws out of add2Database.
                            product[10] = product[10] + Convert.ToInt32(GetValue(Daa, ht["SDAT"]).Substring(4, 3));
                            product[11] = product[11] + Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3));
                            try
                            {
                                product[12] = product[12] + Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(4, 3));
                            }catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                product[12] = product[12] + 0;
                            }
                            try
                            {
                                product[13] = product[13] + Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(4, 3));
                            }
                            catch (Exception ex)
                            {
                                product[13] = product[13] + 0;
                                Console.WriteLine(ex);
                            }
                            product[14] = product[14] + Convert.ToInt32(GetValue(Daa, ht["HDAT"]).Substring(4, 3));

                            Sqrproduct[10] = Sqrproduct[10] + Math.Pow(Convert.ToInt32(GetValue(Daa, ht["SDAT"]).Substring(4, 3)), 2);
                            Sqrproduct[11] = Sqrproduct[11] + Math.Pow(Convert.ToInt32(GetValue(Daa, ht["PDAT"]).Substring(4, 3)), 2);
                            try
                            {
                                Sqrproduct[12] = Sqrproduct[12] + Math.Pow(Convert.ToInt32(GetValue(Daa, ht["ADAT"]).Substring(4, 3)), 2);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                Sqrproduct[12] = Sqrproduct[12] + 0;
                            }
                            try
                            {
                                Sqrproduct[13] = Sqrproduct[13] + Math.Pow(Convert.ToInt32(GetValue(Daa, ht["MDAT"]).Substring(4, 3)), 2);
                            }
                            catch (Exception ex)
                            {
                                Sqrproduct[13] = Sqrproduct[13] + 0;
                                Console.WriteLine(ex.Message);
                            }
                            Sqrproduct[14] = Sqrproduct[14] + Math.Pow(Convert.ToInt32(GetValue(Daa, ht["HDAT"]).Substring(4, 3)), 2);

                            // Each column adds its value to its slot here and its square to the
                            // same slot in Sqrproduct below. Both sums feed the mean and the SD
                            // once the unit is complete.
                            product[15] = product[15] + Convert.ToDouble(GetValue(Daa, ht["DWAP"]));
                            product[16] = product[16] + Convert.ToDouble(GetValue(Daa, ht["CWAM"]));
                            product[17] = product[17] + Convert.ToDouble(GetValue(Daa, ht["HWAM"]));
                            product[18] = product[18] + Convert.ToDouble(GetValue(Daa, ht["HWAH"]));
                            product[19] = product[19] + Convert.ToDouble(GetValue(Daa, ht["BWAH"]));
                            product[20] = product[20] + Convert.ToDouble(GetValue(Daa, ht["PWAM"]));
                            product[21] = product[21] + Convert.ToDouble(GetValue(Daa, ht["HWUM"]));
                            product[22] = product[22] + Convert.ToDouble(GetValue(Daa, ht["HSAM"]));
                            product[23] = product[23] + Convert.ToDouble(GetValue(Daa, ht["HSUM"]));
                            product[24] = product[24] + Convert.ToDouble(GetValue(Daa, ht["HIAM"]));
                            product[25] = product[25] + Convert.ToDouble(GetValue(Daa, ht["LAIX"]));

                            Sqrproduct[15] = Sqrproduct[15] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["DWAP"])), 2);
                            Sqrproduct[16] = Sqrproduct[16] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["CWAM"])), 2);
                            Sqrproduct[17] = Sqrproduct[17] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HWAM"])), 2);
                            Sqrproduct[18] = Sqrproduct[18] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HWAH"])), 2);
                            Sqrproduct[19] = Sqrproduct[19] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["BWAH"])), 2);
                            Sqrproduct[20] = Sqrproduct[20] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["PWAM"])), 2);
                            Sqrproduct[21] = Sqrproduct[21] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HWUM"])), 2);
                            Sqrproduct[22] = Sqrproduct[22] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HSAM"])), 2);
                            Sqrproduct[23] = Sqrproduct[23] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HSUM"])), 2);
                            Sqrproduct[24] = Sqrproduct[24] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["HIAM"])), 2);
                            Sqrproduct[25] = Sqrproduct[25] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["LAIX"])), 2);
                            product[26] = product[26] + Convert.ToDouble(GetValue(Daa, ht["IRSM"]));
                            product[27] = product[27] + Convert.ToDouble(GetValue(Daa, ht["IRCM"]));
                            product[28] = product[28] + Convert.ToDouble(GetValue(Daa, ht["PRCM"]));
                            product[29] = product[29] + Convert.ToDouble(GetValue(Daa, ht["ETCM"]));
                            product[30] = product[30] + Convert.ToDouble(GetValue(Daa, ht["EPCM"]));
                            product[31] = product[31] + Convert.ToDouble(GetValue(Daa, ht["ESCM"]));
                            product[32] = product[32] + Convert.ToDouble(GetValue(Daa, ht["ROCM"]));
                            product[33] = product[33] + Convert.ToDouble(GetValue(Daa, ht["DRCM"]));
                            product[34] = product[34] + Convert.ToDouble(GetValue(Daa, ht["SWXM"]));
                            Sqrproduct[26] = Sqrproduct[26] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["IRSM"])), 2);
                            Sqrproduct[27] = Sqrproduct[27] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["IRCM"])), 2);
                            Sqrproduct[28] = Sqrproduct[28] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["PRCM"])), 2);
                            Sqrproduct[29] = Sqrproduct[29] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["ETCM"])), 2);
                            Sqrproduct[30] = Sqrproduct[30] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["EPCM"])), 2);
                            Sqrproduct[31] = Sqrproduct[31] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["ESCM"])), 2);
                            Sqrproduct[32] = Sqrproduct[32] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["ROCM"])), 2);
                            Sqrproduct[33] = Sqrproduct[33] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["DRCM"])), 2);
                            Sqrproduct[34] = Sqrproduct[34] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["SWXM"])), 2);
                            product[35] = product[35] + Convert.ToDouble(GetValue(Daa, ht["NISM"]));
                            product[36] = product[36] + Convert.ToDouble(GetValue(Daa, ht["NICM"]));
                            product[37] = product[37] + Convert.ToDouble(GetValue(Daa, ht["NFXM"]));
                            product[38] = product[38] + Convert.ToDouble(GetValue(Daa, ht["NUCM"]));
                            product[39] = product[39] + Convert.ToDouble(GetValue(Daa, ht["NLCM"]));
                            product[40] = product[40] + Convert.ToDouble(GetValue(Daa, ht["NIAM"]));
                            product[41] = product[41] + Convert.ToDouble(GetValue(Daa, ht["CNAM"]));
                            product[42] = product[42] + Convert.ToDouble(GetValue(Daa, ht["GNAM"]));
                            Sqrproduct[35] = Sqrproduct[35] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NISM"])), 2);
                            Sqrproduct[36] = Sqrproduct[36] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NICM"])), 2);
                            Sqrproduct[37] = Sqrproduct[37] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NFXM"])), 2);
                            Sqrproduct[38] = Sqrproduct[38] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NUCM"])), 2);
                            Sqrproduct[39] = Sqrproduct[39] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NLCM"])), 2);
                            Sqrproduct[40] = Sqrproduct[40] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["NIAM"])), 2);
                            Sqrproduct[41] = Sqrproduct[41] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["CNAM"])), 2);
                            Sqrproduct[42] = Sqrproduct[42] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["GNAM"])), 2);
                            product[43] = product[43] + Convert.ToDouble(GetValue(Daa, ht["PISM"]));
                            product[44] = product[44] + Convert.ToDouble(GetValue(Daa, ht["PICM"]));
                            product[45] = product[45] + Convert.ToDouble(GetValue(Daa, ht["PUPC"]));
                            product[46] = product[46] + Convert.ToDouble(GetValue(Daa, ht["SPAM"]));
                            Sqrproduct[43] = Sqrproduct[43] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["PISM"])), 2);
                            Sqrproduct[44] = Sqrproduct[44] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["PICM"])), 2);
                            Sqrproduct[45] = Sqrproduct[45] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["PUPC"])), 2);
                            Sqrproduct[46] = Sqrproduct[46] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["SPAM"])), 2);
                            product[47] = product[47] + Convert.ToDouble(GetValue(Daa, ht["KISM"]));
                            product[48] = product[48] + Convert.ToDouble(GetValue(Daa, ht["KICM"]));
                            product[49] = product[49] + Convert.ToDouble(GetValue(Daa, ht["KUPC"]));
                            product[50] = product[50] + Convert.ToDouble(GetValue(Daa, ht["SKAM"]));
                            Sqrproduct[47] = Sqrproduct[47] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["KISM"])), 2);
                            Sqrproduct[48] = Sqrproduct[48] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["KICM"])), 2);
                            Sqrproduct[49] = Sqrproduct[49] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["KUPC"])), 2);
                            Sqrproduct[50] = Sqrproduct[50] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["SKAM"])), 2);
                            product[51] = product[51] + Convert.ToDouble(GetValue(Daa, ht["RECM"]));
                            product[52] = product[52] + Convert.ToDouble(GetValue(Daa, ht["ONTAM"]));
                            product[53] = product[53] + Convert.ToDouble(GetValue(Daa, ht["ONAM"]));
                            product[54] = product[54] + Convert.ToDouble(GetValue(Daa, ht["OPTAM"]));
                            product[55] = product[55] + Convert.ToDouble(GetValue(Daa, ht["OPAM"]));
                            product[56] = product[56] + Convert.ToDouble(GetValue(Daa, ht["OCTAM"]));
                            product[57] = product[57] + Convert.ToDouble(GetValue(Daa, ht["OCAM"]));
                            Sqrproduct[51] = Sqrproduct[51] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["RECM"])), 2);
                            Sqrproduct[52] = Sqrproduct[52] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["ONTAM"])), 2);
                            Sqrproduct[53] = Sqrproduct[53] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["ONAM"])), 2);
                            Sqrproduct[54] = Sqrproduct[54] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["OPTAM"])), 2);
                            Sqrproduct[55] = Sqrproduct[55] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["OPAM"])), 2);
                            Sqrproduct[56] = Sqrproduct[56] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["OCTAM"])), 2);
                            Sqrproduct[57] = Sqrproduct[57] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["OCAM"])), 2);
                            product[58] = product[58] + Convert.ToDouble(GetValue(Daa, ht["DMPPM"]));
                            product[59] = product[59] + Convert.ToDouble(GetValue(Daa, ht["DMPEM"]));
                            product[60] = product[60] + Convert.ToDouble(GetValue(Daa, ht["DMPTM"]));
                            product[61] = product[61] + Convert.ToDouble(GetValue(Daa, ht["YPPM"]));
                            product[62] = product[62] + Convert.ToDouble(GetValue(Daa, ht["YPEM"]));
                            product[63] = product[63] + Convert.ToDouble(GetValue(Daa, ht["YPTM"]));
                            Sqrproduct[58] = Sqrproduct[58] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["DMPPM"])), 2);
                            Sqrproduct[59] = Sqrproduct[59] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["DMPEM"])), 2);
                            Sqrproduct[60] = Sqrproduct[60] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["DMPTM"])), 2);
                            Sqrproduct[61] = Sqrproduct[61] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["YPPM"])), 2);
                            Sqrproduct[62] = Sqrproduct[62] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["YPEM"])), 2);
                            Sqrproduct[63] = Sqrproduct[63] + Math.Pow(Convert.ToDouble(GetValue(Daa, ht["YPTM"])), 2);

                            // Compares first and then increments, so the block runs on the
                            // simYear-th row of a unit. With simYear 10, that is the tenth row.
                            if (unitRow++ == simYear)
                            {
                                // Wraps the bar to 0 before raising it if it is already at
                                // Maximum, so the increment never goes past Maximum.
                                if (progressBar1.Value == progressBar1.Maximum)
                                {
                                    progressBar1.Value = 0;
                                }
                                progressBar1.Value += 1;
                                label1.Text = progressBar1.Value + "/" + progressBar1.Maximum;
                                float[] avg = new float[64];
                                for (int i = 5; i < 64; i++)
                                {
                                    try
                                    {
                                        // Mean = sum / simYear, so ten values summing to 25000
                                        // give 2500. Division of doubles does not throw, so a
                                        // simYear of 0 gives Infinity or NaN instead of reaching
                                        // the catch.
                                        avg[i] = (float)(product[i] / (simYear));
                                    }catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                        avg[i] = 0;
                                    }
                                }
                                for (int i = 5; i < 64; i++)
                                {
                                    try{
                                    // Sample SD = sqrt((Σx² − (Σx)²/n)/(n − 1)): the values 2 and
                                    // 4 give sqrt((20 − 36/2)/1) ≈ 1.414. With simYear 1 the
                                    // divisor is zero, which gives NaN rather than an exception.
                                    Sqrproduct[i] = Math.Sqrt((Sqrproduct[i] - Math.Pow(product[i], 2) / (simYear)) / (simYear - 1));
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                    Sqrproduct[i] = 0;
                                }
                                }

                                cmd = new OleDbCommand();
                                for (int i = 0; i < SMUcount.Count; i++)
                                {
                                    // The bar value was raised just above, so here it counts the
                                    // units already averaged, this one included. Through SMUcount
                                    // it picks the per-SMU summary database: the first total that
                                    // is not below it, the same code as the unit's raw rows.
                                    if (progressBar1.Value <= SMUcount[i])
                                    {
                                        cmd.Connection = conn[i];
                                        cmd.CommandText = strSQL;
                                        cmd.CommandText = cmd.CommandText.Replace("066", SMUcode[i].Substring(3, SMUcode[i].Length - 3));
                                        break;
                                    }
                                }
                                // Added in the column order of strSQL, from DTF_MEAN to SPAM_SD,
                                // because binding is by position.
                                cmd.Parameters.AddWithValue("@DTF_MEAN", avg[5]);
                                cmd.Parameters.AddWithValue("@DTF_SD", Sqrproduct[5]);
                                cmd.Parameters.AddWithValue("@DTM_MEAN", avg[6]);
                                cmd.Parameters.AddWithValue("@DTM_SD", Sqrproduct[6]);
                                cmd.Parameters.AddWithValue("@Smucode", SmucodeNow);
                                cmd.Parameters.AddWithValue("@Area", AreaNow);
                                cmd.Parameters.AddWithValue("@SDAT_MEAN", avg[10]);
                                cmd.Parameters.AddWithValue("@SDAT_SD", Sqrproduct[10]);
                                cmd.Parameters.AddWithValue("@PDAT_MEAN", avg[11]);
                                cmd.Parameters.AddWithValue("@PDAT_SD", Sqrproduct[11]);
                                cmd.Parameters.AddWithValue("@ADAT_MEAN", avg[12]);
                                cmd.Parameters.AddWithValue("@ADAT_SD", Sqrproduct[12]);
                                cmd.Parameters.AddWithValue("@MDAT_MEAN", avg[13]);
                                cmd.Parameters.AddWithValue("@MDAT_SD", Sqrproduct[13]);
                                cmd.Parameters.AddWithValue("@HDAT_MEAN", avg[14]);
                                cmd.Parameters.AddWithValue("@HDAT_SD", Sqrproduct[14]);
                                cmd.Parameters.AddWithValue("@DWAP_MEAN", avg[15]);
                                cmd.Parameters.AddWithValue("@DWAP_SD", Sqrproduct[15]);
                                cmd.Parameters.AddWithValue("@CWAM_MEAN", avg[16]);
                                cmd.Parameters.AddWithValue("@CWAM_SD", Sqrproduct[16]);
                                cmd.Parameters.AddWithValue("@HWAM_MEAN", avg[17]);
                                cmd.Parameters.AddWithValue("@HWAM_SD", Sqrproduct[17]);
                                cmd.Parameters.AddWithValue("@HWAH_MEAN", avg[18]);
                                cmd.Parameters.AddWithValue("@HWAH_SD", Sqrproduct[18]);
                                cmd.Parameters.AddWithValue("@BWAH_MEAN", avg[19]);
                                cmd.Parameters.AddWithValue("@BWAH_SD", Sqrproduct[19]);
                                cmd.Parameters.AddWithValue("@PWAM_MEAN", avg[20]);
                                cmd.Parameters.AddWithValue("@PWAM_SD", Sqrproduct[20]);
                                cmd.Parameters.AddWithValue("@HWUM_MEAN", avg[21]);
                                cmd.Parameters.AddWithValue("@HWUM_SD", Sqrproduct[21]);
                                cmd.Parameters.AddWithValue("[@H#AM_MEAN]", avg[22]);
                                cmd.Parameters.AddWithValue("[@H#AM_SD]", Sqrproduct[22]);
                                cmd.Parameters.AddWithValue("[@H#UM_MEAN]", avg[23]);
                                cmd.Parameters.AddWithValue("[@H#UM_SD]", Sqrproduct[23]);
                                cmd.Parameters.AddWithValue("@HIAM_MEAN]", avg[24]);
                                cmd.Parameters.AddWithValue("@HIAM_SD", Sqrproduct[24]);
                                cmd.Parameters.AddWithValue("@LAIX_MEAN", avg[25]);
                                cmd.Parameters.AddWithValue("@LAIX_SD", Sqrproduct[25]);
                                cmd.Parameters.AddWithValue("[@IR#M_MEAN]", avg[26]);
                                cmd.Parameters.AddWithValue("[@IR#M_SD]", Sqrproduct[26]);
                                cmd.Parameters.AddWithValue("@IRCM_MEAN", avg[27]);
                                cmd.Parameters.AddWithValue("@IRCM_SD", Sqrproduct[27]);
                                cmd.Parameters.AddWithValue("@PRCM_MEAN", avg[28]);
                                cmd.Parameters.AddWithValue("@PRCM_SD", Sqrproduct[28]);
                                cmd.Parameters.AddWithValue("@ETCM_MEAN", avg[29]);
                                cmd.Parameters.AddWithValue("@ETCM_SD", Sqrproduct[29]);
                                cmd.Parameters.AddWithValue("@EPCM_MEAN", avg[30]);
                                cmd.Parameters.AddWithValue("@EPCM_SD", Sqrproduct[30]);
                                cmd.Parameters.AddWithValue("@ESCM_MEAN", avg[31]);
                                cmd.Parameters.AddWithValue("@ESCM_SD", Sqrproduct[31]);
                                cmd.Parameters.AddWithValue("@ROCM_MEAN", avg[32]);
                                cmd.Parameters.AddWithValue("@ROCM_SD", Sqrproduct[32]);
                                cmd.Parameters.AddWithValue("@DRCM_MEAN", avg[33]);
                                cmd.Parameters.AddWithValue("@DRCM_SD", Sqrproduct[33]);
                                cmd.Parameters.AddWithValue("@SWXM_MEAN", avg[34]);
                                cmd.Parameters.AddWithValue("@SWXM_SD", Sqrproduct[34]);
                                cmd.Parameters.AddWithValue("[@NI#M_MEAN]", avg[35]);
                                cmd.Parameters.AddWithValue("[@NI#M_SD]", Sqrproduct[35]);
                                cmd.Parameters.AddWithValue("@NICM_MEAN", avg[36]);
                                cmd.Parameters.AddWithValue("@NICM_SD", Sqrproduct[36]);
                                cmd.Parameters.AddWithValue("@NFXM_MEAN", avg[37]);
                                cmd.Parameters.AddWithValue("@NFXM_SD", Sqrproduct[37]);
                                cmd.Parameters.AddWithValue("@NUCM_MEAN", avg[38]);
                                cmd.Parameters.AddWithValue("@NUCM_SD", Sqrproduct[38]);
                                cmd.Parameters.AddWithValue("@NLCM_MEAN", avg[39]);
                                cmd.Parameters.AddWithValue("@NLCM_SD", Sqrproduct[39]);
                                cmd.Parameters.AddWithValue("@NIAM_MEAN", avg[40]);
                                cmd.Parameters.AddWithValue("@NIAM_SD", Sqrproduct[40]);
                                cmd.Parameters.AddWithValue("@CNAM_MEAN", avg[41]);
                                cmd.Parameters.AddWithValue("@CNAM_SD", Sqrproduct[41]);
                                cmd.Parameters.AddWithValue("@GNAM_MEAN", avg[42]);
                                cmd.Parameters.AddWithValue("@GNAM_SD", Sqrproduct[42]);
                                cmd.Parameters.AddWithValue("@RECM_MEAN", avg[51]);
                                cmd.Parameters.AddWithValue("@RECM_SD", Sqrproduct[51]);
                                cmd.Parameters.AddWithValue("@ONTAM_MEAN", avg[52]);
                                cmd.Parameters.AddWithValue("@ONTAM_SD", Sqrproduct[52]);
                                cmd.Parameters.AddWithValue("@ONAM_MEAN", avg[53]);
                                cmd.Parameters.AddWithValue("@ONAM_SD", Sqrproduct[53]);
                                cmd.Parameters.AddWithValue("@OCTAM_MEAN", avg[56]);
                                cmd.Parameters.AddWithValue("@OCTAM_SD", Sqrproduct[56]);
                                cmd.Parameters.AddWithValue("@OCAM_MEAN", avg[57]);
                                cmd.Parameters.AddWithValue("@OCAM_SD", Sqrproduct[57]);


                                cmd.Parameters.AddWithValue("[@PI#M_MEAN]", -99);
                                cmd.Parameters.AddWithValue("[@PI#M_SD]", -99);
                                cmd.Parameters.AddWithValue("@PICM_MEAN", -99);
                                cmd.Parameters.AddWithValue("@PICM_SD", -99);
                                cmd.Parameters.AddWithValue("@PUPC_MEAN", -99);
                                cmd.Parameters.AddWithValue("@PUPC_SD", -99);
                                cmd.Parameters.AddWithValue("@SPAM_MEAN", avg[46]);
                                cmd.Parameters.AddWithValue("@SPAM_SD", Sqrproduct[46]);
                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                cmd.Dispose();
                                // Fresh arrays and a reset row count, so that the next unit's sums
                                // start from zero.
                                product = new double[64];
                                Sqrproduct = new double[64];
                                unitRow = 1;

                            }
                        
                    }
                }
                Daa = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
        }
        /// <summary>
        /// Closes and disposes every summary connection. conn is cleared at the next openDatabase
        /// call.
        /// </summary>
        private void closeDatabase()
        {
            foreach (OleDbConnection cnns in conn)
            {
                cnns.Close();
                cnns.Dispose();
            }
        }

        /// <summary>
        /// Runs on the UI thread through SynchronizingObject, and only while bnConvert_Click's
        /// DoEvents loop pumps messages. It turns SUMMARY.OUT change events into an estimated count
        /// of finished units for both bars and the labels.
        /// </summary>
        [HostProtection(SecurityAction.LinkDemand, Resources = HostProtectionResource.All)]
        private void fileSystemWatcher1_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.Name.ToUpper() == "SUMMARY.OUT")
            {
                count++;
                // The count of finished units rises by one for every 2 × simYear events: with
                // simYear 10, 45 events give floor(45 / 2 / 10) = 2.
                int v = (int)Math.Floor((double)count / 2 / simYear);
                progressBar1.Value = v;
                progress.Value = v;
                label1.Text = v + "/" + progressBar1.Maximum;
                label1.Text = label1.Text.Trim();
                // Shows the experiment name next to a temporary name built from characters 4 to 7
                // of FileName and v in four hex digits, such as '80010002'.
                label2.Text = FileName + "." + ExtFile + " - " + FileName.Substring(4,4)+
                    v.ToString("X").PadLeft(4, '0') + "." + ExtFile;
                
            }
        }

        /// <summary>
        /// Opens the selected experiment file from FileX in the configured editor. expList does not
        /// allow multiple selection, so the single-item check skips only the case where nothing is
        /// selected.
        /// </summary>
        private void expList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (expList.SelectedItems.Count == 1)
            {
                // Uses the same fixed positions as bnConvert_Click: the name at 0 to 7 and the
                // extension at 9 to 11.
                string s1 = expList.SelectedItems[0].SubItems[1].Text.Substring(0, 8);
                string s2 = expList.SelectedItems[0].SubItems[1].Text.Substring(9, 3);
                // The file path is wrapped in quotes so that a folder containing spaces reaches
                // the editor as a single argument.
                if(strTextEditor ==null || strTextEditor =="")
                System.Diagnostics.Process.Start("notepad", "\"" + strPath + "\\Filex\\" + s1 + "." + s2 + "\"");
                else
                System.Diagnostics.Process.Start(strTextEditor, "\"" + strPath + "\\Filex\\" + s1 + "." + s2 + "\"");
            }
        }

        /// <summary>
        /// Toggles between checking and unchecking every row. If the label text is neither of the
        /// two expected values, check stays false and all boxes are cleared.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            bool check = false;
            if (linkLabel1.Text == "Select All")
            {
                check = true;
                linkLabel1.Text = "Deselect All";
            }
            else if (linkLabel1.Text == "Deselect All")
            {
                linkLabel1.Text = "Select All";
                check = false;
            }
            for (int row = 0; row < expList.Items.Count; row++)
            {
                CheckBox cb = (CheckBox)expList.GetEmbeddedControl(2, row);
                cb.Checked = check;
            }
        }

        /// <summary>
        /// After the configuration dialog closes with OK, the whole form is reloaded through
        /// Form1_Load, so changed paths and climate sections take effect.
        /// </summary>
        private void bnConfig_Click(object sender, EventArgs e)
        {
            Configuration c = new Configuration();
            if (c.ShowDialog() == DialogResult.OK)
            {
                Form1_Load(sender,e);
            }
        }

        /// <summary>
        /// Reloads WstaFolder and WstaYear from the WED lines that follow the selected climate's
        /// bracketed header in CropDss.Fle.
        /// </summary>
        private void ccClimate_SelectedIndexChanged(object sender, EventArgs e)
        {
            WstaFolder.Clear();
            WstaYear.Clear();
            FileInfo fi = new FileInfo(Program.ProgramPath + "\\CropDss.Fle");
            StreamReader sr = fi.OpenText();
            Boolean found = false;
            string strLine = sr.ReadLine();
            while (strLine != null)
            {
                if (strLine != "")
                {
                    // Compares the whole line with the bracketed name, so 'ABC' matches only the
                    // line '[ABC]'.
                    if (strLine == "[" + ccClimate.Text + "]")
                    {
                        found = true;
                    }
                    else if (found)
                    {
                        // The first non-empty line that does not start with WED ends the section;
                        // blank lines inside it are skipped. A non-empty line shorter than three
                        // characters would make Substring throw.
                        if (strLine.Substring(0, 3) != "WED")
                        {
                            found = false;
                            break;
                        }
                        else
                        {
                            // Split on single spaces: 'WED ABCDEF 1980-1989' gives folder 'ABCDEF'
                            // and year '1980-1989'. A double space would produce an empty token
                            // and shift the fields.
                            string[] strWed = strLine.Split(' ');
                            WstaFolder.Add(strWed[1]);
                            WstaYear.Add(strWed[2]);
                        }
                    }
                }
                strLine = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
        }

        /// <summary>
        /// Cuts one column out of a data row using the position stored from the header, and trims
        /// the blanks.
        /// </summary>
        private string GetValue(string str , object head)
        {
            HeaderLocation hl=(HeaderLocation)head;
            try
            {
                // A row too short for the column returns "" after logging. Convert then throws on
                // the empty string, which is what sends the try blocks for CWAM, ADAT and MDAT to
                // their fallbacks.
                return str.Substring(hl.x, hl.width).Trim();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return "";
            }
        }
    }
}
