using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;

namespace QueryTool.Tests
{
	/// <summary>
	/// Holds a QueryTool in a shown form, as a host program does, serves it samples through the service
	/// stand-in on loopback, and answers every modal window it opens from a WinForms timer, so that a test
	/// records each message instead of hanging on it.
	/// </summary>
	public sealed class QueryToolHost : IDisposable
	{
		public static readonly DateTime Now = DateTime.Now;
		public readonly RALMEDEX.PerfSentry.QueryTool.UI.QueryTool Tool = new RALMEDEX.PerfSentry.QueryTool.UI.QueryTool();
		public readonly List<string> Messages = new List<string>();
		public readonly string CsvPath = Path.GetTempFileName();
		/// <summary>Answers the next dialog other than a message box; without one it is cancelled.</summary>
		public Action<Form> AnswerDialog;
		private readonly Form form = new Form();
		private readonly Timer answerTimer = new Timer();
		private readonly ServiceHost service;

		public QueryToolHost(bool serve = true)
		{
			AppendSamples(
				Sample(-10, "Processor", "% Processor Time", "_Total", 12.345),
				Sample(-10, "Processor", "% Processor Time", "0", 10),
				Sample(-10, "Processor", "% User Time", "_Total", 6),
				Sample(-10, "Memory", "Available MBytes", "", 2048),
				Sample(-5, "Processor", "% Processor Time", "_Total", 30.25),
				Sample(-5, "Processor", "% Processor Time", "0", 28.5));
			if (serve) service = DataMgmtService.Program.Start(CsvPath);
			answerTimer.Interval = 50;
			answerTimer.Tick += Answer;
			answerTimer.Start();
			form.Controls.Add(Tool);
			form.Show();
		}

		public static string Sample(int minutesFromNow, string objectName, string counter, string instance, double value)
		{
			return string.Join(",", Now.AddMinutes(minutesFromNow).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
				objectName, counter, instance, value.ToString(CultureInfo.InvariantCulture));
		}

		public void AppendSamples(params string[] lines)
		{
			File.AppendAllLines(CsvPath, lines);
		}

		public T Field<T>(string name)
		{
			return (T)typeof(RALMEDEX.PerfSentry.QueryTool.UI.QueryTool).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tool);
		}

		/// <summary>Calls the handler that the designer code wires to a control's event.</summary>
		public void Raise(string handler, EventArgs e)
		{
			typeof(RALMEDEX.PerfSentry.QueryTool.UI.QueryTool).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Tool, new object[] { null, e });
		}

		public void EnterMachine(string machine)
		{
			Field<TextBox>("tbMachineName").Text = machine;
			Raise("tbMachineName_KeyDown", new KeyEventArgs(Keys.Return));
		}

		/// <summary>Types the machine and Enter, then selects the object and the counter, which queries.</summary>
		public void Query(string objectName, string counter)
		{
			EnterMachine("localhost");
			Field<ListBox>("lbCollectedObjects").SelectedItem = objectName;
			Field<ListBox>("lbCounters").SelectedItem = counter;
		}

		/// <summary>The Values table, a row of time, instance and value each.</summary>
		public string[][] Rows()
		{
			return Field<ListView>("lvValues").Items.Cast<ListViewItem>()
				.Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToArray();
		}

		private void Answer(object sender, EventArgs e)
		{
			foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (open == form || !open.Modal) continue;
				// Mono's message box is a form that keeps its text in this field.
				FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					Messages.Add((string)text.GetValue(open));
					open.DialogResult = DialogResult.OK;
				}
				else if (AnswerDialog != null)
				{
					Action<Form> answer = AnswerDialog;
					AnswerDialog = null;
					answer(open);
				}
				else
				{
					open.DialogResult = DialogResult.Cancel;
				}
			}
		}

		public void Dispose()
		{
			answerTimer.Dispose();
			form.Dispose();
			if (service != null) service.Close();
			File.Delete(CsvPath);
		}
	}
}
