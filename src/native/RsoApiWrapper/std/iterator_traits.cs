/*
 * Each Range and _Unchecked overload returns its result-element pointer unchanged, for
 * search-object, barcode, line and geo-word results. No bounds or null checks are made, so a null
 * or past-end pointer comes back exactly as given.
 */
using System;

namespace std
{
	internal class iterator_traits
	{
		internal static unsafe RsoApiWrapper.RsoSearchObjectResult* Range(RsoApiWrapper.RsoSearchObjectResult* _Arg)
		{
			return _Arg;
		}

		internal static unsafe RsoApiWrapper.RsoSearchObjectResult* _Unchecked(RsoApiWrapper.RsoSearchObjectResult* _Ptr)
		{
			return _Ptr;
		}

		internal static unsafe RsoApiWrapper.RsoBarCodeResult* Range(RsoApiWrapper.RsoBarCodeResult* _Arg)
		{
			return _Arg;
		}

		internal static unsafe RsoApiWrapper.RsoBarCodeResult* _Unchecked(RsoApiWrapper.RsoBarCodeResult* _Ptr)
		{
			return _Ptr;
		}

		internal static unsafe RsoApiWrapper.RsoLineResult* Range(RsoApiWrapper.RsoLineResult* _Arg)
		{
			return _Arg;
		}

		internal static unsafe RsoApiWrapper.RsoLineResult* _Unchecked(RsoApiWrapper.RsoLineResult* _Ptr)
		{
			return _Ptr;
		}

		internal static unsafe RsoApiWrapper.RsoGeoWordResult* Range(RsoApiWrapper.RsoGeoWordResult* _Arg)
		{
			return _Arg;
		}

		internal static unsafe RsoApiWrapper.RsoGeoWordResult* _Unchecked(RsoApiWrapper.RsoGeoWordResult* _Ptr)
		{
			return _Ptr;
		}
	}
}
