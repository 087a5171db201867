using System;
using System.Drawing;
using System.Windows.Forms;
using RALMEDEX.PerfSentry.QueryTool.UI;

namespace Example
{
	/// <summary>
	/// A host for the query tool: one window that the control fills.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Form form = new Form();
			form.Text = "Query Tool";
			form.ClientSize = new Size(940, 800);
			// QueryTool_Resize gives the control its parent's whole size, so its parent is a panel
			// that fills the window's client area rather than the form with its borders.
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			QueryTool queryTool = new QueryTool();
			queryTool.Dock = DockStyle.Fill;
			panel.Controls.Add(queryTool);
			form.Controls.Add(panel);
			Application.Run(form);
		}
	}
}
