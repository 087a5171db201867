/*
 * Holds one sample as read-only data: the constructor stores its five arguments once and each
 * property only returns its field, so a sample cannot change after it is built.
 */
using System;

namespace RALMEDEX.PerfSentry.QueryTool.UI
{
	/// <summary>
	/// One counter value of one instance at one collection time.
	/// </summary>
	public class CounterDataSample
	{
		private string instance;
		private DateTime collectionTime;
		private string objectName;
		private string counterName;
		private double value;

		public CounterDataSample(string Instance, DateTime CollectionTime, string ObjectName, string CounterName, double Value)
		{
			instance = Instance;
			collectionTime = CollectionTime;
			objectName = ObjectName;
			counterName = CounterName;
			value = Value;
		}

		public string Instance { get { return instance; } }
		public DateTime CollectionTime { get { return collectionTime; } }
		public string ObjectName { get { return objectName; } }
		public string CounterName { get { return counterName; } }
		public double Value { get { return value; } }
	}
}
