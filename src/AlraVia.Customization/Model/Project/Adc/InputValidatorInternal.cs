using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.Project.Adc
{
    /// <summary>
	/// Internal input validator.
	/// </summary>
	public class InputValidatorInternal : IInputValidatorInternal
	{
        /// <summary>
        /// Javascript is the only language value, and the three-argument constructor always selects
        /// it.
        /// </summary>
        public enum ScriptLanguage { Javascript };
        
        private string id = string.Empty;

        private string description = string.Empty;

        private string body = string.Empty;

        private ScriptLanguage language;

        public event InputValidatorChangedHandler Changed;

        public event InputValidatorChangedHandler Renamed;

        public InputValidatorInternal(string id, string description, string body)
        {
            Init(id, description, body, ScriptLanguage.Javascript);
        }

        public InputValidatorInternal(string id, string description, string body, ScriptLanguage language)
        {
            Init(id, description, body, language);
        }

        private void Init(string id, string description, string body, ScriptLanguage language)
        {
            this.id = id;
            this.description = description;
            this.body = body;
            this.language = language;            
        }


		#region IInputValidatorInternal implementation
		public string Id
		{
			get
			{
                return id;
			}
			set
			{
                string oldId = id;
    
                id = value;
    
                // Renamed is raised after the new id is stored and passes the previous id, so
                // handlers can re-key by the old value. With no subscriber nothing is
                // raised.
                if (Renamed != null) Renamed(this, oldId);
			}
		}
		#endregion

		#region IInputValidator implementation

        public string Description
        {
			get 
			{				
				return description;
			}
            set 
			{
                description = value;   
 
			    // Changed is raised after the field is updated and carries the current id. With no
			    // subscriber nothing is raised.
			    if (Changed != null) Changed(this, id);
            }
        }
      
		public string Body
		{
			get 
			{
				return body;
			}
			set 
			{
				body = value;
				
				if (Changed != null) Changed(this, id);
			}
		}

        public ScriptLanguage Language
        {
			get 
			{
				return language;
			}
			set 
			{
				language = value;
				
				if (Changed != null) Changed(this, id);
			}
        }
	
		#endregion // IInputValidator implementation
	}
}
