using System.Collections;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// A collection of commands
	/// </summary>
	public class CommandCollection : CollectionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CommandCollection()
		{
		}

		/// <summary>
		/// Add a command to the collection
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public int Add(ICommand command)
		{
			return List.Add(command);
		}

		/// <summary>
		/// Add an array of commands to the collection
		/// </summary>
		/// <param name="commands"></param>
		public void Add(ICommand[] commands)
		{
			foreach (ICommand command in commands)
			{
				Add(command);
			}
		}

		/// <summary>
		/// Add the contents of another collection to this collection.
		/// </summary>
		/// <param name="commandCollection"></param>
		public void Add(CommandCollection commandCollection)
		{
			foreach (ICommand command in commandCollection)
			{
				Add(command);
			}
		}

		/// <summary>
		/// Does the collection contain a command reference
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public bool Contains(ICommand command)
		{
			return List.Contains(command);
		}

		/// <summary>
		///  Finds the index of a particular item, or -1 if not found
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public int IndexOf(ICommand command)
		{
			return List.IndexOf(command);
		}

		/// <summary>
		/// Insert a command at a particular zero based index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="command"></param>
		public void Insert(int index, ICommand command)
		{
			List.Insert(index, command);
		}
			
		/// <summary>
		/// Removes the given command from the collection.
		/// </summary>
		/// <param name="command"></param>
		public void Remove(ICommand command)
		{
			List.Remove(command);
		}

		/// <summary>
		/// Returns the indexed command (read-only)
		/// </summary>
		public ICommand this[int index]
		{
			get
			{
				return List[index] as ICommand;
			}
		}
	}
}
