/*
 * Second-step variant of the delivery application. It uses the same DeliveryDocument but takes a
 * Bob.DeliveryStep2Application and the "DeliveryNoteStep2" output channel, and it overrides
 * nothing, so field setup comes entirely from the base class.
 */
using System.Xml.Serialization;
using IXRARIX.Base;
using RsoApi;

namespace DalmeVia.Common
{
	public class DeliveryApplicationStep2 : BCCApplication
	{
		static string outputChannelName = @"DeliveryNoteStep2";

		public static string SolutionDisplayName
		{
			get { return @"Delivery note step2"; }
		}

		public DeliveryApplicationStep2()
			:
			base(new Bob.DeliveryStep2Application(), new DeliveryDocument(), outputChannelName, false)
		{
		}

		public DeliveryApplicationStep2(RsoApi.Language lang, bool cloud) :
			base(
			new Bob.DeliveryStep2Application(MemberParams.formatInterpretationList),
				new DeliveryDocument(), outputChannelName, lang, cloud)
		{
		}
	}
}
