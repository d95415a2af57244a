namespace AlraVia.Cafe.Forms
{
	/// <summary>The buttons that a dialog or wizard offers.</summary>
	public enum DialogButtonMode { OKCancel, ApplyCancel, Close }
}
