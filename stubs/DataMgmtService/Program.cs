// A small working stand-in for the data management service, which collects performance counters on a
// monitored machine and answers the query tool over WCF. It hosts IPerformanceDataMgmt, the contract in
// src/Proxy/Reference.cs, at http://localhost:8731/PerformanceDataMgmt and serves the samples of a CSV
// file named on its command line, one a line: time,object,counter,instance,value (the instance empty for
// a counter without instances). The file is read anew on every call, so appended samples show at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using RALMEDEX.PerfSentry.QueryTool.UI.Proxy;

namespace DataMgmtService
{
	public class Sample
	{
		public DateTime Time;
		public string Object;
		public string Counter;
		public string Instance;
		public double Value;
	}

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class PerformanceDataMgmt : IPerformanceDataMgmt
	{
		private readonly string csvPath;

		public PerformanceDataMgmt(string csvPath)
		{
			this.csvPath = csvPath;
		}

		private List<Sample> ReadSamples()
		{
			List<Sample> samples = new List<Sample>();
			foreach (string line in File.ReadAllLines(csvPath))
			{
				string[] fields = line.Split(',');
				if (fields.Length < 5) continue;
				Sample sample = new Sample();
				sample.Time = DateTime.Parse(fields[0], CultureInfo.InvariantCulture);
				sample.Object = fields[1];
				sample.Counter = fields[2];
				sample.Instance = fields[3];
				sample.Value = double.Parse(fields[4], CultureInfo.InvariantCulture);
				samples.Add(sample);
			}
			return samples;
		}

		public string[] GetCollectionObjectNames()
		{
			return ReadSamples().Select(s => s.Object).Distinct().ToArray();
		}

		public string[] GetCounterNames(string Object)
		{
			return ReadSamples().Where(s => s.Object == Object).Select(s => s.Counter).Distinct().ToArray();
		}

		public PerformanceData GetPerformanceData(PerformanceDataRequest Request)
		{
			List<Sample> samples = ReadSamples();
			PerformanceObjectInstanceFilter[] instanceFilters = Request.InstanceFilters ?? new PerformanceObjectInstanceFilter[0];
			PerformanceCounterTestFilter[] testFilters = Request.PerformanceCounterTestFilters ?? new PerformanceCounterTestFilter[0];
			PerformanceData data = new PerformanceData();
			data.ObjectNames = Request.ObjectsRequested.Select(o => o.Name).ToArray();
			data.ObjectData = new PerformanceObjectData[data.ObjectNames.Length][];
			for (int i = 0; i < data.ObjectNames.Length; i++)
			{
				string objectName = data.ObjectNames[i];
				string[] counters = Request.ObjectsRequested[i].Counters.Select(c => c.Name).ToArray();
				PerformanceObjectInstanceFilter instanceFilter = instanceFilters.FirstOrDefault(f => f.ObjectName == objectName);
				List<Sample> matching = samples.Where(s => s.Object == objectName && counters.Contains(s.Counter)
					&& s.Time >= Request.StartTime && s.Time <= Request.EndTime
					&& (instanceFilter == null || instanceFilter.InstanceNames.Contains(s.Instance))).ToList();
				data.ObjectData[i] = matching.GroupBy(s => s.Time).OrderBy(g => g.Key).Select(atTime =>
				{
					PerformanceObjectData objectData = new PerformanceObjectData();
					objectData.CollectionTime = atTime.Key;
					objectData.InstanceNames = atTime.Select(s => s.Instance).Distinct().ToArray();
					objectData.Values = objectData.InstanceNames.Select(instance => counters.Select(counter =>
					{
						Sample sample = atTime.FirstOrDefault(s => s.Instance == instance && s.Counter == counter);
						if (sample == null || testFilters.Any(f => f.ObjectName == objectName && f.CounterName == counter && !Passes(sample.Value, f)))
							return (double?)null;
						return sample.Value;
					}).ToArray()).ToArray();
					return objectData;
				}).ToArray();
			}
			return data;
		}

		private static bool Passes(double value, PerformanceCounterTestFilter test)
		{
			switch (test.Type)
			{
				case PerformanceCounterTestType.LT: return value < test.ThresholdValue;
				case PerformanceCounterTestType.GT: return value > test.ThresholdValue;
				case PerformanceCounterTestType.GTE: return value >= test.ThresholdValue;
				case PerformanceCounterTestType.LTE: return value <= test.ThresholdValue;
				default: return value == test.ThresholdValue;
			}
		}
	}

	public static class Program
	{
		public const string Address = "http://localhost:8731/PerformanceDataMgmt";

		public static ServiceHost Start(string csvPath)
		{
			ServiceHost host = new ServiceHost(new PerformanceDataMgmt(Path.GetFullPath(csvPath)));
			host.AddServiceEndpoint(typeof(IPerformanceDataMgmt), new BasicHttpBinding(), Address);
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: DataMgmtService.exe SAMPLES.csv");
				Environment.Exit(2);
			}
			Start(args[0]);
			Console.WriteLine("Serving " + args[0] + " at " + Address + "; Ctrl+C stops.");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
