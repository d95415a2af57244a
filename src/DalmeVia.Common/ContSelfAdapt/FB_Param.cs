/*
 * Maps one row of dbo.FB_Param to a LINQ to SQL entity. The row carries AppName, the M_Id and U_Id
 * integers, a creation date, five string keys, an IsCharParam byte, a ParamChar text value, a
 * ParamBin binary value, a Conf byte, a version and a change count. Each setter compares the new
 * value with its backing field. Only when they differ does it raise PropertyChanging, store the
 * value and raise PropertyChanged with the property name, which is how a DataContext tracks edits.
 * O_Id is generated by the database on insert and written back into the object.
 */
namespace ContSelfAdapt
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq.Expressions;

	/// <summary>
	/// DB table collects model parameters
	/// </summary>
	[Table(Name="dbo.FB_Param")]
	public class FB_Param : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name goes out with every PropertyChanging
		/// event, so handlers cannot learn from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Stays zero on a new entity until the database-generated identity is synced back after
		/// insert.
		/// </summary>
		private int _O_Id;
		
		private string _AppName;
		
		private int _M_Id;

		private int _U_Id;
		
		/// <summary>
		/// The column type is Date, so any time-of-day part is not kept once the row is stored.
		/// </summary>
		private System.Nullable<System.DateTime> _Created;

		private string _Key1;
		
		private string _Key2;
		
		private string _Key3;
		
		private string _Key4;
		
		private string _Key5;
		
		private System.Nullable<byte> _IsCharParam;

		private string _ParamChar;
		
		private System.Data.Linq.Binary _ParamBin;
		
		private System.Nullable<byte> _Conf;
		
		private System.Nullable<int> _Version;
		
		private System.Nullable<int> _ChangeCount;

		public FB_Param()
		{
		}
		
		/// <summary>
		/// Being IsDbGenerated with AutoSync.OnInsert, the property is not sent in the INSERT; the
		/// generated identity is read back into it after SubmitChanges.
		/// </summary>
		[Column(Storage="_O_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int O_Id
		{
			get
			{
				return this._O_Id;
			}
			set
			{
				// Only a real change raises events, so assigning the current value leaves the
				// entity unmodified for change tracking.
				if ((this._O_Id != value))
				{
					// Changing is raised before the field is overwritten so a listener can still
					// capture the old value.
					this.SendPropertyChanging();
					this._O_Id = value;
					this.SendPropertyChanged("O_Id");
				}
			}
		}
		
		/// <summary>
		/// The setter does not check the 50-character column limit; that applies only when the row
		/// is written.
		/// </summary>
		[Column(Storage="_AppName", DbType="NVarChar(50)")]
		public string AppName
		{
			get
			{
				return this._AppName;
			}
			set
			{
				if ((this._AppName != value))
				{
					this.SendPropertyChanging();
					this._AppName = value;
					this.SendPropertyChanged("AppName");
				}
			}
		}
		
		/// <summary>
		/// Int NOT NULL maps to a non-nullable int, so a new entity holds 0 here until assigned.
		/// </summary>
		[Column(Storage="_M_Id", DbType="Int NOT NULL")]
		public int M_Id
		{
			get
			{
				return this._M_Id;
			}
			set
			{
				if ((this._M_Id != value))
				{
					this.SendPropertyChanging();
					this._M_Id = value;
					this.SendPropertyChanged("M_Id");
				}
			}
		}
		
		[Column(Storage="_U_Id", DbType="Int NOT NULL")]
		public int U_Id
		{
			get
			{
				return this._U_Id;
			}
			set
			{
				if ((this._U_Id != value))
				{
					this.SendPropertyChanging();
					this._U_Id = value;
					this.SendPropertyChanged("U_Id");
				}
			}
		}
		
		[Column(Storage="_Created", DbType="Date")]
		public System.Nullable<System.DateTime> Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				// The lifted comparison treats null-to-date and date-to-null as changes, while
				// null-to-null raises nothing.
				if ((this._Created != value))
				{
					this.SendPropertyChanging();
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// Key1 to Key5 share the NVarChar(500) mapping; only Key1 and Key2 appear in ToString.
		/// </summary>
		[Column(Storage="_Key1", DbType="NVarChar(500)")]
		public string Key1
		{
			get
			{
				return this._Key1;
			}
			set
			{
				// String != compares text, so assigning equal text from a different string
				// instance raises no events.
				if ((this._Key1 != value))
				{
					this.SendPropertyChanging();
					this._Key1 = value;
					this.SendPropertyChanged("Key1");
				}
			}
		}
		
		[Column(Storage="_Key2", DbType="NVarChar(500)")]
		public string Key2
		{
			get
			{
				return this._Key2;
			}
			set
			{
				if ((this._Key2 != value))
				{
					this.SendPropertyChanging();
					this._Key2 = value;
					this.SendPropertyChanged("Key2");
				}
			}
		}
		
		[Column(Storage="_Key3", DbType="NVarChar(500)")]
		public string Key3
		{
			get
			{
				return this._Key3;
			}
			set
			{
				if ((this._Key3 != value))
				{
					this.SendPropertyChanging();
					this._Key3 = value;
					this.SendPropertyChanged("Key3");
				}
			}
		}
		
		[Column(Storage="_Key4", DbType="NVarChar(500)")]
		public string Key4
		{
			get
			{
				return this._Key4;
			}
			set
			{
				if ((this._Key4 != value))
				{
					this.SendPropertyChanging();
					this._Key4 = value;
					this.SendPropertyChanged("Key4");
				}
			}
		}
		
		[Column(Storage="_Key5", DbType="NVarChar(500)")]
		public string Key5
		{
			get
			{
				return this._Key5;
			}
			set
			{
				if ((this._Key5 != value))
				{
					this.SendPropertyChanging();
					this._Key5 = value;
					this.SendPropertyChanged("Key5");
				}
			}
		}
		
		[Column(Storage="_IsCharParam", DbType="TinyInt")]
		public System.Nullable<byte> IsCharParam
		{
			get
			{
				return this._IsCharParam;
			}
			set
			{
				// Null and 0 compare unequal here, so setting 0 on a null value counts as a
				// change.
				if ((this._IsCharParam != value))
				{
					this.SendPropertyChanging();
					this._IsCharParam = value;
					this.SendPropertyChanged("IsCharParam");
				}
			}
		}
		
		[Column(Storage="_ParamChar", DbType="NVarChar(MAX)")]
		public string ParamChar
		{
			get
			{
				return this._ParamChar;
			}
			set
			{
				if ((this._ParamChar != value))
				{
					this.SendPropertyChanging();
					this._ParamChar = value;
					this.SendPropertyChanged("ParamChar");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this large binary column out of the optimistic concurrency
		/// check, so a concurrent change to it alone causes no conflict.
		/// </summary>
		[Column(Storage="_ParamBin", DbType="VarBinary(MAX)", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary ParamBin
		{
			get
			{
				return this._ParamBin;
			}
			set
			{
				// Binary compares by content, so an equal byte sequence in a new Binary instance
				// raises no events.
				if ((this._ParamBin != value))
				{
					this.SendPropertyChanging();
					this._ParamBin = value;
					this.SendPropertyChanged("ParamBin");
				}
			}
		}
		
		[Column(Storage="_Conf", DbType="TinyInt")]
		public System.Nullable<byte> Conf
		{
			get
			{
				return this._Conf;
			}
			set
			{
				if ((this._Conf != value))
				{
					this.SendPropertyChanging();
					this._Conf = value;
					this.SendPropertyChanged("Conf");
				}
			}
		}
		
		[Column(Storage="_Version", DbType="Int")]
		public System.Nullable<int> Version
		{
			get
			{
				return this._Version;
			}
			set
			{
				if ((this._Version != value))
				{
					this.SendPropertyChanging();
					this._Version = value;
					this.SendPropertyChanged("Version");
				}
			}
		}
		
		[Column(Storage="_ChangeCount", DbType="Int")]
		public System.Nullable<int> ChangeCount
		{
			get
			{
				return this._ChangeCount;
			}
			set
			{
				if ((this._ChangeCount != value))
				{
					this.SendPropertyChanging();
					this._ChangeCount = value;
					this.SendPropertyChanged("ChangeCount");
				}
			}
		}

        /// <summary>
        /// Null keys become empty text, e.g. Key1 "a" and null Key2 give "a : ".
        /// </summary>
        public override string ToString()
        {
            return this.Key1 + " : " + this.Key2;
        }
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // Events are raised only when a handler is attached; with none, setters just store the
            // value.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // A new args object carries the changed property's name, unlike the shared empty
                // one sent before the change.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
	}
}
#pragma warning restore 1591
