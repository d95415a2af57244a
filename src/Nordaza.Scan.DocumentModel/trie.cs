/*
 * Delegate types for selection, focus and document property notifications. All of them pass only
 * the sender, except the document change delegate, which also passes the affected documents.
 */
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace Nordaza.Scan.DocumentModel {
	public delegate void DocPropertyChangeEventhandler(object sender);
	public delegate void DocSelectionChangeEventHandler(object sender);
	public delegate void DocumentChangeEventHandler(object sender, IDocument[] documents);
	public delegate void FocusChangeEventHandler(object sender);
}
