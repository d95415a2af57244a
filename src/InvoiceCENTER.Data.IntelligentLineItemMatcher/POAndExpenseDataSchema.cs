/*
 * LINQ to SQL mapping for two purchase-order tables, POItems (order lines) and POHeaders (order
 * headers), plus a DataContext that hands out a typed Table for each. Every mapped property setter
 * follows one sequence: skip equal values, call a partial Changing hook, raise PropertyChanging,
 * store the field, raise PropertyChanged, then call a partial Changed hook. POItem's AMOUNT,
 * UNITPRICE and QUANTITY are unmapped string views over private mapped columns. Their getters
 * strip thousand separators lazily and cache the result, and their setters write the raw column
 * and drop the cache. The tolerance-based decimal comparison elsewhere in the matcher expects
 * values in this cleaned form.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
	[Table(Name="POItems")]
	public partial class POItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Cache of the cleaned AMOUNT string. Null means it has not been computed since the last
		/// write, so the getter rebuilds it.
		/// </summary>
		private string amount;
		/// <summary>
		/// Caches for UNITPRICE and QUANTITY, with the same null-means-recompute rule as amount.
		/// Assigning one of them directly changes what its getter returns without touching the
		/// mapped column.
		/// </summary>
		public string unitprice, quantity;
        /// <summary>
        /// Removes grouping separators so that a later invariant-culture decimal parse does not
        /// misread them.
        /// </summary>
        private string RemoveThousandSeparators(string decimalString)
        {
            // Null passes through unchanged, so the getters store nothing and return null while
            // the raw column is null.
            if (decimalString == null)
                return null;
            // Drops a comma or dot that follows a digit and precedes exactly three digits plus a
            // non-digit. "1,234.56" becomes "1234.56" (the comma is followed by "234."), and
            // "1.234,56" becomes "1234,56". The final point in "1,234.56" stays because only two
            // digits follow it. A trailing group at the end of the string is kept: "1,234" stays
            // "1,234" because no character follows the three digits. "0.500 kg" becomes "0500 kg".
            return Regex.Replace(decimalString, @"(\d)[,\.](?=\d{3}\D)", @"$1");
        }

        /// <summary>
        /// Cleaned view of the AMOUNT column. It carries no Column attribute; the database column
        /// is read and written through AMOUNTInternal.
        /// </summary>
        public string AMOUNT
        {
            get
            {
                // Computes only when the cache is empty and a raw value exists, so repeated reads
                // run the regex once per written value.
                if (amount == null && AMOUNTInternal != null)
                {
                    amount = RemoveThousandSeparators(AMOUNTInternal);
                }
                return amount;
            }
            // Writing goes through the mapped property, so change notifications fire. Clearing the
            // cache makes the next read clean the new text; for example, setting "2,500.00" later
            // reads as "2500.00".
            set { AMOUNTInternal = value; amount = null; }
        }
        /// <summary>
        /// Same lazy clean-and-cache pattern as AMOUNT, over UNITPRICEInternal.
        /// </summary>
        public string UNITPRICE
        {
            get
            {
                if (unitprice == null && UNITPRICEInternal != null)
                    unitprice = RemoveThousandSeparators(UNITPRICEInternal);
                return unitprice;
            }
            set { UNITPRICEInternal = value; unitprice = null; }
        }
        /// <summary>
        /// Same lazy clean-and-cache pattern as AMOUNT, over QUANTITYInternal.
        /// </summary>
        public string QUANTITY
        {
            get
            {
                if (quantity == null && QUANTITYInternal != null)
                    quantity = RemoveThousandSeparators(QUANTITYInternal);
                return quantity;
            }
            set { QUANTITYInternal = value; quantity = null; }
        }
            private int _Id;
		
		private string _ORDERID;
		
		private string _POSITION;
		
		private string _ITEMTYPE;
		
		private string _DELIVERY;

        /// <summary>
        /// Storage names the backing field, so LINQ to SQL fills _AMOUNT directly when
        /// materializing rows, bypassing this setter and its notifications. Name binds it to the
        /// AMOUNT database column even though the property is named differently.
        /// </summary>
        [Column(Storage = "_AMOUNT", DbType = "NVarChar(255) NOT NULL", CanBeNull = false, Name = @"AMOUNT")]
        string AMOUNTInternal
        {
            get
            {
                return this._AMOUNT;
            }
            set
            {
                // Equal values cause no hooks and no events, so rewriting the same text does not
                // mark the entity as changed.
                if ((this._AMOUNT != value))
                {
                    this.OnAMOUNTInternalChanging(value);
                    // PropertyChanging is raised before the field changes, so a change tracker can
                    // capture the original value first.
                    this.SendPropertyChanging();
                    this._AMOUNT = value;
                    // The event names "AMOUNTInternal", not "AMOUNT", so listeners keyed on the
                    // public property name receive no notice for it.
                    this.SendPropertyChanged("AMOUNTInternal");
                    this.OnAMOUNTInternalChanged();
                }
            }
        }

        private string _AMOUNT;
		
		private string _CONDITION;
		
		private string _DESCRIPTION;

        /// <summary>
        /// Mapped raw QUANTITY column; the public QUANTITY view reads from it.
        /// </summary>
        [Column(Storage = "_QUANTITY", DbType = "NVarChar(255) NOT NULL", CanBeNull = false, Name = @"QUANTITY")]
        string QUANTITYInternal
        {
            get
            {
                return this._QUANTITY;
            }
            set
            {
                if ((this._QUANTITY != value))
                {
                    this.OnQUANTITYInternalChanging(value);
                    this.SendPropertyChanging();
                    this._QUANTITY = value;
                    // Reports "QUANTITYInternal" as the changed property.
                    this.SendPropertyChanged("QUANTITYInternal");
                    this.OnQUANTITYInternalChanged();
                }
            }
        }

        private string _QUANTITY;

        /// <summary>
        /// Mapped raw UNITPRICE column; the public UNITPRICE view reads from it.
        /// </summary>
        [Column(Storage = "_UNITPRICE", DbType = "NVarChar(255) NOT NULL", CanBeNull = false, Name = @"UNITPRICE")]
        string UNITPRICEInternal
        {
            get
            {
                return this._UNITPRICE;
            }
            set
            {
                if ((this._UNITPRICE != value))
                {
                    this.OnUNITPRICEInternalChanging(value);
                    this.SendPropertyChanging();
                    this._UNITPRICE = value;
                    // Reports "UNITPRICEInternal" as the changed property.
                    this.SendPropertyChanged("UNITPRICEInternal");
                    this.OnUNITPRICEInternalChanged();
                }
            }
        }

        private string _UNITPRICE;
		
		private string _UNIT;
		
		private string _RESERVE1;
		
		private string _RESERVE2;
		
		private string _CUSTOM1;
		
		private string _CUSTOM2;
		
		private string _SYSTEM;

		#region Extensibility Method Definitions
		/// <summary>
		/// Partial hooks. Any hook with no implementing declaration in another part of the class is
		/// removed by the compiler, together with every call to it.
		/// </summary>
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnORDERIDChanging(string value);
		partial void OnORDERIDChanged();
		partial void OnPOSITIONChanging(string value);
		partial void OnPOSITIONChanged();
		partial void OnITEMTYPEChanging(string value);
		partial void OnITEMTYPEChanged();
		partial void OnDELIVERYChanging(string value);
		partial void OnDELIVERYChanged();
		partial void OnAMOUNTInternalChanging(string value);
		partial void OnAMOUNTInternalChanged();
		partial void OnCONDITIONChanging(string value);
		partial void OnCONDITIONChanged();
		partial void OnDESCRIPTIONChanging(string value);
		partial void OnDESCRIPTIONChanged();
		partial void OnQUANTITYInternalChanging(string value);
		partial void OnQUANTITYInternalChanged();
		partial void OnUNITPRICEInternalChanging(string value);
		partial void OnUNITPRICEInternalChanged();
		partial void OnUNITChanging(string value);
		partial void OnUNITChanged();
		partial void OnRESERVE1Changing(string value);
		partial void OnRESERVE1Changed();
		partial void OnRESERVE2Changing(string value);
		partial void OnRESERVE2Changed();
		partial void OnCUSTOM1Changing(string value);
		partial void OnCUSTOM1Changed();
		partial void OnCUSTOM2Changing(string value);
		partial void OnCUSTOM2Changed();
		partial void OnSYSTEMChanging(string value);
		partial void OnSYSTEMChanged();
		#endregion
		
		/// <summary>
		/// OnCreated is the only construction step; LINQ to SQL uses this parameterless constructor
		/// when it builds rows.
		/// </summary>
		public POItem()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Identity primary key that the database generates. AutoSync.OnInsert copies the generated
		/// value back into _Id after an insert.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Declared NOT NULL with CanBeNull=false. A null must not be submitted here, and the same
		/// holds for each string column below.
		/// </summary>
		[Column(Storage="_ORDERID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string ORDERID
		{
			get
			{
				return this._ORDERID;
			}
			set
			{
				if ((this._ORDERID != value))
				{
					this.OnORDERIDChanging(value);
					this.SendPropertyChanging();
					this._ORDERID = value;
					this.SendPropertyChanged("ORDERID");
					this.OnORDERIDChanged();
				}
			}
		}
		
		[Column(Storage="_POSITION", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string POSITION
		{
			get
			{
				return this._POSITION;
			}
			set
			{
				if ((this._POSITION != value))
				{
					this.OnPOSITIONChanging(value);
					this.SendPropertyChanging();
					this._POSITION = value;
					this.SendPropertyChanged("POSITION");
					this.OnPOSITIONChanged();
				}
			}
		}
		
		[Column(Storage="_ITEMTYPE", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string ITEMTYPE
		{
			get
			{
				return this._ITEMTYPE;
			}
			set
			{
				if ((this._ITEMTYPE != value))
				{
					this.OnITEMTYPEChanging(value);
					this.SendPropertyChanging();
					this._ITEMTYPE = value;
					this.SendPropertyChanged("ITEMTYPE");
					this.OnITEMTYPEChanged();
				}
			}
		}
		
		[Column(Storage="_DELIVERY", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string DELIVERY
		{
			get
			{
				return this._DELIVERY;
			}
			set
			{
				if ((this._DELIVERY != value))
				{
					this.OnDELIVERYChanging(value);
					this.SendPropertyChanging();
					this._DELIVERY = value;
					this.SendPropertyChanged("DELIVERY");
					this.OnDELIVERYChanged();
				}
			}
		}
		
		
		/// <summary>
		/// Order-line condition column.
		/// </summary>
		[Column(Storage="_CONDITION", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CONDITION
		{
			get
			{
				return this._CONDITION;
			}
			set
			{
				if ((this._CONDITION != value))
				{
					this.OnCONDITIONChanging(value);
					this.SendPropertyChanging();
					this._CONDITION = value;
					this.SendPropertyChanged("CONDITION");
					this.OnCONDITIONChanged();
				}
			}
		}
		
		/// <summary>
		/// Free-text line description.
		/// </summary>
		[Column(Storage="_DESCRIPTION", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string DESCRIPTION
		{
			get
			{
				return this._DESCRIPTION;
			}
			set
			{
				if ((this._DESCRIPTION != value))
				{
					this.OnDESCRIPTIONChanging(value);
					this.SendPropertyChanging();
					this._DESCRIPTION = value;
					this.SendPropertyChanged("DESCRIPTION");
					this.OnDESCRIPTIONChanged();
				}
			}
		}
		
		
		/// <summary>
		/// Unit-of-measure column.
		/// </summary>
		[Column(Storage="_UNIT", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string UNIT
		{
			get
			{
				return this._UNIT;
			}
			set
			{
				if ((this._UNIT != value))
				{
					this.OnUNITChanging(value);
					this.SendPropertyChanging();
					this._UNIT = value;
					this.SendPropertyChanged("UNIT");
					this.OnUNITChanged();
				}
			}
		}
		
		/// <summary>
		/// RESERVE1 column; the default matcher settings compare it word by word at the second
		/// priority.
		/// </summary>
		[Column(Storage="_RESERVE1", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string RESERVE1
		{
			get
			{
				return this._RESERVE1;
			}
			set
			{
				if ((this._RESERVE1 != value))
				{
					this.OnRESERVE1Changing(value);
					this.SendPropertyChanging();
					this._RESERVE1 = value;
					this.SendPropertyChanged("RESERVE1");
					this.OnRESERVE1Changed();
				}
			}
		}
		
		[Column(Storage="_RESERVE2", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string RESERVE2
		{
			get
			{
				return this._RESERVE2;
			}
			set
			{
				if ((this._RESERVE2 != value))
				{
					this.OnRESERVE2Changing(value);
					this.SendPropertyChanging();
					this._RESERVE2 = value;
					this.SendPropertyChanged("RESERVE2");
					this.OnRESERVE2Changed();
				}
			}
		}
		
		[Column(Storage="_CUSTOM1", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CUSTOM1
		{
			get
			{
				return this._CUSTOM1;
			}
			set
			{
				if ((this._CUSTOM1 != value))
				{
					this.OnCUSTOM1Changing(value);
					this.SendPropertyChanging();
					this._CUSTOM1 = value;
					this.SendPropertyChanged("CUSTOM1");
					this.OnCUSTOM1Changed();
				}
			}
		}
		
		[Column(Storage="_CUSTOM2", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CUSTOM2
		{
			get
			{
				return this._CUSTOM2;
			}
			set
			{
				if ((this._CUSTOM2 != value))
				{
					this.OnCUSTOM2Changing(value);
					this.SendPropertyChanging();
					this._CUSTOM2 = value;
					this.SendPropertyChanged("CUSTOM2");
					this.OnCUSTOM2Changed();
				}
			}
		}
		
		/// <summary>
		/// Last mapped column of POItem; it follows the same setter sequence as the others.
		/// </summary>
		[Column(Storage="_SYSTEM", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string SYSTEM
		{
			get
			{
				return this._SYSTEM;
			}
			set
			{
				if ((this._SYSTEM != value))
				{
					this.OnSYSTEMChanging(value);
					this.SendPropertyChanging();
					this._SYSTEM = value;
					this.SendPropertyChanged("SYSTEM");
					this.OnSYSTEMChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised with one shared argument object whose property name is empty, so handlers cannot
		/// tell which property is about to change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates a new argument object per call, carrying the property name given by the setter.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        /// <summary>
        /// Shared by every POItem instance; SendPropertyChanging passes this one object to every
        /// PropertyChanging handler.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
	
	[Database(Name="RdaDb10")]
	public partial class PODataClassesDataContext : DataContext
	{
        /// <summary>
        /// One attribute-based mapping, built from the Table and Column attributes in this file,
        /// shared by every context built without an explicit mapping source.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();
        #region Extensibility Method Definitions
        partial void OnCreated();
		#endregion

		/// <summary>
		/// The default constructor reads its connection string from the application settings.
		/// </summary>
		public PODataClassesDataContext() : 
                base(global::InvoiceCENTER.Data.IntelligentLineItemMatcher.Properties.Settings.Default.RdaDb10ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Takes a connection string and uses the shared attribute mapping.
		/// </summary>
		public PODataClassesDataContext(string connection) : 
                base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Reuses an existing connection and uses the shared attribute mapping.
		/// </summary>
		public PODataClassesDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Here the parameter hides the static field, so the caller's mapping source is used
		/// instead of the attribute mapping.
		/// </summary>
		public PODataClassesDataContext(string connection, MappingSource mappingSource) : 
                base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PODataClassesDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : 
                base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Each read calls GetTable; the returned Table is a queryable view over POHeaders, not
		/// loaded data.
		/// </summary>
		public System.Data.Linq.Table<POHeader> POHeaders
		{
			get
			{
				return this.GetTable<POHeader>();
			}
		}
		
		/// <summary>
		/// Queryable view over POItems. Filtering on AMOUNT, UNITPRICE or QUANTITY reads those
		/// unmapped properties after rows are loaded.
		/// </summary>
		public System.Data.Linq.Table<POItem> POItems
		{
			get
			{
				return this.GetTable<POItem>();
			}
		}
	}
	
	[Table(Name="POHeaders")]
	public partial class POHeader : INotifyPropertyChanging, INotifyPropertyChanged
	{
        /// <summary>
        /// Shared empty-name argument object for POHeader's PropertyChanging events, as in POItem.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backing field for the generated identity key.
		/// </summary>
		private int _Id;
		
		private string _ORDERID;
		
		private string _VENDORID;
		
		private string _DELIVERY;
		
		/// <summary>
		/// Delivery date is stored as text, like every other header column, not as a date type.
		/// </summary>
		private string _DELIVERYDATE;
		
		private string _CURRENCY;
		
		private string _RESERVE1;
		
		private string _RESERVE2;
		
		private string _CUSTOM1;
		
		private string _CUSTOM2;
		
		private string _SYSTEM;
		
		private string _COMPANYCODE;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnORDERIDChanging(string value);
		partial void OnORDERIDChanged();
		partial void OnVENDORIDChanging(string value);
		partial void OnVENDORIDChanged();
		partial void OnDELIVERYChanging(string value);
		partial void OnDELIVERYChanged();
		partial void OnDELIVERYDATEChanging(string value);
		partial void OnDELIVERYDATEChanged();
		partial void OnCURRENCYChanging(string value);
		partial void OnCURRENCYChanged();
		partial void OnRESERVE1Changing(string value);
		partial void OnRESERVE1Changed();
		partial void OnRESERVE2Changing(string value);
		partial void OnRESERVE2Changed();
		partial void OnCUSTOM1Changing(string value);
		partial void OnCUSTOM1Changed();
		partial void OnCUSTOM2Changing(string value);
		partial void OnCUSTOM2Changed();
		partial void OnSYSTEMChanging(string value);
		partial void OnSYSTEMChanged();
		partial void OnCOMPANYCODEChanging(string value);
		partial void OnCOMPANYCODEChanged();
		#endregion
		
		/// <summary>
		/// Calls OnCreated in the same way as POItem's constructor.
		/// </summary>
		public POHeader()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Database-generated identity key, refreshed after insert as in POItem.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Header order identifier column, NOT NULL.
		/// </summary>
		[Column(Storage="_ORDERID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string ORDERID
		{
			get
			{
				return this._ORDERID;
			}
			set
			{
				if ((this._ORDERID != value))
				{
					this.OnORDERIDChanging(value);
					this.SendPropertyChanging();
					this._ORDERID = value;
					this.SendPropertyChanged("ORDERID");
					this.OnORDERIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Vendor identifier column; its setter runs the same equality check and event sequence.
		/// </summary>
		[Column(Storage="_VENDORID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string VENDORID
		{
			get
			{
				return this._VENDORID;
			}
			set
			{
				if ((this._VENDORID != value))
				{
					this.OnVENDORIDChanging(value);
					this.SendPropertyChanging();
					this._VENDORID = value;
					this.SendPropertyChanged("VENDORID");
					this.OnVENDORIDChanged();
				}
			}
		}
		
		[Column(Storage="_DELIVERY", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string DELIVERY
		{
			get
			{
				return this._DELIVERY;
			}
			set
			{
				if ((this._DELIVERY != value))
				{
					this.OnDELIVERYChanging(value);
					this.SendPropertyChanging();
					this._DELIVERY = value;
					this.SendPropertyChanged("DELIVERY");
					this.OnDELIVERYChanged();
				}
			}
		}
		
		[Column(Storage="_DELIVERYDATE", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string DELIVERYDATE
		{
			get
			{
				return this._DELIVERYDATE;
			}
			set
			{
				if ((this._DELIVERYDATE != value))
				{
					this.OnDELIVERYDATEChanging(value);
					this.SendPropertyChanging();
					this._DELIVERYDATE = value;
					this.SendPropertyChanged("DELIVERYDATE");
					this.OnDELIVERYDATEChanged();
				}
			}
		}
		
		/// <summary>
		/// Currency is a plain string column, with no format imposed here.
		/// </summary>
		[Column(Storage="_CURRENCY", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CURRENCY
		{
			get
			{
				return this._CURRENCY;
			}
			set
			{
				if ((this._CURRENCY != value))
				{
					this.OnCURRENCYChanging(value);
					this.SendPropertyChanging();
					this._CURRENCY = value;
					this.SendPropertyChanged("CURRENCY");
					this.OnCURRENCYChanged();
				}
			}
		}
		
		[Column(Storage="_RESERVE1", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string RESERVE1
		{
			get
			{
				return this._RESERVE1;
			}
			set
			{
				if ((this._RESERVE1 != value))
				{
					this.OnRESERVE1Changing(value);
					this.SendPropertyChanging();
					this._RESERVE1 = value;
					this.SendPropertyChanged("RESERVE1");
					this.OnRESERVE1Changed();
				}
			}
		}
		
		[Column(Storage="_RESERVE2", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string RESERVE2
		{
			get
			{
				return this._RESERVE2;
			}
			set
			{
				if ((this._RESERVE2 != value))
				{
					this.OnRESERVE2Changing(value);
					this.SendPropertyChanging();
					this._RESERVE2 = value;
					this.SendPropertyChanged("RESERVE2");
					this.OnRESERVE2Changed();
				}
			}
		}
		
		[Column(Storage="_CUSTOM1", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CUSTOM1
		{
			get
			{
				return this._CUSTOM1;
			}
			set
			{
				if ((this._CUSTOM1 != value))
				{
					this.OnCUSTOM1Changing(value);
					this.SendPropertyChanging();
					this._CUSTOM1 = value;
					this.SendPropertyChanged("CUSTOM1");
					this.OnCUSTOM1Changed();
				}
			}
		}
		
		[Column(Storage="_CUSTOM2", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CUSTOM2
		{
			get
			{
				return this._CUSTOM2;
			}
			set
			{
				if ((this._CUSTOM2 != value))
				{
					this.OnCUSTOM2Changing(value);
					this.SendPropertyChanging();
					this._CUSTOM2 = value;
					this.SendPropertyChanged("CUSTOM2");
					this.OnCUSTOM2Changed();
				}
			}
		}
		
		[Column(Storage="_SYSTEM", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string SYSTEM
		{
			get
			{
				return this._SYSTEM;
			}
			set
			{
				if ((this._SYSTEM != value))
				{
					this.OnSYSTEMChanging(value);
					this.SendPropertyChanging();
					this._SYSTEM = value;
					this.SendPropertyChanged("SYSTEM");
					this.OnSYSTEMChanged();
				}
			}
		}
		
		/// <summary>
		/// Company code column; NOT NULL like the other header columns.
		/// </summary>
		[Column(Storage="_COMPANYCODE", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string COMPANYCODE
		{
			get
			{
				return this._COMPANYCODE;
			}
			set
			{
				if ((this._COMPANYCODE != value))
				{
					this.OnCOMPANYCODEChanging(value);
					this.SendPropertyChanging();
					this._COMPANYCODE = value;
					this.SendPropertyChanged("COMPANYCODE");
					this.OnCOMPANYCODEChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Uses the shared empty-name arguments, so listeners learn only that some property of this
		/// header is changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Passes the changed property's name to handlers, creating new event arguments per call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

}
