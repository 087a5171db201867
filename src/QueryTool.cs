/*
 * A Windows Forms control that lets a user pick a machine, one of its collected performance
 * objects and one counter of that object, then shows the counter's values over a time window as a
 * table and as a chart. Each service call builds a fresh client from application settings with the
 * machine name put into the address, makes one request, and closes or aborts the client
 * afterwards. Choosing a machine fills the object list. Choosing an object fills the counter list.
 * Choosing a counter, or changing a filter, the chart type or an auto refresh option, reruns
 * RefreshData. The instanceFilter field is shared between the filter dialog and RefreshData, and
 * the export writes out whatever rows the last refresh put in the table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RALMEDEX.PerfSentry.QueryTool.UI.Proxy;
using System.Drawing;
using System.IO;
using System.ServiceModel ;
using System.Windows.Forms.DataVisualization.Charting ;

namespace RALMEDEX.PerfSentry.QueryTool.UI 
{
	/// <summary>
	/// Summary description for QueryTool.
	/// </summary>
	public class QueryTool : UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Series name used for samples whose instance name is empty; the tooltip handler compares
		/// each series name against it to choose the format that leaves the instance out.
		/// </summary>
		private static string UNINSTANCED = "Uninstanced" ;

		private Button btnRefresh;
		private DateTimePicker EndTime;
		private DateTimePicker StartTime;
		private Label label4;
		private Label lbObjectCounters;
		private Label label3;
		private Label label2;
		private ListBox lbCounters;
		private ListBox lbCollectedObjects;
		private Button btnBrowseMachine;
		private TextBox tbMachineName;
		private Label label1;
		private GroupBox gbCounterFilter;
		private Label lbCounterName;
		private TextBox tbCounterFilterValue;
		private ComboBox cbCounterFilterOperator;
		private CheckBox cbUseCounterFilter;
		private Button btnFilters;
		private CheckBox cbUseInstanceFilter;
		private GroupBox gbDuration;
		private ComboBox cbRefreshDuration;
		private Label label6;
		private Button btnUseCurrentEndTime;
		private Label label5;
		private CheckBox cbAutoRefresh;
		private TabPage tabDataPage;
		private ListView lvValues;
		private ColumnHeader chTime;
		private ColumnHeader chInstance;
		private ColumnHeader chValue;
		private TabControl tabDataControl;
		private TabPage tabChartPage;
		private Label label7;
		private Timer autoRefreshTimer;
		private System.Windows.Forms.DataVisualization.Charting.Chart DataChart;
		private PictureBox pictureBox1;
		private Label lbTitle;
		private ComboBox cbChartType;
		private Label lbChartType;
		private Label label8;
		private Label label9;
		private TableLayoutPanel tableLayoutPanel1;
		private Button btnExport;

		public string ObjectName = "";
		public string CounterName = "" ;
		public bool useInstanceFilters = false;
		public bool useCounterFilters = false;
		/// <summary>
		/// Holds the filter last accepted in the FilterDialog and is null until that dialog first
		/// returns OK; RefreshData sends it only while the Use Instance Filter box is checked.
		/// </summary>
		public PerformanceObjectInstanceFilter instanceFilter = null;

		public PerformanceCounterTestFilter  counterFilter = null;

		public QueryTool()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.Title title2 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.Title title3 = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.EndTime = new System.Windows.Forms.DateTimePicker();
            this.StartTime = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.lbObjectCounters = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbCounters = new System.Windows.Forms.ListBox();
            this.lbCollectedObjects = new System.Windows.Forms.ListBox();
            this.btnBrowseMachine = new System.Windows.Forms.Button();
            this.tbMachineName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbCounterFilter = new System.Windows.Forms.GroupBox();
            this.lbCounterName = new System.Windows.Forms.Label();
            this.tbCounterFilterValue = new System.Windows.Forms.TextBox();
            this.cbCounterFilterOperator = new System.Windows.Forms.ComboBox();
            this.cbUseCounterFilter = new System.Windows.Forms.CheckBox();
            this.btnFilters = new System.Windows.Forms.Button();
            this.cbUseInstanceFilter = new System.Windows.Forms.CheckBox();
            this.gbDuration = new System.Windows.Forms.GroupBox();
            this.cbRefreshDuration = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnUseCurrentEndTime = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.cbAutoRefresh = new System.Windows.Forms.CheckBox();
            this.tabDataPage = new System.Windows.Forms.TabPage();
            this.lvValues = new System.Windows.Forms.ListView();
            this.chTime = new System.Windows.Forms.ColumnHeader();
            this.chInstance = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.tabDataControl = new System.Windows.Forms.TabControl();
            this.tabChartPage = new System.Windows.Forms.TabPage();
            this.DataChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.cbChartType = new System.Windows.Forms.ComboBox();
            this.lbChartType = new System.Windows.Forms.Label();
            this.lbTitle = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.autoRefreshTimer = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnExport = new System.Windows.Forms.Button();
            this.gbCounterFilter.SuspendLayout();
            this.gbDuration.SuspendLayout();
            this.tabDataPage.SuspendLayout();
            this.tabDataControl.SuspendLayout();
            this.tabChartPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRefresh.Location = new System.Drawing.Point(744, 363);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(78, 29);
            this.btnRefresh.TabIndex = 20;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // EndTime
            // 
            this.EndTime.CustomFormat = "MM/dd/yyyy hh:mm tt";
            this.EndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndTime.Location = new System.Drawing.Point(46, 108);
            this.EndTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.EndTime.Name = "EndTime";
            this.EndTime.Size = new System.Drawing.Size(169, 27);
            this.EndTime.TabIndex = 16;
            // 
            // StartTime
            // 
            this.StartTime.CustomFormat = "MM/dd/yyyy hh:mm tt";
            this.StartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartTime.Location = new System.Drawing.Point(47, 67);
            this.StartTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.StartTime.Name = "StartTime";
            this.StartTime.Size = new System.Drawing.Size(167, 27);
            this.StartTime.TabIndex = 14;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 20);
            this.label4.TabIndex = 13;
            this.label4.Text = "Start:";
            // 
            // lbObjectCounters
            // 
            this.lbObjectCounters.AutoSize = true;
            this.lbObjectCounters.Location = new System.Drawing.Point(309, 111);
            this.lbObjectCounters.Name = "lbObjectCounters";
            this.lbObjectCounters.Size = new System.Drawing.Size(115, 20);
            this.lbObjectCounters.TabIndex = 51;
            this.lbObjectCounters.Text = "Object Counters";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 81);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 20);
            this.label3.TabIndex = 49;
            this.label3.Text = "Machine Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-78, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 20);
            this.label2.TabIndex = 47;
            // 
            // lbCounters
            // 
            this.lbCounters.FormattingEnabled = true;
            this.lbCounters.ItemHeight = 20;
            this.lbCounters.Location = new System.Drawing.Point(309, 136);
            this.lbCounters.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbCounters.Name = "lbCounters";
            this.lbCounters.Size = new System.Drawing.Size(284, 224);
            this.lbCounters.Sorted = true;
            this.lbCounters.TabIndex = 3;
            this.lbCounters.SelectedValueChanged += new System.EventHandler(this.lbCounters_SelectedValueChanged);
            // 
            // lbCollectedObjects
            // 
            this.lbCollectedObjects.FormattingEnabled = true;
            this.lbCollectedObjects.ItemHeight = 20;
            this.lbCollectedObjects.Location = new System.Drawing.Point(27, 138);
            this.lbCollectedObjects.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbCollectedObjects.Name = "lbCollectedObjects";
            this.lbCollectedObjects.Size = new System.Drawing.Size(275, 224);
            this.lbCollectedObjects.Sorted = true;
            this.lbCollectedObjects.TabIndex = 2;
            this.lbCollectedObjects.SelectedValueChanged += new System.EventHandler(this.lbCollectedObjects_SelectedValueChanged);
            // 
            // btnBrowseMachine
            // 
            this.btnBrowseMachine.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnBrowseMachine.Location = new System.Drawing.Point(268, 78);
            this.btnBrowseMachine.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBrowseMachine.Name = "btnBrowseMachine";
            this.btnBrowseMachine.Size = new System.Drawing.Size(27, 26);
            this.btnBrowseMachine.TabIndex = 1;
            this.btnBrowseMachine.Text = "...";
            this.btnBrowseMachine.UseVisualStyleBackColor = false;
            this.btnBrowseMachine.Click += new System.EventHandler(this.btnBrowseMachine_Click);
            // 
            // tbMachineName
            // 
            this.tbMachineName.Location = new System.Drawing.Point(154, 78);
            this.tbMachineName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbMachineName.Name = "tbMachineName";
            this.tbMachineName.Size = new System.Drawing.Size(109, 27);
            this.tbMachineName.TabIndex = 0;
            this.tbMachineName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbMachineName_KeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 112);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(126, 20);
            this.label1.TabIndex = 42;
            this.label1.Text = "Collected Objects";
            // 
            // gbCounterFilter
            // 
            this.gbCounterFilter.Controls.Add(this.lbCounterName);
            this.gbCounterFilter.Controls.Add(this.tbCounterFilterValue);
            this.gbCounterFilter.Controls.Add(this.cbCounterFilterOperator);
            this.gbCounterFilter.Controls.Add(this.cbUseCounterFilter);
            this.gbCounterFilter.Controls.Add(this.btnFilters);
            this.gbCounterFilter.Controls.Add(this.cbUseInstanceFilter);
            this.gbCounterFilter.Location = new System.Drawing.Point(596, 126);
            this.gbCounterFilter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gbCounterFilter.Name = "gbCounterFilter";
            this.gbCounterFilter.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gbCounterFilter.Size = new System.Drawing.Size(313, 91);
            this.gbCounterFilter.TabIndex = 4;
            this.gbCounterFilter.TabStop = false;
            this.gbCounterFilter.Text = "Filters";
            // 
            // lbCounterName
            // 
            this.lbCounterName.AutoSize = true;
            this.lbCounterName.Location = new System.Drawing.Point(13, 76);
            this.lbCounterName.Name = "lbCounterName";
            this.lbCounterName.Size = new System.Drawing.Size(0, 20);
            this.lbCounterName.TabIndex = 29;
            // 
            // tbCounterFilterValue
            // 
            this.tbCounterFilterValue.Location = new System.Drawing.Point(232, 59);
            this.tbCounterFilterValue.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbCounterFilterValue.Name = "tbCounterFilterValue";
            this.tbCounterFilterValue.Size = new System.Drawing.Size(51, 27);
            this.tbCounterFilterValue.TabIndex = 9;
            // 
            // cbCounterFilterOperator
            // 
            this.cbCounterFilterOperator.FormattingEnabled = true;
            this.cbCounterFilterOperator.Items.AddRange(new object[] {
            ">",
            "<",
            ">=",
            "<=",
            "="});
            this.cbCounterFilterOperator.Location = new System.Drawing.Point(179, 60);
            this.cbCounterFilterOperator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbCounterFilterOperator.Name = "cbCounterFilterOperator";
            this.cbCounterFilterOperator.Size = new System.Drawing.Size(47, 28);
            this.cbCounterFilterOperator.TabIndex = 8;
            this.cbCounterFilterOperator.Text = ">";
            // 
            // cbUseCounterFilter
            // 
            this.cbUseCounterFilter.AutoSize = true;
            this.cbUseCounterFilter.Location = new System.Drawing.Point(11, 62);
            this.cbUseCounterFilter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbUseCounterFilter.Name = "cbUseCounterFilter";
            this.cbUseCounterFilter.Size = new System.Drawing.Size(144, 21);
            this.cbUseCounterFilter.TabIndex = 7;
            this.cbUseCounterFilter.Text = "Use Counter Filter";
            this.cbUseCounterFilter.UseVisualStyleBackColor = true;
            this.cbUseCounterFilter.CheckedChanged += new System.EventHandler(this.cbUseCounterFilter_CheckedChanged);
            // 
            // btnFilters
            // 
            this.btnFilters.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnFilters.Location = new System.Drawing.Point(177, 25);
            this.btnFilters.Margin = new System.Windows.Forms.Padding(0);
            this.btnFilters.Name = "btnFilters";
            this.btnFilters.Size = new System.Drawing.Size(75, 29);
            this.btnFilters.TabIndex = 6;
            this.btnFilters.Text = "Filters...";
            this.btnFilters.UseVisualStyleBackColor = false;
            this.btnFilters.Click += new System.EventHandler(this.btnFilters_Click);
            // 
            // cbUseInstanceFilter
            // 
            this.cbUseInstanceFilter.AutoSize = true;
            this.cbUseInstanceFilter.Location = new System.Drawing.Point(11, 28);
            this.cbUseInstanceFilter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbUseInstanceFilter.Name = "cbUseInstanceFilter";
            this.cbUseInstanceFilter.Size = new System.Drawing.Size(147, 21);
            this.cbUseInstanceFilter.TabIndex = 5;
            this.cbUseInstanceFilter.Text = "Use Instance Filter";
            this.cbUseInstanceFilter.UseVisualStyleBackColor = true;
            this.cbUseInstanceFilter.CheckedChanged += new System.EventHandler(this.cbUseInstanceFilter_CheckedChanged);
            // 
            // gbDuration
            // 
            this.gbDuration.Controls.Add(this.cbRefreshDuration);
            this.gbDuration.Controls.Add(this.label6);
            this.gbDuration.Controls.Add(this.btnUseCurrentEndTime);
            this.gbDuration.Controls.Add(this.label5);
            this.gbDuration.Controls.Add(this.cbAutoRefresh);
            this.gbDuration.Controls.Add(this.EndTime);
            this.gbDuration.Controls.Add(this.StartTime);
            this.gbDuration.Controls.Add(this.label4);
            this.gbDuration.Location = new System.Drawing.Point(596, 214);
            this.gbDuration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gbDuration.Name = "gbDuration";
            this.gbDuration.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gbDuration.Size = new System.Drawing.Size(313, 145);
            this.gbDuration.TabIndex = 10;
            this.gbDuration.TabStop = false;
            this.gbDuration.Text = "Duration";
            // 
            // cbRefreshDuration
            // 
            this.cbRefreshDuration.FormattingEnabled = true;
            this.cbRefreshDuration.Items.AddRange(new object[] {
            "15",
            "30",
            "45",
            "60"});
            this.cbRefreshDuration.Location = new System.Drawing.Point(226, 27);
            this.cbRefreshDuration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbRefreshDuration.Name = "cbRefreshDuration";
            this.cbRefreshDuration.Size = new System.Drawing.Size(48, 28);
            this.cbRefreshDuration.TabIndex = 12;
            this.cbRefreshDuration.SelectedValueChanged += new System.EventHandler(this.cbRefreshDuration_SelectedValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(273, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(37, 20);
            this.label6.TabIndex = 40;
            this.label6.Text = "Min.";
            // 
            // btnUseCurrentEndTime
            // 
            this.btnUseCurrentEndTime.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnUseCurrentEndTime.Location = new System.Drawing.Point(222, 106);
            this.btnUseCurrentEndTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnUseCurrentEndTime.Name = "btnUseCurrentEndTime";
            this.btnUseCurrentEndTime.Size = new System.Drawing.Size(73, 31);
            this.btnUseCurrentEndTime.TabIndex = 17;
            this.btnUseCurrentEndTime.Text = "Current";
            this.btnUseCurrentEndTime.UseVisualStyleBackColor = false;
            this.btnUseCurrentEndTime.Click += new System.EventHandler(this.btnUseCurrentEndTime_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 109);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(37, 20);
            this.label5.TabIndex = 15;
            this.label5.Text = "End:";
            // 
            // cbAutoRefresh
            // 
            this.cbAutoRefresh.AutoSize = true;
            this.cbAutoRefresh.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbAutoRefresh.Location = new System.Drawing.Point(5, 28);
            this.cbAutoRefresh.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbAutoRefresh.Name = "cbAutoRefresh";
            this.cbAutoRefresh.Size = new System.Drawing.Size(272, 24);
            this.cbAutoRefresh.TabIndex = 11;
            this.cbAutoRefresh.Text = "Auto Refresh displaying data for last";
            this.cbAutoRefresh.UseVisualStyleBackColor = true;
            this.cbAutoRefresh.CheckedChanged += new System.EventHandler(this.cbAutoRefresh_CheckedChanged);
            // 
            // tabDataPage
            // 
            this.tabDataPage.BackColor = System.Drawing.SystemColors.Window;
            this.tabDataPage.Controls.Add(this.lvValues);
            this.tabDataPage.Location = new System.Drawing.Point(4, 29);
            this.tabDataPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabDataPage.Name = "tabDataPage";
            this.tabDataPage.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabDataPage.Size = new System.Drawing.Size(874, 402);
            this.tabDataPage.TabIndex = 0;
            this.tabDataPage.Text = "Values";
            // 
            // lvValues
            // 
            this.lvValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTime,
            this.chInstance,
            this.chValue});
            this.lvValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvValues.Location = new System.Drawing.Point(3, 4);
            this.lvValues.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lvValues.Name = "lvValues";
            this.lvValues.Size = new System.Drawing.Size(868, 394);
            this.lvValues.TabIndex = 0;
            this.lvValues.UseCompatibleStateImageBehavior = false;
            this.lvValues.View = System.Windows.Forms.View.Details;
            // 
            // chTime
            // 
            this.chTime.Tag = "Time";
            this.chTime.Text = "Time";
            this.chTime.Width = 183;
            // 
            // chInstance
            // 
            this.chInstance.Tag = "Instance";
            this.chInstance.Text = "Instance";
            this.chInstance.Width = 176;
            // 
            // chValue
            // 
            this.chValue.Tag = "Value";
            this.chValue.Text = "Value";
            this.chValue.Width = 280;
            // 
            // tabDataControl
            // 
            this.tabDataControl.Controls.Add(this.tabChartPage);
            this.tabDataControl.Controls.Add(this.tabDataPage);
            this.tabDataControl.Location = new System.Drawing.Point(26, 395);
            this.tabDataControl.Margin = new System.Windows.Forms.Padding(0);
            this.tabDataControl.Name = "tabDataControl";
            this.tabDataControl.Padding = new System.Drawing.Point(0, 0);
            this.tabDataControl.SelectedIndex = 0;
            this.tabDataControl.Size = new System.Drawing.Size(882, 435);
            this.tabDataControl.TabIndex = 23;
            // 
            // tabChartPage
            // 
            this.tabChartPage.BackColor = System.Drawing.SystemColors.Window;
            this.tabChartPage.Controls.Add(this.DataChart);
            this.tabChartPage.Location = new System.Drawing.Point(4, 29);
            this.tabChartPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabChartPage.Name = "tabChartPage";
            this.tabChartPage.Size = new System.Drawing.Size(874, 356);
            this.tabChartPage.TabIndex = 1;
            this.tabChartPage.Text = "Chart";
            // 
            // DataChart
            // 
            chartArea1.AxisX.LabelStyle.Format = "hh:mm tt";
            chartArea1.Name = "ChartArea1";
            this.DataChart.ChartAreas.Add(chartArea1);
            legend1.Alignment = System.Drawing.StringAlignment.Center;
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend1.Font = new System.Drawing.Font("Segoe UI", 10F);
            legend1.IsTextAutoFit = false;
            legend1.Name = "Legend1";
            legend1.TitleFont = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DataChart.Legends.Add(legend1);
            this.DataChart.Location = new System.Drawing.Point(0, 0);
            this.DataChart.Margin = new System.Windows.Forms.Padding(0);
            this.DataChart.Name = "DataChart";
            this.DataChart.Size = new System.Drawing.Size(873, 354);
            this.DataChart.TabIndex = 22;
            this.DataChart.Text = "chart2";
            title1.BorderWidth = 0;
            title1.DockedToChartArea = "ChartArea1";
            title1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Left;
            title1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title1.IsDockedInsideChartArea = false;
            title1.Name = "YAxis";
            title2.BorderWidth = 0;
            title2.DockedToChartArea = "ChartArea1";
            title2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title2.IsDockedInsideChartArea = false;
            title2.Name = "TitleLine1";
            title3.DockedToChartArea = "ChartArea1";
            title3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title3.IsDockedInsideChartArea = false;
            title3.Name = "TitleLine2";
            this.DataChart.Titles.Add(title1);
            this.DataChart.Titles.Add(title2);
            this.DataChart.Titles.Add(title3);
            // 
            // cbChartType
            // 
            this.cbChartType.FormattingEnabled = true;
            this.cbChartType.Location = new System.Drawing.Point(603, 364);
            this.cbChartType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbChartType.Name = "cbChartType";
            this.cbChartType.Size = new System.Drawing.Size(134, 28);
            this.cbChartType.TabIndex = 19;
            this.cbChartType.Text = "StackedColumn";
            this.cbChartType.SelectedIndexChanged += new System.EventHandler(this.cbChartType_SelectedIndexChanged);
            // 
            // lbChartType
            // 
            this.lbChartType.AutoSize = true;
            this.lbChartType.Location = new System.Drawing.Point(518, 367);
            this.lbChartType.Name = "lbChartType";
            this.lbChartType.Size = new System.Drawing.Size(83, 20);
            this.lbChartType.TabIndex = 18;
            this.lbChartType.Text = "Chart Type:";
            // 
            // lbTitle
            // 
            this.lbTitle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Century", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTitle.Location = new System.Drawing.Point(3, 6);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(292, 35);
            this.lbTitle.TabIndex = 62;
            this.lbTitle.Text = "Performance Sentry";
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Century", 14F);
            this.label7.ForeColor = System.Drawing.Color.Navy;
            this.label7.Location = new System.Drawing.Point(302, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(137, 28);
            this.label7.TabIndex = 63;
            this.label7.Text = "Query Tool";
            // 
            // autoRefreshTimer
            // 
            this.autoRefreshTimer.Interval = 60000;
            this.autoRefreshTimer.Tick += new System.EventHandler(this.autoRefreshTimer_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::RALMEDEX.PerfSentry.QueryTool.UI.Properties.Resources.GalleRaLogoWEB80;
            this.pictureBox1.Location = new System.Drawing.Point(459, 5);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(448, 91);
            this.pictureBox1.TabIndex = 61;
            this.pictureBox1.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Century", 10F);
            this.label8.ForeColor = System.Drawing.Color.Navy;
            this.label8.Location = new System.Drawing.Point(25, 366);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(123, 21);
            this.label8.TabIndex = 64;
            this.label8.Text = "Query Results";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Century", 10F);
            this.label9.ForeColor = System.Drawing.Color.Navy;
            this.label9.Location = new System.Drawing.Point(26, 51);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(157, 21);
            this.label9.TabIndex = 65;
            this.label9.Text = "Query Parameters";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 67.1141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.88591F));
            this.tableLayoutPanel1.Controls.Add(this.lbTitle, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label7, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(21, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(447, 47);
            this.tableLayoutPanel1.TabIndex = 66;
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnExport.Enabled = false;
            this.btnExport.Location = new System.Drawing.Point(828, 362);
            this.btnExport.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(78, 29);
            this.btnExport.TabIndex = 67;
            this.btnExport.Text = "Export...";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // QueryTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.AutoScrollMinSize = new System.Drawing.Size(911, 783);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lbChartType);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.cbChartType);
            this.Controls.Add(this.lbObjectCounters);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbCounters);
            this.Controls.Add(this.lbCollectedObjects);
            this.Controls.Add(this.btnBrowseMachine);
            this.Controls.Add(this.tbMachineName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gbCounterFilter);
            this.Controls.Add(this.gbDuration);
            this.Controls.Add(this.tabDataControl);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "QueryTool";
            this.Size = new System.Drawing.Size(871, 743);
            this.Load += new System.EventHandler(this.QueryTool_Load);
            this.Resize += new System.EventHandler(this.QueryTool_Resize);
            this.gbCounterFilter.ResumeLayout(false);
            this.gbCounterFilter.PerformLayout();
            this.gbDuration.ResumeLayout(false);
            this.gbDuration.PerformLayout();
            this.tabDataPage.ResumeLayout(false);
            this.tabDataControl.ResumeLayout(false);
            this.tabChartPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Builds the address by replacing the "$MachineName" placeholder in the configured address
		/// with the given machine name. Buffer and message size limits also come from settings. The
		/// caller owns the returned client and must Close it, or Abort it if it faulted.
		/// </summary>
		private static PerformanceDataMgmtClient GetPerformanceDataMgmtClient(string MachineName)
		{
			string address = Properties.Settings.Default.PerfSentryDataMgmtAddress.Replace("$MachineName", MachineName);
			BasicHttpBinding binding = new BasicHttpBinding();
			binding.MaxBufferSize = Properties.Settings.Default.PerfSentryDataMgmtMaxBufferSize;
			binding.MaxReceivedMessageSize = Properties.Settings.Default.PerfSentryDataMgmtMaxReceivedMessageSize;
			// The comparison is exact and case-sensitive, so any other value, including "buffered"
			// in lower case, selects Streamed.
			if (Properties.Settings.Default.PerfSentryDataMgmtTransferMode == "Buffered")
			{
				binding.TransferMode = TransferMode.Buffered;
			}
			else
			{
				binding.TransferMode = TransferMode.Streamed;
			}
			return new PerformanceDataMgmtClient(binding, new EndpointAddress(address));
		}

		private void btnBrowseMachine_Click(object sender, System.EventArgs e)
		{
			// Only a non-null result from the computer browser goes on to load that machine's
			// object list.
			string selectedMachine = BrowseFolderDlg.GetBrowseNetworkWorkstation(
				IntPtr.Zero, true, true, "Browse for Computer");
			if (selectedMachine!=null)
			{
				UpdateCollectedObjectsList(selectedMachine);
			}
		}

		/// <summary>
		/// Trims the name and ignores null, empty or whitespace-only input. Otherwise it writes the
		/// trimmed name back into the text box, asks the service for the collection object names
		/// and refills the object list.
		/// </summary>
		private void UpdateCollectedObjectsList(string Machine)
		{
			if (Machine==null) return;
			Machine = Machine.Trim();
			if (Machine.Length > 0)
			{
				tbMachineName.Text = Machine ;
				PerformanceDataMgmtClient proxy = GetPerformanceDataMgmtClient(Machine);
				if (proxy==null)
				{
					MessageBox.Show("Could not generate proxy to get performance data from " + 
						"machine " + Machine + ".",
						"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					return;
				}

				String[] collectionNames = null ;
				try
				{
					// A failed call is reported as information and leaves collectionNames null, so
					// the error box below also appears and the user sees two messages.
					collectionNames = proxy.GetCollectionObjectNames() ;
				}
				catch (Exception ex)
				{
					MessageBox.Show("Exception occurred while getting the collection object names.\r\n\r\n"  + ex.Message, 
						"Info", 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Information) ;
				}
				// The list is cleared before the result is checked, so objects from a previously
				// chosen machine never stay listed after a failed lookup.
				lbCollectedObjects.Items.Clear() ;
				if (collectionNames == null)
				{
					MessageBox.Show("Could not get the collection object from the machine " + 
						Machine + ".",
						"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
				else
				{
					for (int i=0; i < collectionNames.Length; i++)
					{
						lbCollectedObjects.Items.Add(collectionNames[i]);
					}
				}
				// The proxy is closed on both the success and failure paths of the name lookup;
				// a channel that the failure faulted can only be aborted.
				if (proxy!=null && proxy.State==CommunicationState.Faulted) proxy.Abort();
				else if (proxy!=null) proxy.Close();
			}
			return ;
		}

		/// <summary>
		/// Loads the counter names of the selected object from the machine named in the text box.
		/// EnableControls runs at the end on every path, including when no machine or object is
		/// set.
		/// </summary>
		private void lbCollectedObjects_SelectedValueChanged(object sender, EventArgs e)
		{
			Console.WriteLine("Collected Objects Selected Value = " + 
				lbCollectedObjects.SelectedItem);
			
			// The machine is read from the text box at this moment, not remembered from when the
			// object list was filled.
			String machineName = tbMachineName.Text;
			if (machineName!=null && machineName.Length>0)
			{
				String objectName = (lbCollectedObjects.SelectedItem as String);
				if (objectName!=null && objectName.Length > 0)
				{
					String[] counterNames = null ;
					PerformanceDataMgmtClient proxy = GetPerformanceDataMgmtClient(machineName);
					if (proxy == null)
					{
						MessageBox.Show("Could not get the performance data client interface to retrieve counters for " + objectName) ;
					}
					else
					{
						try
						{
							counterNames = proxy.GetCounterNames(objectName) ;
						}
						catch(Exception ex)
						{
							Console.WriteLine(ex.Message);
						}
						finally
						{
							// The proxy is closed before the reply is used, whether the call
							// succeeded or threw; a faulted channel is aborted instead.
							if (proxy!=null && proxy.State==CommunicationState.Faulted) proxy.Abort();
							else if (proxy!=null) proxy.Close();
						}
						if (counterNames==null)
						{
							MessageBox.Show("Could not get counter names of the object " + objectName);
						}
						else
						{
							// The counter list is cleared only once names have arrived, so a
							// failed lookup leaves the previous object's counters in place.
							lbCounters.Items.Clear();
							for (int i=0; i < counterNames.Length; i++)
							{
								lbCounters.Items.Add(counterNames[i]);
							}

						}
					}
				}
			}

			EnableControls();
		}

		/// <summary>
		/// Derives every enabled state from the checkboxes and the current selections, so any
		/// handler that changes one of them calls this. While auto refresh is on, the time pickers
		/// are locked because RefreshData overwrites them with the current time and the chosen
		/// duration. Export needs both an object and a counter selected.
		/// </summary>
		private void EnableControls()
		{
			btnFilters.Enabled		= cbUseInstanceFilter.Checked && lbCollectedObjects.SelectedItem!=null;

			cbRefreshDuration.Enabled = cbAutoRefresh.Checked ;

			StartTime.Enabled		= !cbAutoRefresh.Checked ;
			EndTime.Enabled			= !cbAutoRefresh.Checked ;
			btnUseCurrentEndTime.Enabled = !cbAutoRefresh.Checked ;
			btnExport.Enabled		= lbCollectedObjects.SelectedItem!=null && lbCounters.SelectedItem!=null ;
		}

		private void lbCounters_SelectedValueChanged(object sender, EventArgs e)
		{
			EnableControls();
			RefreshData();
		}

		/// <summary>
		/// Runs the single query behind the table and the chart. It returns silently unless a
		/// machine, an object and a counter are all set. It builds a request for that one counter,
		/// validates the duration and filter inputs, clears the old results, then flattens the
		/// reply into samples that fill both views.
		/// </summary>
		public void RefreshData()
		{
			String machineName = tbMachineName.Text ;
			if (machineName!=null && machineName.Length<1) return;

			String objectName = lbCollectedObjects.SelectedItem as String;
			if (objectName==null || objectName.Length<1) return;

			String counterName = lbCounters.SelectedItem as String;
			if (counterName==null || counterName.Length<1) return;
			PerformanceDataMgmtClient proxy = GetPerformanceDataMgmtClient(machineName);
			if (proxy==null)
			{
				MessageBox.Show("Could not get the performance data client interface to retrieve data from " + 
					machineName + " for " + objectName + " " + counterName);
				return ;
			}
			try
			{
				PerformanceDataRequest request = new PerformanceDataRequest() ;
				PerformanceObject[] objectsRequested = new PerformanceObject[1] ;
				objectsRequested[0] = new PerformanceObject();
				objectsRequested[0].Name=objectName;
				objectsRequested[0].Counters=new PerformanceCounter[1];
				objectsRequested[0].Counters[0] = new PerformanceCounter();
				objectsRequested[0].Counters[0].Name = counterName;
				request.ObjectsRequested = objectsRequested;

				//If "Auto refresh" is checked, use the 
				//duration in the combobox to generate the start and end times.
				if (cbAutoRefresh.Checked)
				{
					// After Load the first duration is selected, but the box can be edited, and a
					// typed value that matches no item leaves SelectedItem null.
					if (cbRefreshDuration.SelectedItem==null)
					{
						MessageBox.Show("You must select a refresh duration when auto refresh is selected.", 
							"Error", 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return;
					}
					else
					{
						int refreshInterval=0;
						try
						{
							// Parses the box's text rather than the selected item. For example,
							// "30" at 10:00 gives a window from 9:30 to 10:00.
							refreshInterval = Int32.Parse(cbRefreshDuration.Text);
						}
						catch(Exception)
						{
							MessageBox.Show("Specify an integer number for the refresh duration.", 
								"Error", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error);
							return;
						}
						// The end time is set first so that the start time is derived from the
						// same instant.
						EndTime.Value = DateTime.Now;
						StartTime.Value = EndTime.Value - new TimeSpan(0, refreshInterval, 0);
					}
				}
                request.StartTime = StartTime.Value;
                request.EndTime = EndTime.Value;

				// A checked box with no accepted filter sends no instance filter at all.
				if (cbUseInstanceFilter.Checked && instanceFilter!=null)
				{
					request.InstanceFilters = new PerformanceObjectInstanceFilter[1];
					request.InstanceFilters[0] = instanceFilter ;
				}
				// The counter filter is rebuilt on every refresh from the operator box and the
				// threshold box, and it always applies to the selected object and counter.
				if (cbUseCounterFilter.Checked)
				{
					request.PerformanceCounterTestFilters = new PerformanceCounterTestFilter[1];
					request.PerformanceCounterTestFilters[0] = new PerformanceCounterTestFilter();
					request.PerformanceCounterTestFilters[0].ObjectName = objectName;
					request.PerformanceCounterTestFilters[0].CounterName = counterName;
					switch(cbCounterFilterOperator.Text)
					{
						case ">":
							request.PerformanceCounterTestFilters[0].Type = PerformanceCounterTestType.GT ;
							break ;
						case ">=":
							request.PerformanceCounterTestFilters[0].Type = PerformanceCounterTestType.GTE ;
							break ;
						case "<=":
							request.PerformanceCounterTestFilters[0].Type = PerformanceCounterTestType.LTE ;
							break ;
						case "<":
							request.PerformanceCounterTestFilters[0].Type = PerformanceCounterTestType.LT ;
							break ;
						case "=":
							request.PerformanceCounterTestFilters[0].Type = PerformanceCounterTestType.EQ;
							break ;
						default:
							MessageBox.Show("Select counter filter type when the use counter checkbox is checked.",
								"Error", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error);
							return ;
					}

					try
					{
						// Double.Parse uses the current culture's number format, and any text it
						// rejects aborts the refresh.
						request.PerformanceCounterTestFilters[0].ThresholdValue = Double.Parse(tbCounterFilterValue.Text);
					}
					catch(Exception ex1)
					{
						Console.WriteLine(ex1.Message);
						MessageBox.Show("Counter filter value must be numeric.",
							"Error", 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return ;
					}
				}

				ArrayList dataList = new ArrayList() ;
				// Clearing happens only after every input has passed validation, so a rejected
				// input leaves the previous results on screen.
				lvValues.Items.Clear();
				foreach(Title chartTitle in DataChart.Titles)
				{
					chartTitle.Text = "" ;
				}
				// The reply is indexed by object, then occurrence. Each occurrence has one
				// collection time shared by all of its instances. Its values are indexed by
				// instance, then value, and entries without a value are skipped. Two occurrences
				// with three instances of one value each yield up to six samples.
				PerformanceData data = proxy.GetPerformanceData(request);
				if (data!=null)
				{
					// The loop runs over ObjectNames but indexes ObjectData, so it needs
					// ObjectData to have at least as many entries as ObjectNames.
					for (int objectIdx=0; objectIdx < data.ObjectNames.Length; objectIdx++)
					{
						if (data.ObjectData[objectIdx]!=null)
						{
							for (int occurrenceIdx=0; occurrenceIdx < data.ObjectData[objectIdx].Length; occurrenceIdx++)
							{
								PerformanceObjectData objectData = data.ObjectData[objectIdx][occurrenceIdx];
								// need to loop for instances
								for (int instIdx=0; instIdx < objectData.InstanceNames.Length; instIdx++)
								{
									for (int valueIdx=0; valueIdx < objectData.Values[instIdx].Length; valueIdx++)
									{
										if (objectData.Values[instIdx][valueIdx].HasValue)
										{
											// The object and counter names recorded are the
											// requested ones, not names read from the reply.
											CounterDataSample cds = new CounterDataSample(
												objectData.InstanceNames[instIdx], 
												objectData.CollectionTime,
												objectName,
												counterName,
												objectData.Values[instIdx][valueIdx].Value);
											dataList.Add(cds);
										}
									}
								}
							}
						}
					}

					// Titles are filled only when there are samples; otherwise they stay blank
					// from the clearing above.
					if (dataList.Count != 0)
					{
						DataChart.Titles["TitleLine1"].Text = objectName + "/" + counterName + " on " + machineName;
						DataChart.Titles["TitleLine2"].Text = "From " + StartTime.Value + " to " + EndTime.Value;
						DataChart.Titles["YAxis"].Text = counterName;
					}

					foreach(Series s in DataChart.Series)
					{
						s.Points.Clear();
					}
					// Series are rebuilt on each refresh, one per instance name, created when that
					// instance's first sample appears.
					DataChart.Series.Clear();

					//populate values collected
					for (int x=0; x < dataList.Count; x++)
					{
						CounterDataSample sampleDataSetItem = dataList[x] as CounterDataSample ; 
						
						// Add data to the Values listview
						ListViewItem lvi = new ListViewItem(sampleDataSetItem.CollectionTime.ToString());
						lvi.SubItems.Add(sampleDataSetItem.Instance);
						lvi.SubItems.Add(sampleDataSetItem.Value.ToString());
						lvValues.Items.Add(lvi);

						// Add data to the chart
						Series s = null;
						
						// Samples without an instance name are grouped under the UNINSTANCED
						// series.
						string instanceName="";
						if (sampleDataSetItem.Instance.Length == 0)
							instanceName = UNINSTANCED;
						else
							instanceName = sampleDataSetItem.Instance;
							
						s = DataChart.Series.FindByName(instanceName);

						if (s == null)
						{
							s = new Series(instanceName);
							s.XValueType = ChartValueType.DateTime;
							DataChart.Series.Add(s);
						}

						// The chart type is applied again for every sample, and Column is used
						// when nothing is selected.
						if (cbChartType.SelectedItem == null)
							s.ChartType = SeriesChartType.Column;
						else
							s.ChartType = this.GetSeriesChartType(cbChartType.SelectedItem.ToString());

						if (s != null && s.Points != null)
						{
							int idx = s.Points.AddXY(sampleDataSetItem.CollectionTime, sampleDataSetItem.Value) ;
							if (idx>=0)
							{
								DataPoint dp = s.Points[idx] ;
								// Stores the sample's short time in a custom point property for
								// DataChart_GetToolTipText to read.
								dp["TTlabel"] = sampleDataSetItem.CollectionTime.ToShortTimeString() ;
							}
						}
					}
					// The table gets one row per sample, so an empty table means the reply had no
					// values in the window.
					if (lvValues.Items.Count == 0)
					{
						MessageBox.Show("No data was found for the specified time period.",
							"Information", 
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					}
				}
			}
			catch(Exception ex)
			{
				// Failures in the service call or in reading the reply land here; by then the
				// table and titles may already be cleared.
				MessageBox.Show("Could not get performance counter data " + ex.Message,
					"Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				Console.WriteLine(ex.Message);
			}
			finally
			{
				// This runs on every exit from the try block, including the early returns for a
				// missing or non-integer refresh duration, an unknown operator or a non-numeric
				// threshold, so the proxy is closed on those paths too. A channel that a failed
				// call faulted is aborted instead.
				if (proxy != null && proxy.State == CommunicationState.Faulted) proxy.Abort();
				else if (proxy != null) proxy.Close();
			}
		}

		/// <summary>
		/// Passes the current filter, counter and object to the dialog; the counter is null if none
		/// is selected. Only OK replaces the stored filter, and it refreshes only while the
		/// instance filter is in use.
		/// </summary>
		private void btnFilters_Click(object sender, EventArgs e)
		{
			if (lbCollectedObjects.SelectedItem==null)
				return ;
			FilterDialog uif = new FilterDialog();
			uif.instanceFilter = this.instanceFilter;
			uif.CounterName = lbCounters.SelectedItem as string;
			uif.ObjectName = lbCollectedObjects.SelectedItem as string;
			DialogResult result = uif.ShowDialog();
			if (result==DialogResult.OK)
			{
				this.instanceFilter = uif.instanceFilter;
				if (cbUseInstanceFilter.Checked)
				{
					RefreshData();
				}
			}
			// Forms shown with ShowDialog are not disposed when closed, so the dialog is disposed
			// here after its result has been read.
			uif.Dispose();
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Sets a default window covering the last 30 minutes, then fills the chart type box with
		/// four types. Selecting StackedColumn raises cbChartType_SelectedIndexChanged, whose
		/// RefreshData returns early while no machine is set. Selecting the first duration
		/// refreshes only if auto refresh is already on.
		/// </summary>
		private void QueryTool_Load(object sender, System.EventArgs e)
		{
			EndTime.Value = DateTime.Now ;
			StartTime.Value = DateTime.Now - new TimeSpan(0, 30, 0);

			// Get all the chart styles available and load the combo box
			String[] arySeriesChartTypes = Enum.GetNames(typeof(SeriesChartType));
			Array aryType = Enum.GetValues(typeof(SeriesChartType));

			// Enum.GetNames and Enum.GetValues return entries in the same order, so index i pairs
			// each name with its value.
			for (int i = 0; i <= arySeriesChartTypes.Length-1; i++)
			{
				if (SeriesChartType.Area == (SeriesChartType)aryType.GetValue(i) ||
					SeriesChartType.Line == (SeriesChartType)aryType.GetValue(i) ||
					SeriesChartType.Column == (SeriesChartType)aryType.GetValue(i)||
					SeriesChartType.StackedColumn == (SeriesChartType)aryType.GetValue(i))
				{
					cbChartType.Items.Add(arySeriesChartTypes[i]);
				}
			}
			cbChartType.SelectedIndex = cbChartType.Items.IndexOf("StackedColumn");
			cbRefreshDuration.SelectedIndex = 0 ;
			
			DataChart.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.DataChart_GetToolTipText);


			EnableControls();
		}

		/// <summary>
		/// Builds tooltips for data points only, using the stored short time and the Y axis title
		/// as the unit text. For example, an instance point shows "10:15 AM", then "Instance
		/// _Total=42.0" followed by the counter name; a point in the UNINSTANCED series omits the
		/// instance part. Values are shown with one decimal.
		/// </summary>
		private void DataChart_GetToolTipText(object sender, ToolTipEventArgs e)
		{
			// Check selected chart element and set tooltip text
			if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
			{
				int i = e.HitTestResult.PointIndex;
				DataPoint dp = e.HitTestResult.Series.Points[i];
				string sCounterName = DataChart.Titles["YAxis"].Text;

				if (e.HitTestResult.Series.Name == UNINSTANCED)
				{
					e.Text = string.Format("{0}\r\n{1:F1} {2}", 
						dp["TTlabel"],
						dp.YValues[0],
						sCounterName);
				}
				else
				{
					e.Text = string.Format("{0}\r\nInstance {1}={2:F1} {3}", 
						dp["TTlabel"],
						e.HitTestResult.Series.Name,
						dp.YValues[0],
						sCounterName);
				}
			}
		}

		
		/// <summary>
		/// Searches for an exact, case-sensitive enum name. For example, "Line" returns Line, and
		/// an unknown name returns Column.
		/// </summary>
		public System.Windows.Forms.DataVisualization.Charting.SeriesChartType GetSeriesChartType(String Name)
		{
			String[] arySeriesChartTypes = Enum.GetNames(typeof(SeriesChartType));
			Array aryType = Enum.GetValues(typeof(SeriesChartType));

			for (int i = 0; i <= arySeriesChartTypes.Length-1; i++)
			{
				if (arySeriesChartTypes[i] == Name)
					return (SeriesChartType)aryType.GetValue(i);
			}
			return SeriesChartType.Column ;
		}

		private void btnUseCurrentEndTime_Click(object sender, System.EventArgs e)
		{
			EndTime.Value = DateTime.Now ;
		}

		private void cbUseInstanceFilter_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			RefreshData();
		}

		/// <summary>
		/// Only RefreshData is needed here, because no enabled state depends on this box.
		/// </summary>
		private void cbUseCounterFilter_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshData();
		}

		private void cbAutoRefresh_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			// The timer runs only while the box is checked. Its interval is 60000 ms, so the data
			// refreshes every minute whichever duration is chosen; checking the box also refreshes
			// at once.
			autoRefreshTimer.Enabled = cbAutoRefresh.Checked;
			if (cbAutoRefresh.Checked)
			{
				RefreshData();
			}
		}

		private void cbChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshData();
		}

		private void autoRefreshTimer_Tick(object sender, System.EventArgs e)
		{
			// The box is checked again on each tick, so a tick queued just after unchecking does
			// nothing.
			if (cbAutoRefresh.Checked)
			{
				RefreshData();
			}
		}

		private void tbMachineName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Pressing Enter loads the objects for the typed machine name, just as the browse
			// button does.
			if (e.KeyCode == Keys.Return)
			{
				UpdateCollectedObjectsList(tbMachineName.Text);
			}
		}

		private void cbRefreshDuration_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (cbAutoRefresh.Checked)
			{
				RefreshData();
			}
		}

		/// <summary>
		/// Keeps the control sized to its parent whenever it resizes.
		/// </summary>
		private void QueryTool_Resize(object sender, System.EventArgs e)
		{
			if (this.Parent != null)
			{
				this.Height = this.Parent.Height;
				this.Width = this.Parent.Width;
			}
		}

		/// <summary>
		/// Writes each row of the values table as object, counter, time, instance and value, in
		/// that order and separated by commas. The prefix is never empty, so a comma always comes
		/// before each cell.
		/// </summary>
		private void btnExport_Click(object sender, EventArgs e)
		{
			String objectName = lbCollectedObjects.SelectedItem as String;
			if (objectName==null || objectName.Length<1) return;

			String counterName = lbCounters.SelectedItem as String;
			if (counterName==null || counterName.Length<1) return;

			SaveFileDialog sfd = new SaveFileDialog() ;
			sfd.Filter = "CSV (Comma Delmited)|*.csv";
			sfd.Title = "Export collected data";
			sfd.ShowDialog();


			// A cancelled dialog leaves FileName empty, which skips the export.
			if(sfd.FileName!="")
			{

				FileStream fs = null;
				StreamWriter sw = null;
				try
				{
					fs = (FileStream)sfd.OpenFile();
					sw = new StreamWriter(fs);

					string sData = "" ;
					for(int x=0; x < lvValues.Items.Count; x++)
					{
						ListViewItem listItem = lvValues.Items[x] ;
						sData = objectName + "," + counterName ;
						for (int y=0; y < listItem.SubItems.Count; y++)
						{
							if (sData.Length > 0)
								sData += "," ;
							sData += listItem.SubItems[y].Text ;
						}
						sw.WriteLine(sData);
					}
					sw.Flush();
					fs.Flush();
				}
				catch (Exception err)
				{
					MessageBox.Show("Could not export data to :" + sfd.FileName + "\r\n" + err.Message,
						"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
				finally
				{
					// Closing the writer also closes the file stream beneath it, so the later
					// Close of the stream does nothing further.
					if (sw != null)
						sw.Close();
					if (fs != null)
						fs.Close();
				}
			}
		}
	}
}
