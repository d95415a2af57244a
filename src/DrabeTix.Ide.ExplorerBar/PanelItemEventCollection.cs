/*
 * Typed list of click-handler records built on CollectionBase; it keeps insertion order and does
 * not reject duplicates. ExplorerBar adds one record per item, removes a single record by panel
 * and item key when an item is removed, and removes every record of a panel when the panel is
 * removed.
 */
using System;
using System.Collections;

namespace DrabeTix.Ide.ExplorerBar
{
	internal class PanelItemEventCollection : CollectionBase
	{
		/// <summary>
		/// Null records are rejected with ArgumentNullException, so OnItemClick never meets a null
		/// entry.
		/// </summary>
		public virtual void Add( PanelItemEvent item )
		{
			if ( item == null )
			{
				throw new ArgumentNullException( "collection" );
			}

			this.List.Add( item );
		}

		public virtual void Add( PanelItemEventCollection collection )
		{
			if ( collection == null )
			{
				throw new ArgumentNullException( "collection" );
			}

			foreach( PanelItemEvent item in collection )
			{
				this.List.Add( item );
			}
		}

		public virtual PanelItemEvent this[ int Index ]
		{
			get
			{
				return ( PanelItemEvent) this.List[ Index ];
			}
		}

		public virtual void Remove( PanelItemEvent item )
		{
			this.List.Remove( item );
		}

		/// <summary>
		/// Removes only the first record that matches both keys; any later duplicates for the same
		/// pair stay in the list.
		/// </summary>
		public virtual void Remove( string panel, string key )
		{
			PanelItemEvent itemToRemove = null;
			foreach( PanelItemEvent item in List )
			{
				if ( ( item.Panel == panel ) && ( item.Item == key ) )
				{
					itemToRemove = item;
					break;
				}
			}
			if ( itemToRemove != null )
			{
				List.Remove( itemToRemove );
			}
		}

		/// <summary>
		/// Matches are gathered into a second collection first because removing from List while
		/// enumerating it would make the enumerator throw.
		/// </summary>
		public virtual void Remove( string panel )
		{
			PanelItemEventCollection removeItems = new PanelItemEventCollection();
			foreach( PanelItemEvent item in List )
			{
				if ( ( item.Panel == panel ) )
				{
					removeItems.Add( item );
				}
			}
			foreach( PanelItemEvent item in removeItems )
			{
				List.Remove( item );
			}
		}
	}

}
