using System;
using System.Runtime.InteropServices;

namespace Nordaza.Clients.Measures
{
	/// <summary>
	/// The measurement units; the numbers are the stored Measurement setting and the combo index
	/// of the settings control.
	/// </summary>
	[ComVisible(true)]
	public enum MeasureTypes
	{
		SYSTEM = 0,
		METRIC = 1,
		US = 2
	}

	/// <summary>
	/// Converts between tenth-millimetres and the unit of the converter.
	/// </summary>
	[ComVisible(true)]
	public interface IMeasureConverter
	{
		MeasureTypes Type { get; }
		string Name { get; }
		string UnitsName { get; }
		int LoMetric2Measure(int number);
		double LoMetric2MeasureExt(int number);
		int Measure2LoMetric(int number);
		int Measure2LoMetricExt(double number);
		int Text2LoMetric(string text);
		string LoMetric2Text(int number);
	}

	/// <summary>
	/// A settings page that stores its choice.
	/// </summary>
	[ComVisible(true)]
	public interface IMeasureSetting
	{
		void SaveSetting();
	}
}
