using System.Drawing;
using System.Windows.Forms;

namespace MCPConnector
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            ConnectionGroup = new GroupBox();
            label1 = new Label();
            mcpConnect = new Button();
            mcpPortList = new ComboBox();
            proSimConnect = new Button();
            HostNameLabel = new Label();
            proSimHost = new TextBox();
            groupBox1 = new GroupBox();
            misc_cmd_4 = new Button();
            label7 = new Label();
            misc_cmd_2 = new Button();
            misc_cmd_3 = new Button();
            label6 = new Label();
            misc_cmd_1 = new Button();
            label5 = new Label();
            label4 = new Label();
            label3 = new Label();
            label2 = new Label();
            backlightBrightness = new TrackBar();
            displayBrightness = new TrackBar();
            statusStrip1 = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            proSimStatusLabel = new ToolStripStatusLabel();
            toolStripStatusLabel3 = new ToolStripStatusLabel();
            mcpStatusLabel = new ToolStripStatusLabel();
            proSimDataView = new DataGridView();
            descriptionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            valueDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            LastUpdated = new DataGridViewTextBoxColumn();
            proSimBinding = new BindingSource(components);
            FillTableWorker = new System.ComponentModel.BackgroundWorker();
            statusChecker = new System.ComponentModel.BackgroundWorker();
            ConnectionGroup.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)backlightBrightness).BeginInit();
            ((System.ComponentModel.ISupportInitialize)displayBrightness).BeginInit();
            statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)proSimDataView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)proSimBinding).BeginInit();
            SuspendLayout();
            ConnectionGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ConnectionGroup.Controls.Add(label1);
            ConnectionGroup.Controls.Add(mcpConnect);
            ConnectionGroup.Controls.Add(mcpPortList);
            ConnectionGroup.Controls.Add(proSimConnect);
            ConnectionGroup.Controls.Add(HostNameLabel);
            ConnectionGroup.Controls.Add(proSimHost);
            ConnectionGroup.Location = new System.Drawing.Point(12, 12);
            ConnectionGroup.Name = "ConnectionGroup";
            ConnectionGroup.Size = new System.Drawing.Size(438, 228);
            ConnectionGroup.TabIndex = 5;
            ConnectionGroup.TabStop = false;
            ConnectionGroup.Text = "Connection";
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(33, 71);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(66, 13);
            label1.TabIndex = 7;
            label1.Text = "MCP Panel :";
            mcpConnect.Location = new System.Drawing.Point(353, 67);
            mcpConnect.Name = "mcpConnect";
            mcpConnect.Size = new System.Drawing.Size(75, 20);
            mcpConnect.TabIndex = 6;
            mcpConnect.Text = "Connect";
            mcpConnect.UseVisualStyleBackColor = true;
            mcpConnect.Click += mcpConnect_Click;
            mcpPortList.DisplayMember = "DisplayName";
            mcpPortList.FormattingEnabled = true;
            mcpPortList.Location = new System.Drawing.Point(105, 67);
            mcpPortList.Name = "mcpPortList";
            mcpPortList.Size = new System.Drawing.Size(233, 21);
            mcpPortList.TabIndex = 5;
            proSimConnect.Location = new System.Drawing.Point(353, 26);
            proSimConnect.Name = "proSimConnect";
            proSimConnect.Size = new System.Drawing.Size(75, 20);
            proSimConnect.TabIndex = 2;
            proSimConnect.Text = "Connect";
            proSimConnect.UseVisualStyleBackColor = true;
            proSimConnect.Click += proSimConnect_Click;
            HostNameLabel.AutoSize = true;
            HostNameLabel.Location = new System.Drawing.Point(16, 29);
            HostNameLabel.Name = "HostNameLabel";
            HostNameLabel.Size = new System.Drawing.Size(83, 13);
            HostNameLabel.TabIndex = 1;
            HostNameLabel.Text = "ProSim System :";
            proSimHost.Location = new System.Drawing.Point(105, 26);
            proSimHost.Name = "proSimHost";
            proSimHost.Size = new System.Drawing.Size(233, 20);
            proSimHost.TabIndex = 0;
            proSimHost.Text = "localhost";
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(misc_cmd_4);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(misc_cmd_2);
            groupBox1.Controls.Add(misc_cmd_3);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(misc_cmd_1);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(backlightBrightness);
            groupBox1.Controls.Add(displayBrightness);
            groupBox1.Location = new System.Drawing.Point(464, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(438, 109);
            groupBox1.TabIndex = 8;
            groupBox1.TabStop = false;
            groupBox1.Text = "Misc Commands";
            misc_cmd_4.Location = new System.Drawing.Point(364, 39);
            misc_cmd_4.Name = "misc_cmd_4";
            misc_cmd_4.Size = new System.Drawing.Size(68, 20);
            misc_cmd_4.TabIndex = 15;
            misc_cmd_4.Text = "Clear";
            misc_cmd_4.UseVisualStyleBackColor = true;
            misc_cmd_4.Click += misc_cmd_4_Click;
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(235, 43);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(49, 13);
            label7.TabIndex = 13;
            label7.Text = "VS /ALT";
            misc_cmd_2.Location = new System.Drawing.Point(364, 13);
            misc_cmd_2.Name = "misc_cmd_2";
            misc_cmd_2.Size = new System.Drawing.Size(68, 20);
            misc_cmd_2.TabIndex = 14;
            misc_cmd_2.Text = "Clear";
            misc_cmd_2.UseVisualStyleBackColor = true;
            misc_cmd_2.Click += misc_cmd_2_Click;
            misc_cmd_3.Location = new System.Drawing.Point(290, 39);
            misc_cmd_3.Name = "misc_cmd_3";
            misc_cmd_3.Size = new System.Drawing.Size(68, 20);
            misc_cmd_3.TabIndex = 12;
            misc_cmd_3.Text = "Dashes";
            misc_cmd_3.UseVisualStyleBackColor = true;
            misc_cmd_3.Click += misc_cmd_3_Click;
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(200, 16);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(84, 13);
            label6.TabIndex = 12;
            label6.Text = "CRS,HDG / AIS";
            misc_cmd_1.Location = new System.Drawing.Point(290, 13);
            misc_cmd_1.Name = "misc_cmd_1";
            misc_cmd_1.Size = new System.Drawing.Size(68, 20);
            misc_cmd_1.TabIndex = 13;
            misc_cmd_1.Text = "Dashes";
            misc_cmd_1.UseVisualStyleBackColor = true;
            misc_cmd_1.Click += misc_cmd_1_Click;
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(14, 58);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(51, 13);
            label5.TabIndex = 11;
            label5.Text = "Backlight";
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 74);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(59, 13);
            label4.TabIndex = 10;
            label4.Text = " Brightness";
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 33);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(59, 13);
            label3.TabIndex = 9;
            label3.Text = " Brightness";
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 19);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(41, 13);
            label2.TabIndex = 8;
            label2.Text = "Display";
            backlightBrightness.Location = new System.Drawing.Point(83, 58);
            backlightBrightness.Maximum = 255;
            backlightBrightness.Name = "backlightBrightness";
            backlightBrightness.Size = new System.Drawing.Size(101, 45);
            backlightBrightness.TabIndex = 1;
            backlightBrightness.TickFrequency = 25;
            backlightBrightness.Scroll += backlightBrightness_Scroll;
            displayBrightness.Location = new System.Drawing.Point(83, 19);
            displayBrightness.Maximum = 15;
            displayBrightness.Name = "displayBrightness";
            displayBrightness.Size = new System.Drawing.Size(101, 45);
            displayBrightness.TabIndex = 0;
            displayBrightness.Scroll += displayBrightness_Scroll;
            statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1, proSimStatusLabel, toolStripStatusLabel3, mcpStatusLabel });
            statusStrip1.Location = new System.Drawing.Point(0, 633);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(914, 22);
            statusStrip1.TabIndex = 9;
            statusStrip1.Text = "statusStrip1";
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(54, 17);
            toolStripStatusLabel1.Text = "ProSim : ";
            proSimStatusLabel.Name = "proSimStatusLabel";
            proSimStatusLabel.Size = new System.Drawing.Size(79, 17);
            proSimStatusLabel.Text = "Disconnected";
            toolStripStatusLabel3.Margin = new Padding(120, 3, 0, 2);
            toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            toolStripStatusLabel3.Size = new System.Drawing.Size(42, 17);
            toolStripStatusLabel3.Text = "MCP : ";
            mcpStatusLabel.Name = "mcpStatusLabel";
            mcpStatusLabel.Size = new System.Drawing.Size(79, 17);
            mcpStatusLabel.Text = "Disconnected";
            proSimDataView.AllowUserToAddRows = false;
            proSimDataView.AllowUserToDeleteRows = false;
            proSimDataView.AutoGenerateColumns = false;
            proSimDataView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            proSimDataView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            proSimDataView.Columns.AddRange(new DataGridViewColumn[] { descriptionDataGridViewTextBoxColumn, valueDataGridViewTextBoxColumn, LastUpdated });
            proSimDataView.DataSource = proSimBinding;
            proSimDataView.Location = new System.Drawing.Point(12, 246);
            proSimDataView.Name = "proSimDataView";
            proSimDataView.ReadOnly = true;
            proSimDataView.Size = new System.Drawing.Size(890, 384);
            proSimDataView.TabIndex = 10;
            descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            descriptionDataGridViewTextBoxColumn.HeaderText = "Description";
            descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            valueDataGridViewTextBoxColumn.DataPropertyName = "Value";
            valueDataGridViewTextBoxColumn.HeaderText = "Value";
            valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            valueDataGridViewTextBoxColumn.ReadOnly = true;
            LastUpdated.DataPropertyName = "LastUpdated";
            dataGridViewCellStyle3.Format = "dd.MM.yyyy HH:mm:ss";
            LastUpdated.DefaultCellStyle = dataGridViewCellStyle3;
            LastUpdated.HeaderText = "Last Updated";
            LastUpdated.Name = "LastUpdated";
            LastUpdated.ReadOnly = true;
            proSimBinding.AllowNew = false;
            proSimBinding.DataSource = typeof(DataRefItem);
            FillTableWorker.DoWork += FillTableWorker_DoWork;
            statusChecker.DoWork += statusChecker_DoWork;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(914, 655);
            Controls.Add(proSimDataView);
            Controls.Add(statusStrip1);
            Controls.Add(groupBox1);
            Controls.Add(ConnectionGroup);
            Name = "Form1";
            Text = "NorveNo MCP to ProSim Connector";
            ConnectionGroup.ResumeLayout(false);
            ConnectionGroup.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)backlightBrightness).EndInit();
            ((System.ComponentModel.ISupportInitialize)displayBrightness).EndInit();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)proSimDataView).EndInit();
            ((System.ComponentModel.ISupportInitialize)proSimBinding).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private GroupBox ConnectionGroup;
        private Label label1;
        private Button mcpConnect;
        private ComboBox mcpPortList;
        private Button proSimConnect;
        private Label HostNameLabel;
        private TextBox proSimHost;
        private GroupBox groupBox1;
        private Label label2;
        private TrackBar backlightBrightness;
        private TrackBar displayBrightness;
        private Button misc_cmd_2;
        private Button misc_cmd_1;
        private Button misc_cmd_3;
        private Label label5;
        private Label label4;
        private Label label3;
        private Button misc_cmd_4;
        private Label label7;
        private Label label6;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel proSimStatusLabel;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel mcpStatusLabel;
        private DataGridView proSimDataView;
        private BindingSource proSimBinding;
        private System.ComponentModel.BackgroundWorker FillTableWorker;
        private System.ComponentModel.BackgroundWorker statusChecker;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn LastUpdated;
    }
}
