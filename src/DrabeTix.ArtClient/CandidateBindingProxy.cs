/*
 * Binds a data schema and an ICandidateProxy for data binding. Attach checks that the object is an
 * ICandidateProxy, then raises a change notification for IsAttached. Setting Proxy goes through
 * Attach and keeps the current schema. Detach clears the proxy without raising a notification.
 * DataSource is found by walking up from Parent.
 */
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Design;
using Guard = DrabeTix.ArtClient.Utility.Guard;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using DrabeTix.Data.Xml;
using System.ComponentModel;

namespace DrabeTix.ArtClient
{
	public class CandidateBindingProxy : BindingProxy
	{
		public static string IsAttachedPropertyName = "IsAttached";

		public CandidateBindingProxy() { }

		public CandidateBindingProxy( DataSchema schema, ICandidateProxy proxy )
		{
			Attach( schema, proxy, null );
		}

		public override void Detach()
		{
			proxy = null;
		}

		public override void Attach( DataSchema schema, object dataObject, object data )
		{
			Guard.ArgumentNotNull( dataObject, "dataObject" );
			Guard.ArgumentIsType( dataObject, "dataObject", typeof( ICandidateProxy ) );

			this.schema = schema;

			proxy = (ICandidateProxy)dataObject;
			UpdateProperty( CandidateBindingProxy.IsAttachedPropertyName );
		}

		public bool IsAttached
		{
			get
			{
				return proxy != null;
			}
		}

		public ICandidateProxy Proxy
		{
			get
			{
				return proxy;
			}
			set
			{
				Attach( schema, value, null );
			}
		}

		public CandidateDataSource DataSource
		{
			get
			{
				return GetAncestor<CandidateDataSource>( Parent );
			}
		}

		protected DataSchema Schema
		{
			get
			{
				return schema;
			}
		}

		protected override void OnPropertyChanged( PropertyChangedEventArgs args )
		{
			base.OnPropertyChanged( args );
		}

		private ICandidateProxy proxy = null;
		private DataSchema schema = null;
	}
}
