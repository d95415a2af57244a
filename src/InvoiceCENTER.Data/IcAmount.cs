/*
 * Wraps a decimal invoice amount with the ISO currency code of the parsing culture's region and an
 * optional percentage. It also hosts the document-level steps that act on the invoice amount
 * fields. The field- and XML-based constructors read the currency code. The constructor taking a
 * pool, three document fields and a config leaves the code unset and instead supplies what
 * GetGroups, nonSpecificCurrencies and CombineResults read and write. GetGroups copies VAT totals
 * into the documents, nonSpecificCurrencies settles a dollar currency, and CombineResults hands
 * the rest to a culture-specific combiner.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
	public class IcAmount : IcDec
	{
		private static readonly ITrace trace = TraceManager.GetTracer( typeof( IcAmount ) );

		/// <summary>
		/// allOk and allOkForGroup require this code to match across an array, and saveData writes
		/// it out as an AUTO field.
		/// </summary>
		private string ISOCurrencySymbol;
		private IcDec percentage = null;
		private DataPool pool = null;
		private Field VOTdoc = null;
		private Field DSdoc = null;
		private Field ARTdoc = null;
		private XmlDocument config = null;
		public DataPool Pool
		{
			set { this.pool = value; }
			get { return this.pool; }
		}
		public Field DocVOT
		{
			set { this.VOTdoc = value; }
			get { return this.VOTdoc; }
		}
		public Field DocDS
		{
			set { this.DSdoc = value; }
			get { return this.DSdoc; }
		}
		public Field DocART
		{
			set { this.ARTdoc = value; }
			get { return this.ARTdoc; }
		}

		public IcAmount()
		{
			setCurrency();
		}

		public IcAmount( Field field )
			: base( field )
		{
			setCurrency();
		}

		public IcAmount( Field field, String Xpath )
			: base( field, Xpath )
		{
			setCurrency();
		}

		public IcAmount( XmlNode Root, DataPool pool )
			: base( Root, pool )
		{
			setCurrency();
		}

		public IcAmount( IcDec Percentage )
			: this()
		{
			addPercentage( Percentage );
		}

		public IcAmount( Field field, IcDec Percentage )
			: this( field )
		{
			addPercentage( Percentage );
		}

		public IcAmount( Field field, String Xpath, IcDec Percentage )
			: this( field, Xpath )
		{
			addPercentage( Percentage );
		}

		/// <summary>
		/// Unlike the other percentage constructors, this one stores the given object itself,
		/// without the clone and rename that addPercentage performs.
		/// </summary>
		public IcAmount( XmlNode Root, DataPool pool, IcDec Percentage )
			: this( Root, pool )
		{
			this.percentage = Percentage;
		}
		public IcAmount( DataPool pool, Field VOTdoc, Field DSdoc, Field ARTdoc, XmlDocument config )
		{
			this.pool = pool;
			this.VOTdoc = VOTdoc;
			this.DSdoc = DSdoc;
			this.ARTdoc = ARTdoc;
			this.config = config;
		}
		private void setCurrency()
		{
			// The region comes from the parse culture's LCID; RegionInfo throws for a neutral
			// culture.
			RegionInfo ri = new RegionInfo( NormInfo.ParseCulture.LCID );
			this.ISOCurrencySymbol = ri.ISOCurrencySymbol;
		}

		private static IcAmount[] CreateArray( IcFld[] FieldArray )
		{
			IcAmount[] ICAmountArray = new IcAmount[FieldArray.Length];
			for( int i = 0; i < ICAmountArray.Length; i++ )
			{
				ICAmountArray[i] = new IcAmount( FieldArray[i] );
			}
			return ICAmountArray;
		}

		public static IcAmount[] Create( Field Root, String Xpath )
		{
			return CreateArray( IcFld.Create( Root, Xpath ) );
		}

		public static IcAmount[] Create( XmlNode Root, DataPool pool, String Xpath )
		{
			return CreateArray( IcFld.Create( Root, pool, Xpath ) );
		}

		/// <summary>
		/// Pairs amounts and percentages by index. Amounts beyond the end of Percentages keep their
		/// current percentage, and extra percentages are ignored.
		/// </summary>
		public static void addPercentages( IcAmount[] Amounts, IcDec[] Percentages )
		{
			for( int i = 0; i < Amounts.Length; i++ )
			{
				if( i < Percentages.Length )
				{
					Amounts[i].addPercentage( Percentages[i] );
				}
			}
		}

		public void addPercentage( IcDec Percentage )
		{
			// The clone is renamed so it carries the name Percentage whatever the source field was
			// called.
			this.percentage = Percentage.Clone();
			( (Field)this.percentage ).Rename( "Percentage" );
		}
		public static bool allOk( IcAmount[] toCheck )
		{
			// Each code is compared with the first element's. An empty array skips this loop, so
			// the result rests on IcFld.allOk alone.
			foreach( IcAmount ida in toCheck )
			{
				if( ida.ISOCurrencySymbol != toCheck[0].ISOCurrencySymbol )
				{
					return false;
				}
			}
			return IcFld.allOk( toCheck );
		}

		public static bool allOkForGroup( IcAmount[] toCheck )
		{
			foreach( IcAmount ida in toCheck )
			{
				if( ida.ISOCurrencySymbol != toCheck[0].ISOCurrencySymbol )
				{
					return false;
				}
			}
			return IcFld.allOkForGroup( toCheck );
		}

		public IcAmount Clone()
		{
			// Only the field and NormInfo are copied; the percentage and the document fields stay
			// null on the copy.
			return new IcAmount( (Field)this.field.Clone() ) { NormInfo = NormInfo.Clone() };
		}

		public IcDec Percentage
		{
			get { return this.percentage; }
			set { this.percentage = value; }
		}
		public void saveData( Field Root, String Name )
		{
			// Builds a three-column row: the amount, its currency code as an AUTO field, and the
			// percentage, which may be null.
			ArrayList al = new ArrayList();
			al.Add( this );
			al.Add( new IcFld( new Field( Root.OwnerDataPool, "ISOCurrencySymbol", this.ISOCurrencySymbol, DataState.AUTO ) ) );
			al.Add( this.Percentage );
			this.saveDataAsTable( Root, al, Name );
		}
		public IcRawAmount GetGroups( ref IcTable IcVatGroups )
		{
			// Needs the pool-based constructor's fields: totals are read from DSdoc, and the VAT
			// groups are handed back through the ref parameter and saved to DSdoc.
			IcRawAmount ira = new IcRawAmount( DSdoc, "InvoiceTotals" );
			IcVatGroups = ira.VatGroups;
			IcTable full_vatgroups = ira.Totals;

			IcVatGroups.saveData( DSdoc, "VatGroups" );
			if( full_vatgroups.State != DataState.Empty )
			{
				if( full_vatgroups[0, "VatRate"] )
				{
					full_vatgroups[0, "VatRate"].saveData( VOTdoc, "InvoiceVatRate" );
					full_vatgroups[0, "VatRate"].saveData( DSdoc, "InvoiceVatRate" );
				}
				if( full_vatgroups[0, "NetAmount"] )
				{
					full_vatgroups[0, "NetAmount"].saveData( VOTdoc, "InvoiceNetAmount" );
					full_vatgroups[0, "NetAmount"].saveData( DSdoc, "InvoiceNetAmount" );
				}
				if( full_vatgroups[0, "VatAmount"] )
				{
					full_vatgroups[0, "VatAmount"].saveData( VOTdoc, "InvoiceVatAmount" );
					full_vatgroups[0, "VatAmount"].saveData( DSdoc, "InvoiceVatAmount" );
				}
				if( full_vatgroups[0, "TotalAmount"] )
				{
					full_vatgroups[0, "TotalAmount"].saveData( VOTdoc, "InvoiceTotalAmount" );
					full_vatgroups[0, "TotalAmount"].saveData( DSdoc, "InvoiceTotalAmount" );
				}
				if( full_vatgroups[0, "Currency"] )
				{
					full_vatgroups[0, "Currency"].saveData( VOTdoc, "InvoiceCurrency" );
				}
			}
			return ira;
		}
		public void nonSpecificCurrencies()
		{
			IcFld cur_doc = new IcFld( ARTdoc, "InvoiceCurrency" );
			// An AUTO currency from ARTdoc is copied to VOTdoc, and the dollar checks below run
			// only when it is not AUTO.
			if( cur_doc.State == DataState.AUTO )
			{
				cur_doc.saveData( VOTdoc, "InvoiceCurrency" );
			}
			else
			{
				ArrayList ToleratedCurrencies = new ArrayList( new string[] {	"AUD",  "BBD", "BMD", "BND", "BSD", "BZD", "CAD", "FJD", "GYD",
											"HKD", "JMD", "KYD", "LRD", "NAD", "NZD", "SBD", "SGD", "SRD",
											"TTD", "TWD", "USD", "XCD", "ZWR" } );           //only those having $ as currency symbol

				// The text() step yields null when the setting is absent or empty. An empty
				// CurrencyDefault element therefore clears the currency below rather than reaching
				// the empty-string check.
				XmlNode defaultCurrencyNode = this.config.SelectSingleNode( "//setting[@name='CurrencyDefault']/text()" );

				string InvoiceCurrency = VOTdoc.Fields["InvoiceCurrency"].Value;
				if( InvoiceCurrency.Contains( "USD" ) || InvoiceCurrency.Contains( "$" ) )
				{
					IcRawStringList FoundAddresses = new IcRawStringList( pool );

					// Parentheses are stripped from the first address candidate before testing for
					// a leading US. For example, currency USD with address "(US) ..." is kept,
					// while a currency containing $ is always processed.
					if( !Regex.IsMatch( ( FoundAddresses.Count > 0 ? FoundAddresses.Candidates[0].Value : "" ).Replace( ")", "" ).Replace( "(", "" ), "^US" ) || InvoiceCurrency.Contains( "$" ) )
					{
						if( defaultCurrencyNode != null )
						{
							// A default outside the tolerated list leaves the found currency as it
							// is.
							if( defaultCurrencyNode.Value != "" && ToleratedCurrencies.Contains( defaultCurrencyNode.Value ) )
							{
								VOTdoc.Fields["InvoiceCurrency"].Value = defaultCurrencyNode.Value;
								VOTdoc.Fields["InvoiceCurrency"].Zone = new Rectangle( 0, 0, 0, 0 );
								VOTdoc.Fields["InvoiceCurrency"].Sources.Clear();
							}
						}
						else
						{
							VOTdoc.Fields["InvoiceCurrency"].Value = "";
							VOTdoc.Fields["InvoiceCurrency"].Zone = new Rectangle( 0, 0, 0, 0 );
							VOTdoc.Fields["InvoiceCurrency"].Sources.Clear();
						}
					}
				}
			}
		}




		public void CombineResults( IcTable IcVatGroups, String BaseCulture, Field Export )
		{
			// These cultures get no combining at all; en-CA and en-IN have their own combiners,
			// and every other culture uses Combiner.
			if( new[] { "ja-JP", "th-TH", "ko-KR", "zh-CHT", "zh-CN", "ru-RU", "vi-VN" }.Contains( BaseCulture ) )
			{
				//do nothing
			}
			else if( BaseCulture == "en-CA" )
			{
				CombinerCA calculator = new CombinerCA( this );
				calculator.CombineResults( IcVatGroups, BaseCulture, Export );
			}
			else if( BaseCulture == "en-IN" )
			{
				CombinerIN calculator = new CombinerIN( this );
				calculator.CombineResults( IcVatGroups, BaseCulture, Export );
			}
			else
			{
				Combiner calculator = new Combiner( this );
				calculator.CombineResults( IcVatGroups, BaseCulture, Export );
			}


		}
	}
}
