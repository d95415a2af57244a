using System;
using System.Windows.Forms;
using DrabeTix.Runtime;

namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// The designer of the ImageToPdf module: the PDF parameters control on its settings.
  /// </summary>
  public class ImageToPdfEditor : UserControl, IComponentDesigner
  {
    private readonly PdfParametersControl pdfParametersControl = new PdfParametersControl();
    private ImageToPdfSettings settings;

    public ImageToPdfEditor()
    {
      pdfParametersControl.Dock = DockStyle.Fill;
      Controls.Add(pdfParametersControl);
    }

    public void Configure(object settings, SettingsContext context)
    {
      this.settings = (ImageToPdfSettings)settings;
      pdfParametersControl.Settings = this.settings;
    }

    bool IComponentDesigner.Validate()
    {
      return Validate();
    }

    public object Save()
    {
      return settings;
    }
  }
}
