namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// An entry of the editor's drop-down lists: the value it stands for and the text shown.
  /// </summary>
  internal class ComboBoxItem
  {
    public ComboBoxItem(object value, string text)
    {
      Value = value;
      Text = text;
    }

    public object Value { get; private set; }

    public string Text { get; private set; }

    public override string ToString()
    {
      return Text;
    }
  }
}
