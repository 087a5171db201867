/*
 * The caller sets ObjectName, CounterName and instanceFilter before showing the dialog, and Load
 * copies them into the labels and the text box. OK replaces instanceFilter with a new filter built
 * from the trimmed non-blank lines and closes the dialog; Cancel closes it and leaves
 * instanceFilter as it was.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RALMEDEX.PerfSentry.QueryTool.UI.Proxy;

namespace RALMEDEX.PerfSentry.QueryTool.UI
{
	/// <summary>
	/// Edits the instance filter of one object: the instance names that a query keeps, one a line.
	/// </summary>
	public class FilterDialog : Form
	{
		private Label lbObjectName;
		private Label lbCounterName;
		private Label label1;
		private TextBox tbInstanceNames;
		private Button btnOK;
		private Button btnCancel;

		public string ObjectName = "";
		public string CounterName = "";
		public PerformanceObjectInstanceFilter instanceFilter = null;

		public FilterDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbObjectName = new System.Windows.Forms.Label();
			this.lbCounterName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tbInstanceNames = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbObjectName
			// 
			this.lbObjectName.AutoSize = true;
			this.lbObjectName.Location = new System.Drawing.Point(12, 12);
			this.lbObjectName.Name = "lbObjectName";
			this.lbObjectName.TabIndex = 0;
			// 
			// lbCounterName
			// 
			this.lbCounterName.AutoSize = true;
			this.lbCounterName.Location = new System.Drawing.Point(12, 36);
			this.lbCounterName.Name = "lbCounterName";
			this.lbCounterName.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 64);
			this.label1.Name = "label1";
			this.label1.TabIndex = 2;
			this.label1.Text = "Instances to keep, one a line:";
			// 
			// tbInstanceNames
			// 
			this.tbInstanceNames.AcceptsReturn = true;
			this.tbInstanceNames.Location = new System.Drawing.Point(12, 88);
			this.tbInstanceNames.Multiline = true;
			this.tbInstanceNames.Name = "tbInstanceNames";
			this.tbInstanceNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbInstanceNames.Size = new System.Drawing.Size(300, 160);
			this.tbInstanceNames.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(156, 260);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 29);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(237, 260);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 29);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// FilterDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(324, 301);
			this.Controls.Add(this.lbObjectName);
			this.Controls.Add(this.lbCounterName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbInstanceNames);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Instance Filter";
			this.Load += new System.EventHandler(this.FilterDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void FilterDialog_Load(object sender, EventArgs e)
		{
			lbObjectName.Text = "Object: " + ObjectName;
			lbCounterName.Text = "Counter: " + CounterName;
			if (instanceFilter != null && instanceFilter.InstanceNames != null)
				tbInstanceNames.Lines = instanceFilter.InstanceNames;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			ArrayList names = new ArrayList();
			foreach (string line in tbInstanceNames.Lines)
			{
				if (line.Trim().Length > 0)
					names.Add(line.Trim());
			}
			instanceFilter = new PerformanceObjectInstanceFilter();
			instanceFilter.ObjectName = ObjectName;
			// If every line is blank, InstanceNames is an empty array, not null; for example, the
			// lines "_Total", "" give the one name _Total.
			instanceFilter.InstanceNames = (string[])names.ToArray(typeof(string));
			DialogResult = DialogResult.OK;
		}
	}
}
