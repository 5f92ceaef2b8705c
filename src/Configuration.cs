using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Model45
{
    public partial class Configuration : Form
    {
        private List<string> lines = new List<string>();
        public Configuration()
        {
            InitializeComponent();
        }

        private void Configuration_Load(object sender, EventArgs e)
        {
            lines.AddRange(File.ReadAllLines(Program.ProgramPath + "\\CropDss.Fle"));
            tbModel.Text = GetValue("[MENU]");
            tbDSSAT.Text = GetValue("[DSSAT]");
            tbTextEditor.Text = GetValue("[TEXTEDITOR]");
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            // Only the three values change; the climate sections and every other line are written
            // back as they were.
            SetValue("[MENU]", tbModel.Text);
            SetValue("[DSSAT]", tbDSSAT.Text);
            SetValue("[TEXTEDITOR]", tbTextEditor.Text);
            File.WriteAllLines(Program.ProgramPath + "\\CropDss.Fle", lines.ToArray());
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The value is on the line after the section marker, from its sixth character, as
        /// Form1_Load reads it.
        /// </summary>
        private string GetValue(string section)
        {
            string strLine = lines[lines.IndexOf(section) + 1];
            return strLine.Substring(5, strLine.Length - 5);
        }

        private void SetValue(string section, string value)
        {
            int i = lines.IndexOf(section) + 1;
            lines[i] = lines[i].Substring(0, 5) + value;
        }
    }
}
