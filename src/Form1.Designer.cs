namespace Model45
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.bnConvert = new System.Windows.Forms.Button();
            this.process1 = new System.Diagnostics.Process();
            this.label1 = new System.Windows.Forms.Label();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.bnConfig = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.ccClimate = new System.Windows.Forms.ComboBox();
            this.expList = new ListViewEmbeddedControls.ListViewEx();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "No.";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "FILENAME EXT ENAME";
            this.columnHeader2.Width = 323;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Select";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "No.";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "FILENAME EXT ENAME";
            this.columnHeader5.Width = 323;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Select";
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "No.";
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "FILENAME EXT ENAME";
            this.columnHeader8.Width = 323;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Select";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(10, 227);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(719, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 8;
            // 
            // bnConvert
            // 
            this.bnConvert.Location = new System.Drawing.Point(322, 198);
            this.bnConvert.Name = "bnConvert";
            this.bnConvert.Size = new System.Drawing.Size(97, 23);
            this.bnConvert.TabIndex = 7;
            this.bnConvert.Text = "Run Model45";
            this.bnConvert.UseVisualStyleBackColor = true;
            this.bnConvert.Click += new System.EventHandler(this.bnConvert_Click);
            // 
            // process1
            // 
            this.process1.StartInfo.Domain = "";
            this.process1.StartInfo.LoadUserProfile = false;
            this.process1.StartInfo.Password = null;
            this.process1.StartInfo.StandardErrorEncoding = null;
            this.process1.StartInfo.StandardOutputEncoding = null;
            this.process1.StartInfo.UserName = "";
            this.process1.SynchronizingObject = this;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(370, 256);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 9;
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            this.fileSystemWatcher1.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Changed);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 256);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(562, 256);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 13);
            this.label3.TabIndex = 11;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 278);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(22, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Tip";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(49, 278);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(176, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "1. Double click at experiment to edit";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(674, 203);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(51, 13);
            this.linkLabel1.TabIndex = 14;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Select All";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // bnConfig
            // 
            this.bnConfig.Image = global::Model45.Properties.Resources.Tool;
            this.bnConfig.Location = new System.Drawing.Point(664, 264);
            this.bnConfig.Name = "bnConfig";
            this.bnConfig.Size = new System.Drawing.Size(65, 41);
            this.bnConfig.TabIndex = 15;
            this.bnConfig.UseVisualStyleBackColor = true;
            this.bnConfig.Click += new System.EventHandler(this.bnConfig_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 203);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Climate";
            // 
            // ccClimate
            // 
            this.ccClimate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ccClimate.FormattingEnabled = true;
            this.ccClimate.Location = new System.Drawing.Point(60, 200);
            this.ccClimate.Name = "ccClimate";
            this.ccClimate.Size = new System.Drawing.Size(185, 21);
            this.ccClimate.TabIndex = 17;
            this.ccClimate.SelectedIndexChanged += new System.EventHandler(this.ccClimate_SelectedIndexChanged);
            // 
            // expList
            // 
            this.expList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader10,
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader13});
            this.expList.FullRowSelect = true;
            this.expList.Location = new System.Drawing.Point(12, 12);
            this.expList.MultiSelect = false;
            this.expList.Name = "expList";
            this.expList.Size = new System.Drawing.Size(717, 182);
            this.expList.TabIndex = 6;
            this.expList.UseCompatibleStateImageBehavior = false;
            this.expList.View = System.Windows.Forms.View.Details;
            this.expList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.expList_MouseDoubleClick);
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "No.";
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "FILENAME EXT ENAME";
            this.columnHeader11.Width = 274;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Select";
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Process";
            this.columnHeader13.Width = 300;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(741, 313);
            this.Controls.Add(this.ccClimate);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.bnConfig);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.bnConvert);
            this.Controls.Add(this.expList);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Model45";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private ListViewEmbeddedControls.ListViewEx expList;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button bnConvert;
        private System.Diagnostics.Process process1;
        private System.Windows.Forms.Label label1;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button bnConfig;
        private System.Windows.Forms.ComboBox ccClimate;
        private System.Windows.Forms.Label label6;


    }
}
