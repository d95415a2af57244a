/*
 * Kinds of change an undo transaction records against one stream.
 */
using System;

namespace Nordaza.Scan.DocumentModel
{
	public enum Action
	{
		Create,
		Update,
		Delete
	}
}
