using System;
using System.Diagnostics.CodeAnalysis;

namespace AlraVia.Imaging.LLAPI.Base
{
	#region Enums

	/// <summary>
	/// Controls how much of a DateTime is written and whether the trailing V suffix is included.
	/// </summary>
	public enum DateTimeSerializationStyle
	{
		/// <summary>
		/// Strips the date of it's time zone conversions and the final V suffix is omitted.
		/// Date assumed to be the local date.
		/// Passes through the time through as provided. This is the default style.
		/// </summary>
		DateOnlyWithProvidedTime,

		/// <summary>
		/// Strips the date of it's time zone conversions and the final V suffix is omitted.
		/// Date assumed to be the local date and sent with zeroed time portion.
		/// </summary>
		DateOnlyWithZeroedTime,

		/// <summary>
		/// Strips any time information from the date and it's time zone conversions and the final V suffix is omitted.
		/// Date assumed to be the local date.
		/// </summary>
		DateOnlyJustDate,

		/// <summary>
		/// Sends entire date, time and kind information. Used for auditable timestamps.
		/// </summary>
		RoundTripping
	}

	/// <summary>
	/// Selects the time-zone conversion applied to a date before it is sent.
	/// </summary>
	public enum InputTimeZoneConversion
	{
		/// <summary>
		/// Passes through date as provided.
		/// </summary>
		None,

		/// <summary>
		/// Uses DateTime.Kind to apply timezone conversions
		/// </summary>
		UseKind,

		/// <summary>
		/// Ignores DateTime.Kind but applies forcedKind timezone conversions
		/// </summary>
		UseForcedKind
	}

	/// <summary>
	/// Selects the time-zone conversion applied to a date after it has been read.
	/// </summary>
	public enum OutputTimeZoneConversion
	{
		/// <summary>
		/// Does not alter the date after deserialization
		/// </summary>
		None,

		/// <summary>
		/// The DateTime is converted to it's equivalent local DateTime.
		/// </summary>
		Local,

		/// <summary>
		/// The DateTime is converted to it's equivalent UTC DateTime.
		/// </summary>
		Utc,
	}

	#endregion enums
}
