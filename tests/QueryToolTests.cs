using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QueryTool.Tests
{
	public class QueryToolTests
	{
		[Fact]
		public void LoadingFillsTheChartTypesAndTheLastThirtyMinutes()
		{
			using (QueryToolHost host = new QueryToolHost(false))
			{
				ComboBox chartType = host.Field<ComboBox>("cbChartType");
				// The items are sorted before the comparison, so only the set of names counts, not
				// the order in which the tool added them.
				Assert.Equal(new[] { "Area", "Column", "Line", "StackedColumn" }, chartType.Items.Cast<string>().OrderBy(s => s));
				Assert.Equal("StackedColumn", chartType.SelectedItem);
				Assert.Equal("15", host.Field<ComboBox>("cbRefreshDuration").SelectedItem);
				DateTime end = host.Field<DateTimePicker>("EndTime").Value;
				Assert.InRange((DateTime.Now - end).TotalSeconds, 0, 60);
				// The span is rounded to whole minutes, so the test holds it to 30 minutes without
				// depending on seconds.
				Assert.Equal(30, Math.Round((end - host.Field<DateTimePicker>("StartTime").Value).TotalMinutes));
				Assert.False(host.Field<Button>("btnExport").Enabled);
				Assert.Equal(SeriesChartType.Line, host.Tool.GetSeriesChartType("Line"));
				// A name that is not one of the tool's chart types, such as Pie, gives Column.
				Assert.Equal(SeriesChartType.Column, host.Tool.GetSeriesChartType("Pie"));
			}
		}

		[Fact]
		public void EnterListsTheObjectsOfTheMachine()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.EnterMachine("localhost");
				// The service returns Processor first, in the CSV's order, but the list is
				// expected in alphabetical order.
				Assert.Equal(new[] { "Memory", "Processor" }, host.Field<ListBox>("lbCollectedObjects").Items.Cast<string>());
				Assert.Empty(host.Messages);
			}
		}

		[Fact]
		public void EnterWithNoServiceShowsTheErrorAndLeavesTheListEmpty()
		{
			// With false no service is started, so the call to the fixed address fails and the
			// tool reports it as a message.
			using (QueryToolHost host = new QueryToolHost(false))
			{
				host.EnterMachine("localhost");
				Assert.Empty(host.Field<ListBox>("lbCollectedObjects").Items);
				Assert.Contains("Could not get the collection object from the machine localhost.", host.Messages);
			}
		}

		[Fact]
		public void SelectingAnObjectListsItsCounters()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.EnterMachine("localhost");
				host.Field<ListBox>("lbCollectedObjects").SelectedItem = "Processor";
				Assert.Equal(new[] { "% Processor Time", "% User Time" }, host.Field<ListBox>("lbCounters").Items.Cast<string>());
			}
		}

		[Fact]
		public void SelectingACounterQueriesTheWindowIntoTheTableAndTheChart()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				string[][] rows = host.Rows();
				// The host's samples give two instances at each of two times, 10 and 5 minutes
				// back, so there are four rows in time order; the Memory and % User Time lines
				// drop out by object and counter.
				Assert.Equal(new[] { "_Total", "0", "_Total", "0" }, rows.Select(row => row[1]));
				Assert.Equal(new[] { "12.345", "10", "30.25", "28.5" }, rows.Select(row => row[2]));
				// The CSV keeps whole seconds, and the general G format shows no fraction of a
				// second, so the first row's time matches the host's Now formatted the same way.
				Assert.Equal(QueryToolHost.Now.AddMinutes(-10).ToString("G"), rows[0][0]);
				Chart chart = host.Field<Chart>("DataChart");
				// There is one series for each instance, named after the instance, with one point
				// for each time.
				Assert.Equal(new[] { "_Total", "0" }, chart.Series.Select(series => series.Name));
				Assert.Equal(2, chart.Series["0"].Points.Count);
				Assert.Equal("Processor/% Processor Time on localhost", chart.Titles["TitleLine1"].Text);
				Assert.StartsWith("From ", chart.Titles["TitleLine2"].Text);
				Assert.True(host.Field<Button>("btnExport").Enabled);

				host.Field<ListBox>("lbCollectedObjects").SelectedItem = "Memory";
				host.Field<ListBox>("lbCounters").SelectedItem = "Available MBytes";
				// The Memory counter's sample has an empty instance, and the tool names its single
				// series Uninstanced.
				Assert.Equal("Uninstanced", chart.Series.Single().Name);
				Assert.Empty(host.Messages);
			}
		}

		[Fact]
		public void AWindowWithNoSamplesShowsThatNoDataWasFound()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				// Every sample lies within ten minutes of the host's Now, so a window from three
				// to two hours back matches nothing.
				host.Field<DateTimePicker>("StartTime").Value = DateTime.Now.AddHours(-3);
				host.Field<DateTimePicker>("EndTime").Value = DateTime.Now.AddHours(-2);
				host.Field<Button>("btnRefresh").PerformClick();
				Assert.Empty(host.Rows());
				Assert.Empty(host.Field<Chart>("DataChart").Series);
				Assert.Equal("", host.Field<Chart>("DataChart").Titles["TitleLine1"].Text);
				Assert.Equal(new[] { "No data was found for the specified time period." }, host.Messages);
			}
		}

		[Fact]
		public void ChangingTheChartTypeRebuildsEverySeriesWithIt()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				host.Field<ComboBox>("cbChartType").SelectedItem = "Line";
				Chart chart = host.Field<Chart>("DataChart");
				Assert.Equal(2, chart.Series.Count);
				Assert.All(chart.Series, series => Assert.Equal(SeriesChartType.Line, series.ChartType));
				Assert.All(chart.Series, series => Assert.Equal(2, series.Points.Count));
			}
		}

		[Fact]
		public void TheInstanceFilterKeepsOnlyTheNamedInstances()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				host.Field<CheckBox>("cbUseInstanceFilter").Checked = true;
				host.AnswerDialog = dialog =>
				{
					dialog.Controls.OfType<TextBox>().Single().Text = "_Total\r\n\r\n";
					dialog.AcceptButton.PerformClick();
				};
				// The host clears AnswerDialog after one use, so it cancels the dialog opened by
				// the second click below.
				host.Field<Button>("btnFilters").PerformClick();
				// The blank lines were dropped on OK, so only the _Total rows remain, one at each
				// of the two times.
				Assert.Equal(new[] { "_Total", "_Total" }, host.Rows().Select(row => row[1]));

				// Cancelled, the dialog keeps the filter as it was.
				host.Field<Button>("btnFilters").PerformClick();
				Assert.Equal(new[] { "_Total" }, host.Tool.instanceFilter.InstanceNames);
				Assert.Equal("Processor", host.Tool.instanceFilter.ObjectName);
			}
		}

		[Fact]
		public void TheCounterFilterKeepsOnlyTheValuesThatPass()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				host.Field<TextBox>("tbCounterFilterValue").Text = "28.5";
				// Checking the box queries again; with the starting operator only 30.25 is left,
				// the one value strictly above 28.5.
				host.Field<CheckBox>("cbUseCounterFilter").Checked = true;
				Assert.Equal(new[] { "30.25" }, host.Rows().Select(row => row[2]));
				// Each pair gives an operator and the values that pass it against 28.5, in row
				// order; for example, <= keeps 12.345, 10 and 28.5 but drops 30.25.
				foreach (var test in new[] { Tuple.Create("<", "12.345 10"), Tuple.Create(">=", "30.25 28.5"), Tuple.Create("<=", "12.345 10 28.5"), Tuple.Create("=", "28.5") })
				{
					host.Field<ComboBox>("cbCounterFilterOperator").Text = test.Item1;
					host.Field<Button>("btnRefresh").PerformClick();
					Assert.Equal(test.Item2, string.Join(" ", host.Rows().Select(row => row[2])));
				}

				host.Field<TextBox>("tbCounterFilterValue").Text = "high";
				host.Field<Button>("btnRefresh").PerformClick();
				// Messages holds only this one, so none of the earlier queries raised a message.
				Assert.Equal(new[] { "Counter filter value must be numeric." }, host.Messages);
			}
		}

		[Fact]
		public void AutoRefreshQueriesTheLastMinutesOnEachTick()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				host.Query("Processor", "% Processor Time");
				host.Field<CheckBox>("cbAutoRefresh").Checked = true;
				DateTimePicker start = host.Field<DateTimePicker>("StartTime"), end = host.Field<DateTimePicker>("EndTime");
				Assert.InRange((DateTime.Now - end.Value).TotalSeconds, 0, 60);
				// Turning auto refresh on resets the window to the last 15 minutes, the duration
				// selected on load, and locks the pickers and the end-time button.
				Assert.Equal(TimeSpan.FromMinutes(15), end.Value - start.Value);
				Assert.False(start.Enabled || end.Enabled || host.Field<Button>("btnUseCurrentEndTime").Enabled);
				Assert.True(host.Field<Timer>("autoRefreshTimer").Enabled);

				// The service reads the CSV again on every call, so a sample appended now appears
				// on the next tick without restarting it.
				host.AppendSamples(QueryToolHost.Sample(0, "Processor", "% Processor Time", "_Total", 50));
				host.Raise("autoRefreshTimer_Tick", EventArgs.Empty);
				Assert.Equal("50", host.Rows().Last()[2]);

				host.Field<CheckBox>("cbAutoRefresh").Checked = false;
				// The end is moved an hour back so that the button's effect, an end time near now
				// again, can be seen.
				end.Value = DateTime.Now.AddHours(-1);
				host.Field<Button>("btnUseCurrentEndTime").PerformClick();
				Assert.InRange((DateTime.Now - end.Value).TotalSeconds, 0, 60);
			}
		}

		[Fact]
		public void ExportWritesEachRowToTheChosenFile()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				// A fresh file name in the temp folder, which the answer below types into the save
				// dialog.
				string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
				host.Query("Processor", "% Processor Time");
				host.AnswerDialog = dialog =>
				{
					// Mono's save dialog is a form of the SaveFileDialog, which holds the name box and the Save button.
					object owner = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
					// These private fields are declared on the FileDialog base class, and
					// reflection does not find a base class's private fields through the derived
					// type, so they are looked up on FileDialog.
					Func<string, object> field = name => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
					((ComboBox)field("fileNameComboBox")).Text = path;
					((Button)field("openSaveButton")).PerformClick();
				};
				host.Field<Button>("btnExport").PerformClick();
				string[] lines = File.ReadAllLines(path);
				File.Delete(path);
				// Each exported line is the object and the counter followed by the row's time,
				// instance and value, joined by commas, in table order.
				Assert.Equal(host.Rows().Select(row => "Processor,% Processor Time," + string.Join(",", row)), lines);
				Assert.Equal(4, lines.Length);
			}
		}

		[Fact]
		public void TheChartToolTipGivesTimeInstanceValueAndCounter()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				Chart chart = host.Field<Chart>("DataChart");
				// ToShortTimeString drops the seconds, matching the time at the start of the
				// tool's tip.
				string time = QueryToolHost.Now.AddMinutes(-10).ToShortTimeString();
				host.Query("Processor", "% Processor Time");
				// 12.345 is shown with one decimal as 12.3. An instanced counter names its
				// instance in the tip, while the Memory tip below does not.
				Assert.Equal(time + "\r\nInstance _Total=12.3 % Processor Time", ToolTip(host, chart.Series["_Total"]));

				host.Field<ListBox>("lbCollectedObjects").SelectedItem = "Memory";
				host.Field<ListBox>("lbCounters").SelectedItem = "Available MBytes";
				Assert.Equal(time + "\r\n2048.0 Available MBytes", ToolTip(host, chart.Series["Uninstanced"]));
			}
		}

		private static string ToolTip(QueryToolHost host, Series series)
		{
			// Builds the hit the chart would pass for the series' first point and calls the
			// handler directly, so no mouse movement or painting is needed.
			HitTestResult hit = new HitTestResult();
			hit.ChartElementType = ChartElementType.DataPoint;
			hit.PointIndex = 0;
			hit.Series = series;
			ToolTipEventArgs e = new ToolTipEventArgs("", hit);
			host.Raise("DataChart_GetToolTipText", e);
			return e.Text;
		}

		[Fact]
		public void BrowseForComputerFillsTheMachineAndListsItsObjects()
		{
			using (QueryToolHost host = new QueryToolHost())
			{
				// The button is expected to fill the machine box and list the objects just as
				// typing a name and pressing Enter does.
				host.Field<Button>("btnBrowseMachine").PerformClick();
				Assert.Equal("localhost", host.Field<TextBox>("tbMachineName").Text);
				Assert.Equal(new[] { "Memory", "Processor" }, host.Field<ListBox>("lbCollectedObjects").Items.Cast<string>());
			}
		}
	}
}
