/*
 * COM contracts for the navigator overlay and its labels. The navigator owns a label collection
 * and layout limits, each label draws itself with primary or alternative text and colors, and a
 * dispatch-only sink reports label text changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("D5096846-1E65-4556-847A-591B26AAC1BC")]
    public interface INavigator {

	[DispId(1)] INavigatorLabels Labels { get; }

	[DispId(2)] void RefreshLayout();

	[DispId(3)] void Refresh();

	[DispId(4)]
	Size DistanceToCursor { get; set; }

	[DispId(5)]
	int MaxWidth { get; set; }

	[DispId(6)]
	int MaxHeight { get; set; }

    }

    [ComVisible(true)]
    [Guid("0F696035-EF3E-4AA7-B6ED-D3FB8C810E11")]
    public interface INavigatorLabel {
	[DispId(1)] string Name { get; }

	[DispId(2)] int Border { get; set; }
	[DispId(3)] bool Enable { get; set; }

	[DispId(4)] Color Color { get; set; }
	[DispId(5)] Color AlternativeColor { get; set; }

	[DispId(6)] Color BackColor { get; set; }
	[DispId(7)] Color AlternativeBackColor { get; set; }

	[DispId(8)] Font Font { get; set; }

	[DispId(9)] string Text { get; set; }
	[DispId(10)] string AlternativeText { get; set; }

	[DispId(11)] Size Size { get; }

	[DispId(12)] void Refresh();

	/// <summary>
	/// Managed-only drawing hook that paints the label into the given bounds on a Graphics.
	/// </summary>
	[ComVisible(false)]
	[DispId(13)] void Draw(Graphics graphics, System.Drawing.Rectangle bound);

    }

    [ComVisible(true)]
    [Guid("01B124B9-B4D4-4722-883B-383B424466CD")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INavigatorLabelEventSink {
	/// <summary>
	/// DispId 20 matches DispatchId.INavigatorLabelEventSink_TextChanged; the event data carries
	/// only the text before the change.
	/// </summary>
	[DispId(20)] void TextChanged(INavigatorLabel sender, BELRAVEL.INavigatorLabelChangedEventArgs e);
    }

    [ComVisible(true)]
    [Guid("AED9F9D1-4D8D-44B0-B59C-2A98D1160EE4")]
    public interface INavigatorLabelChangedEventArgs {
	string PreviousText { get; }
    }

    [ComVisible(true)]
    [Guid("AB209E64-16B8-472D-9CE5-CA15BEC02D68")]
    public interface INavigatorLabels {

	/// <summary>
	/// CreateLabel is separate from Add and Insert, which place a label in the collection; lookup
	/// by name goes through Contains and the string indexer.
	/// </summary>
	[DispId(1)] INavigatorLabel CreateLabel(string name);

	[DispId(2)] INavigatorLabel TitleLabel { get; }
	[DispId(3)] INavigatorLabel TextLabel { get; }
	[DispId(4)] INavigatorLabel ErrorLabel { get; }

	[DispId(5)] int Count { get; }

	[DispId(6)] void Add(INavigatorLabel label);
	[DispId(7)] void Insert(int index, INavigatorLabel label);
	[DispId(8)] void Remove(INavigatorLabel label);
	[DispId(9)] void RemoveAt(int index);
	[DispId(10)] void Clear();

	[DispId(11)] bool Contains(string name);

	[DispId(12)] int IndexOf(INavigatorLabel label);

	[DispId(13)] INavigatorLabel this[string name] { get; }

	/// <summary>
	/// Enumeration is hidden from COM here, unlike IProviderUIExceptions, which exposes a
	/// new-enumerator member.
	/// </summary>
	[ComVisible(false)]
	IEnumerator GetEnumerator();

    }

}
