/*
 * Exposes the lookup-list settings of a field's output definition and passes error-state changes
 * on to an owning group. TableName and ColumnName both read through LookupListSettings. That
 * property walks OutputField, then PresentationProperties, then LookupListSettings, and returns
 * null at the first missing link, so callers get null rather than an exception when any level is
 * absent. Reading HasError also raises a HasError change notification on the assigned Group, so
 * the group can re-read its own error state.
 */
namespace Lorvidex.Data
{
    using DalmeVia.Common;
    using DrabeTix.Data.Xml;
    using Microsoft.Practices.Unity;
    using Lorvidex.UI;

    /// <summary>
    /// BusinessField for LookupLists
    /// </summary>
    public class LookupListBusinessField : XmlBusinessField
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LookupListBusinessField"/> class.
        /// </summary>
        /// <param name="services">The services</param>
        /// <param name="parent">The parent</param>
        /// <param name="model">The model</param>
        /// <param name="outputField">The output field</param>
        public LookupListBusinessField(IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField)
            : base(services, parent, null, model, outputField)
        {
        }
        #endregion

        #region Public properties
        public string TableName
        {
            get
            {
                LookupListSettings settings = this.LookupListSettings;

                // Null settings map to a null table name rather than an empty one, so callers must
                // check for null.
                if (settings == null)
                {
                    return null;
                }

                return settings.Table;
            }
        }

        public string ColumnName
        {
            get
            {
                LookupListSettings settings = this.LookupListSettings;

                if (settings == null)
                {
                    return null;
                }

                return settings.Column;
            }
        }

        public LookupListSettings LookupListSettings
        {
            get
            {
                OutputField outputField = this.OutputField;

                if (outputField == null)
                {
                    return null;
                }

                if (outputField.PresentationProperties == null || outputField.PresentationProperties.LookupListSettings == null)
                {
                    return null;
                }

                return outputField.PresentationProperties.LookupListSettings;
            }
        }


        public override bool HasError
        {
            get
            {
                // The base result is captured before the group is notified. The notification is a
                // side effect of every read, whether or not the error state actually changed.
                bool retVal = base.HasError;
                if (this.Group != null)
                {
                    this.Group.SendPropertyChanged("HasError");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Assigned from outside. While it is null, HasError just returns the base value and
        /// notifies no one.
        /// </summary>
        public LookupListGroupBusinessField Group { get; set; }
        #endregion
    }
}
