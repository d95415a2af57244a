/*
 * Holds the layout settings of a line control: colours as strings, thickness, corner radius,
 * margin, raster, name and visibility. Setters of the colour, thickness, radius and field-colour
 * properties raise SendPropertyChanged, while Margin and Name are plain auto-properties that
 * notify nobody. Clone produces an independent copy, and CopyFrom overwrites this instance in
 * place from another LineLayoutSettings.
 */
using DrabeTix.Runtime.Base;
using System;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    public class LineLayoutSettings : ControlLayoutSettings
    {
       
        private bool fieldSpecificColors = false;

        public bool FieldSpecificColors
        {
            get
            {
                return fieldSpecificColors;
            }
            set
            {
                this.fieldSpecificColors = value;
                SendPropertyChanged("FieldSpecificColors");
            }
        }
      
        public FieldMargin Margin { get; set; }

        /// <summary>
        /// Colours stay strings and are not parsed here, so any text is accepted.
        /// </summary>
        private string forecolor = "#FF000000";
        public string Forecolor
        {
            get
            {
                return forecolor;
            }
            set
            {
                this.forecolor = value;
                SendPropertyChanged("Forecolor");
            }
        }
        private string backcolor = "#FFFFCF9F";
        public string Backcolor
        {
            get
            {
                return backcolor;
            }
            set
            {
                this.backcolor = value;
                SendPropertyChanged("Backcolor");
            }
        }
        /// <summary>
        /// No range check is made, so zero or negative thickness is stored as given.
        /// </summary>
        private int thickness = 4;
        public int Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                this.thickness = value;
                SendPropertyChanged("Thickness");
            }
        }
        private int cornerRadius = 2;
        public int CornerRadius
        {
            get
            {
                return cornerRadius;
            }
            set
            {
                cornerRadius = value;
                SendPropertyChanged("CornerRadius");
            }
        }

        public string Name { get; set; } = "";

        /// <summary>
        /// The protected raster field and the margin are created here, so Clone and CopyFrom can
        /// dereference both without null checks.
        /// </summary>
        public LineLayoutSettings() : base()
        {
            layoutRaster = new LayoutRaster();
            Margin = new FieldMargin();
        }

        /// <summary>
        /// Raster and margin are cloned rather than shared, so changing the copy leaves the
        /// original untouched; the initializer goes through the setters, so the new object raises
        /// its own change notifications.
        /// </summary>
        public override ControlLayoutSettings Clone()
        {
            LineLayoutSettings rs2 = new LineLayoutSettings()
            {
              
                FieldSpecificColors= this.FieldSpecificColors,
                LayoutRaster =  this.LayoutRaster.Clone(),
                Margin = this.Margin.Clone(),
                Backcolor = this.Backcolor,
                Forecolor = this.Forecolor,
                Thickness = this.Thickness,
                CornerRadius = this.CornerRadius,
                Name = this.Name,

                Visible = this.Visible,
            };
            return rs2;
        }

        /// <summary>
        /// The argument must be a LineLayoutSettings, otherwise the as-cast yields null and the
        /// first member access throws.
        /// </summary>
        public override void CopyFrom(ControlLayoutSettings cs)
        {
            LineLayoutSettings rs2 = cs as LineLayoutSettings;
            // Raster and margin are copied into the existing objects, so references to them held
            // elsewhere keep seeing the new values.
            this.LayoutRaster.CopyFrom(rs2.LayoutRaster);
            this.Margin.CopyFrom(rs2.Margin);
            this.FieldSpecificColors = rs2.FieldSpecificColors;
            this.Backcolor = rs2.Backcolor;
            this.Forecolor = rs2.Forecolor;
            this.CornerRadius = rs2.CornerRadius;
            this.Thickness = rs2.Thickness;
            this.Name = rs2.Name;
            this.Visible = rs2.Visible;
        }
    }

   
}
