using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// The control kinds a document type's layout places beside its fields and lines (images,
    /// buttons, columns) and the field controls a field can be shown as (check box, combo box).
    /// Each keeps only what every control layout has: its tab order and its raster place.
    /// </summary>
    [Serializable]
    public class ImageLayoutSettings : ControlLayoutSettings
    {
        public override ControlLayoutSettings Clone()
        {
            return new ImageLayoutSettings { TabOrder = TabOrder, LayoutRaster = LayoutRaster.Clone(), Visible = Visible };
        }

        public override void CopyFrom(ControlLayoutSettings s)
        {
            LayoutRaster.CopyFrom(s.LayoutRaster);
            TabOrder = s.TabOrder;
            Visible = s.Visible;
        }
    }

    [Serializable]
    public class ButtonLayoutSettings : ControlLayoutSettings
    {
        public override ControlLayoutSettings Clone()
        {
            return new ButtonLayoutSettings { TabOrder = TabOrder, LayoutRaster = LayoutRaster.Clone(), Visible = Visible };
        }

        public override void CopyFrom(ControlLayoutSettings s)
        {
            LayoutRaster.CopyFrom(s.LayoutRaster);
            TabOrder = s.TabOrder;
            Visible = s.Visible;
        }
    }

    [Serializable]
    public class ColumnLayoutSettings : ControlLayoutSettings
    {
        public override ControlLayoutSettings Clone()
        {
            return new ColumnLayoutSettings { TabOrder = TabOrder, LayoutRaster = LayoutRaster.Clone(), Visible = Visible };
        }

        public override void CopyFrom(ControlLayoutSettings s)
        {
            LayoutRaster.CopyFrom(s.LayoutRaster);
            TabOrder = s.TabOrder;
            Visible = s.Visible;
        }
    }

    /// <summary>
    /// A field shown as a check box; laid out as any field.
    /// </summary>
    [Serializable]
    public class CheckBoxLayoutSettings : FieldLayoutSettings
    {
    }

    /// <summary>
    /// A field shown as a combo box; laid out as any field.
    /// </summary>
    [Serializable]
    public class ComboBoxLayoutSettings : FieldLayoutSettings
    {
    }
}
