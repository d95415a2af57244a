/*
 * Lets a user edit an ImageToPdfSettings object through the controls built in InitializeComponent.
 * The constructor fills each combo box with value/label pairs, and the Settings setter copies the
 * object's values into the controls and binds the check boxes and text boxes to it. The
 * SelectedIndexChanged and CheckedChanged handlers write the user's choices back to the object. In
 * the other direction, settings_PropertyChanged moves combo selections and the fonts check box's
 * visibility when the object reports a change. Settings must be assigned before the user touches
 * any control, because every handler writes through this.settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace DrabeTix.Modules.ImageToPdf
{
    public partial class PdfParametersControl : UserControl
    {
        /// <summary>
        /// The object being edited. It is set only through Settings and is read by every change
        /// handler below.
        /// </summary>
        ImageToPdfSettings settings;
        
        public PdfParametersControl()
        {
            this.InitializeComponent();

            // Each ComboBoxItem pairs a stored value with its display text. SelectItem and the
            // change handlers work only with the value, so the text can be edited freely, but the
            // value's type must match the settings property it maps to.
            this.comboBoxPdfVersion.Items.AddRange(new[]
                                                       {
                                                           new ComboBoxItem(PDFVersion.PDF_A_3a, "PDF/A-3a"), 
                                                           new ComboBoxItem(PDFVersion.PDF_A_3b, "PDF/A-3b"),
                                                           new ComboBoxItem(PDFVersion.PDF_A_3u, "PDF/A-3u"),
                                                           new ComboBoxItem(PDFVersion.PDF_A_2a, "PDF/A-2a"), 
                                                           new ComboBoxItem(PDFVersion.PDF_A_2b, "PDF/A-2b"),
                                                           new ComboBoxItem(PDFVersion.PDF_A_2u, "PDF/A-2u"),
                                                           new ComboBoxItem(PDFVersion.PDF_A_1a, "PDF/A-1a"), 
                                                           new ComboBoxItem(PDFVersion.PDF_A_1b, "PDF/A-1b"), 
                                                           new ComboBoxItem(PDFVersion.PDF_2_0, "PDF 2.0"),
                                                           new ComboBoxItem(PDFVersion.PDF_1_7, "PDF 1.7"), 
                                                           new ComboBoxItem(PDFVersion.PDF_1_6, "PDF 1.6"),
                                                           new ComboBoxItem(PDFVersion.PDF_1_5, "PDF 1.5"),
                                                           new ComboBoxItem(PDFVersion.PDF_1_4, "PDF 1.4")
                                                       });

            this.comboBoxDisplayZoom.Items.AddRange(new[]
                                                        {
                                                            new ComboBoxItem(DisplayZoom.Default, "Default"),
                                                            new ComboBoxItem(DisplayZoom.FitHeight, "Fit Height"),
                                                            new ComboBoxItem(DisplayZoom.FitWidth, "Fit Width"),
                                                            new ComboBoxItem(DisplayZoom.FitWindow, "Fit Page")
                                                        });


            this.comboBoxDisplayPageLayout.Items.AddRange(new[]
                                                              {
                                                                  new ComboBoxItem(DisplayPageLayout.Default, "Default"),
                                                                  new ComboBoxItem(DisplayPageLayout.OneColumn, "Single Page Continuous"),
                                                                  new ComboBoxItem(DisplayPageLayout.SinglePage, "Single Page"),
                                                                  new ComboBoxItem(DisplayPageLayout.TwoColumns, "Two-Up Continuous")
                                                              });

            this.comboBoxImageResolution.Items.AddRange(new[]
                                                             {
																 new ComboBoxItem(PdfImageResolution.Unchanged, "Unchanged"),
                                                                 new ComboBoxItem(PdfImageResolution.DPI300, "300 dpi"),
                                                                 new ComboBoxItem(PdfImageResolution.DPI200, "200 dpi"),
                                                                 new ComboBoxItem(PdfImageResolution.DPI150, "150 dpi"),
                                                                 new ComboBoxItem(PdfImageResolution.DPI100, "100 dpi"),
                                                                 new ComboBoxItem(PdfImageResolution.DPI75, "75 dpi")
                                                             });

            // The Unchanged entry is stored as an int, like the rates added below, so SelectItem
            // can match JpegCompressionRate by Equals.
            this.comboBoxJpegCompression.Items.Add(new ComboBoxItem(0, "Unchanged"));
            // Adds the rates 10, 15, ... 90 in steps of 5, which is seventeen entries and eighteen
            // with Unchanged. A stored rate outside this list, for example 42, matches no item and
            // leaves the previous selection in place.
            for (int i = 10; i <= 90; i = i + 5)
            {
                // Invariant culture keeps the label text the same under every locale.
                this.comboBoxJpegCompression.Items.Add(new ComboBoxItem(i, i.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid and shown there as read-only, so it can only be
        /// set at run time.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public ImageToPdfSettings Settings
        {
            get { return this.settings; }
            set
            {
                // Stored first because the SelectItem calls below raise SelectedIndexChanged, and
                // those handlers write back through this.settings.
                this.settings = value;

                // The handler fired by this selection writes back the value taken from the matched
                // item, so the property receives the value it already holds.
                this.SelectItem(this.comboBoxJpegCompression, this.settings.JpegCompressionRate);
                this.SelectItem(this.comboBoxPdfVersion, this.settings.PdfVersion);
                this.SelectItem(this.comboBoxDisplayZoom, this.settings.DisplayZoom);
                this.SelectItem(this.comboBoxDisplayPageLayout, this.settings.DisplayPageLayout);
                this.SelectItem(this.comboBoxImageResolution, this.settings.ImageResolution);

                // The text boxes are filled by hand and then bound. The bindings below carry edits
                // back into the settings when each control validates.
                this.textBoxSubject.Text = this.settings.MetadataSubject;
                this.textBoxTitle.Text = this.settings.MetadataTitle;
                this.textBoxAuthor.Text = this.settings.MetadataAuthor;
                this.textBoxKeywords.Text = this.settings.MetadataKeywords;
                this.textBoxApplication.Text = this.settings.MetadataApplication;

                // The check boxes are both bound and handled in CheckedChanged, so
                // DisplayImageUpright and UseFontDetection are written on every toggle, not only
                // on validation.
                this.checkBoxUprightImage.DataBindings.Add(new Binding("Checked", this.settings, "DisplayImageUpright"));
                this.textBoxSubject.DataBindings.Add(new Binding("Text", this.settings, "MetadataSubject"));
                this.textBoxTitle.DataBindings.Add(new Binding("Text", this.settings, "MetadataTitle"));
                this.textBoxAuthor.DataBindings.Add(new Binding("Text", this.settings, "MetadataAuthor"));
                this.textBoxKeywords.DataBindings.Add(new Binding("Text", this.settings, "MetadataKeywords"));
                this.textBoxApplication.DataBindings.Add(new Binding("Text", this.settings, "MetadataApplication"));

                // Visibility follows HighFidelityPdf here and then in settings_PropertyChanged.
                // Hiding the box does not clear UseFontDetection.
                this.checkBoxEmbedDetectedFonts.Visible = this.settings.HighFidelityPdf;
                this.checkBoxEmbedDetectedFonts.DataBindings.Add(new Binding("Checked", this.settings, "UseFontDetection"));
                // Subscribed last, so the writes made while filling the controls above are not
                // handled by this control.
                this.settings.PropertyChanged += this.settings_PropertyChanged;
            }
        }

        /// <summary>
        /// Only visibility changes; the binding and the DisplayImageUpright value stay as they are.
        /// </summary>
        public void ShowDisplayImageUpright()
        {
            this.checkBoxUprightImage.Visible = true;
        }

        public void HideDisplayImageUpright()
        {
            this.checkBoxUprightImage.Visible = false;
        }

        /// <summary>
        /// Dispatches on the property name string, so renaming a settings property silently stops
        /// that case from matching. Metadata and DisplayImageUpright are left to the data bindings.
        /// </summary>
        void settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HighFidelityPdf":
                    this.checkBoxEmbedDetectedFonts.Visible = this.settings.HighFidelityPdf;
                    break;
                case "PdfVersion":
                    // Selecting the item that is already selected leaves SelectedIndex unchanged,
                    // so a change that began in this combo box does not fire its handler again.
                    this.SelectItem(this.comboBoxPdfVersion, this.settings.PdfVersion);
                    break;
                case "JpegCompressionRate":
                    this.SelectItem(this.comboBoxJpegCompression, this.settings.JpegCompressionRate);
                    break;
                case "DisplayZoom":
                    this.SelectItem(this.comboBoxDisplayZoom, this.settings.DisplayZoom);
                    break;
                case "DisplayPageLayout":
                    this.SelectItem(this.comboBoxDisplayPageLayout, this.settings.DisplayPageLayout);
                    break;
                case "ImageResolution":
                    this.SelectItem(this.comboBoxImageResolution, this.settings.ImageResolution);
                    break;
            }
        }

        /// <summary>
        /// Runs on every toggle, ahead of the binding, which waits for validation.
        /// </summary>
        private void checkBoxUseFontDetection_CheckedChanged(object sender, EventArgs e)
        {
            this.settings.UseFontDetection = this.checkBoxEmbedDetectedFonts.Checked;
        }

        #region Select items in combo box according to setting

        /// <summary>
        /// SelectedItem is null while nothing is selected. The cast relies on every item having
        /// been built with a PDFVersion value in the constructor.
        /// </summary>
        private void comboBoxPdfVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxPdfVersion.SelectedItem != null)
            {
                settings.PdfVersion = (PDFVersion)((ComboBoxItem)this.comboBoxPdfVersion.SelectedItem).Value;
            }
        }

        private void comboBoxJpegCompression_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxJpegCompression.SelectedItem != null)
            {
                // Unboxing requires the item's value to be a boxed int, which holds for the items
                // the constructor adds.
                this.settings.JpegCompressionRate = (int)((ComboBoxItem)this.comboBoxJpegCompression.SelectedItem).Value;
            }
        }
        private void comboBoxImageResolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxImageResolution.SelectedItem != null)
            {
                this.settings.ImageResolution = (PdfImageResolution)((ComboBoxItem)this.comboBoxImageResolution.SelectedItem).Value;
            }
        }
        private void comboBoxDisplayZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxDisplayZoom.SelectedItem != null)
            {
                this.settings.DisplayZoom = (DisplayZoom)((ComboBoxItem)this.comboBoxDisplayZoom.SelectedItem).Value;
            }
        }
        private void comboBoxDisplayPageLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxDisplayPageLayout.SelectedItem != null)
            {
                this.settings.DisplayPageLayout = (DisplayPageLayout)((ComboBoxItem)this.comboBoxDisplayPageLayout.SelectedItem).Value;
            }
        }

        private void checkBoxUprightImage_CheckedChanged(object sender, EventArgs e)
        {
            this.settings.DisplayImageUpright = checkBoxUprightImage.Checked;
        }

        /// <summary>
        /// Makes a linear scan comparing boxed values with Equals, so the type must match as well
        /// as the number: a boxed int 5 does not equal an enum value of 5. The loop does not stop
        /// at the first match, so among duplicate values the last one wins. When nothing matches,
        /// the current selection stays as it was.
        /// </summary>
        private void SelectItem(ComboBox comboBox, object value)
        {
            foreach (ComboBoxItem item in comboBox.Items)
            {
                if (item.Value.Equals(value))
                {
                    comboBox.SelectedItem = item;
                }
            }
        }
        #endregion
    }
}
