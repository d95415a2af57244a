/*
 * Describes an option by id, text, value, type and source, with flags for persistence,
 * availability and restart, and names its form by class and assembly. Also declares the contract
 * for the form that shows options, with a title and an insert position.
 */
using System;

namespace AlraVia.Cafe.Options
{
	public interface IOption
	{
		string			Id { get;}
		string			Text { get;}
		object			Value { get; set; }
		OptionSource	Source { get; }
		Type			Type { get;}
		bool			Persistent { get; }
		bool			Available { get; }
		bool			RestartRequired { get; }
		string			FormClassName { get; }
		string			FormAssemblyName {	get; }

	}

	/// <summary>
	/// Interface for an Option Form.
	/// </summary>
	public interface IOptionForm
	{
		void UpdateView();
		void UpdateOptions();
		string Title {get;}
		int InsertPosition { get;}
	};

	/// <summary>
	/// Unknown is the zero default value.
	/// </summary>
	public enum OptionSource
	{
		Unknown,
		UserSettings,
		Configuration
	}

}
