/*
 * Wraps a pinned field together with its FieldSetting and re-raises that setting's property-change
 * events as this object's own notifications. The FieldSetting setter moves the event subscription
 * from the old instance to the new one. Copy and Clone both build a new FieldSetting from the
 * three copied flags, so the copy and its source never share a settings instance.
 */
using System;
using System.ComponentModel;

using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Art.Engine.Interface;

namespace DrabeTix.Art.Engine
{
	public class ArtFieldSetting : PinnedField
	{
		private FieldSetting fieldSetting;

		public ArtFieldSetting()
		{
		}
		public ArtFieldSetting(SchemaProxy bindedField):base(bindedField)
		{
		}

		public FieldSetting FieldSetting
		{
			get { return fieldSetting; }
			set { 
	   
				// Unhooks the previous instance first; otherwise a replaced setting would keep
				// raising change notifications through this object.
				if(	fieldSetting != null)
				{
					fieldSetting.PropertyChanged -= new PropertyChangedEventHandler(fieldSetting_PropertyChanged);
				}
	   
				fieldSetting = value; 
				fieldSetting.PropertyChanged += new PropertyChangedEventHandler(fieldSetting_PropertyChanged);	
			}
		}
        /// <summary>
        /// PinnedField can't be part of composit PinnedItem
        /// and to avoid problem when XmlSerializer serializes an illegal value,
        /// this method is added for serializing composit PinnedItem
        /// </summary>
        /// <param name="pinnedField">the PinnedField to serialize</param>
        public void Copy( ArtFieldSetting pinnedField )
        {
            if( pinnedField == null )
            {
                throw new ArgumentNullException( "PinnedField" );
            }

            base.Copy( pinnedField );
            // Falls back to this object's own settings when the source has none, so Copy keeps the
            // current flags instead of clearing them.
            FieldSetting source = pinnedField.fieldSetting ?? fieldSetting;
            // Assigning through the property rather than the field hooks the new instance's
            // PropertyChanged event.
            this.FieldSetting = new FieldSetting()
            {
                KeyBasedEnhancement = source.KeyBasedEnhancement,
                IsPinned = source.IsPinned,
                SameCharacterCountOnSample = source.SameCharacterCountOnSample,
            };
        }

        /// <summary>
        /// The 'new' modifier hides the base Clone, so a call through a PinnedField reference still
        /// runs the base version.
        /// </summary>
        new public object Clone()
        {
            var clone = new ArtFieldSetting()
            {
                BindedField = this.BindedField.Clone() as SchemaProxy,
                FieldSetting = new FieldSetting()
                {
                    KeyBasedEnhancement = fieldSetting.KeyBasedEnhancement,
                    IsPinned = fieldSetting.IsPinned,
                    SameCharacterCountOnSample = fieldSetting.SameCharacterCountOnSample,
                },
            };
            return clone;
        }

		private void fieldSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged(e.PropertyName);
		}
	}
}
