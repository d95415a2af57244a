/*
 * Extends ColumnDescription with optional ACT, cut and normalization operators and a tab order,
 * which ColumnInfoComparer sorts by before the name. LoadCutModel needs CutOperator set first, as
 * the four-argument constructor does.
 */
using ZENRATOR;
using ZENRATOR.Table;

namespace Bob
{
	/// <summary>
	/// Meta data specific to the columns of tables   
	/// </summary>
	public class ColumnInfo : ColumnDescription
	{
		public ColumnInfo( string name, TableItemType type, ZENRATOR.Table.TableParams parameters )
			: base( name, type, parameters )
		{
		}

		public ColumnInfo( string name, TableItemType type, ZENRATOR.Table.TableParams parameters, ZENRATOR_Cut_Op cutOperator )
			: this( name, type, parameters )
		{
			CutOperator = cutOperator;
		}

		public ZENRATOR_ACT_Op ActOperator
		{
			get;
			set;
		}

		public ZENRATOR_Cut_Op CutOperator
		{
			get;
			set;
		}

		public ZENRATOR_Normalization_Op NormalizationOperator
		{
			get;
			set;
		}

		public int TabOrder
		{
			get;
			set;
		}

		public void LoadCutModel( string layout )
		{
			// Without a cut operator the call does nothing and Cut keeps its current value.
			if ( CutOperator != null )
				Cut = CutOperator.Deserialize( layout );
		}
	}
}
