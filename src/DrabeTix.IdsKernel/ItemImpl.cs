/*
 * Wraps a native item handle in a managed IItem. Each property and action calls one NativeMethods
 * function with the handle from getHandleForPtr(), casting between managed enums or ints and the
 * native uint. The unsafe raiseOnX entry points take raw native pointers, wrap each one in a new
 * managed wrapper object, and forward it to the matching raise_OnX method, which calls the
 * subscribed handlers. Most events are plain delegates, but the verify and command-update events
 * keep their subscribers in public lists so the dispatch loop can stop at the first deciding
 * result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    [PermissionSet( SecurityAction.Assert, Name = "FullTrust" )]
    [DebuggerDisplay( "Name={Name} Luid={Luid} ClassContext.Id={ClassContext.Id}")]
    internal partial class ItemImpl : ObjectImpl, IItem
    {
        #region Luid ...
        /// <summary>
        /// The numeric identifier passes straight through in both directions, with an explicit uint
        /// cast on each side; no range check is made in managed code.
        /// </summary>
        public virtual uint Luid { get { unsafe { return (uint)NativeMethods.idsItem__getLuid( getHandleForPtr() ); } } set { unsafe { NativeMethods.idsItem__setLuid( getHandleForPtr(), (uint)value); } } }
        #endregion
        #region Color ...
        /// <summary>
        /// Color is read and written as one packed uint, and the native side owns how it is laid
        /// out. setColor sends the three components as separate arguments, each cast from int to
        /// uint. A negative component therefore wraps around, so -1 reaches native code as
        /// 4294967295.
        /// </summary>
        public virtual uint Color { get { unsafe { return (uint)NativeMethods.idsItem__getColor( getHandleForPtr() ); } } set { unsafe { NativeMethods.idsItem__setColor( getHandleForPtr(), (uint)value ); } } }
        public virtual void setColor( int Red, int Green, int Blue ) { unsafe { NativeMethods.idsItem__setColor( getHandleForPtr(), (uint)Red, (uint)Green, (uint)Blue ); } }
        #endregion
        #region BgColor ...
        /// <summary>
        /// Same pattern as Color: one packed uint for get and set, and an overload taking three int
        /// components that are each cast to uint before the call.
        /// </summary>
        public virtual uint BgColor { get { unsafe { return (uint)NativeMethods.idsItem__getBgColor( getHandleForPtr() ); } } set { unsafe { NativeMethods.idsItem__setBgColor( getHandleForPtr(), (uint)value ); } } }
        public virtual void setBgColor( int Red, int Green, int Blue ) { unsafe { NativeMethods.idsItem__setBgColor( getHandleForPtr(), (uint)Red, (uint)Green, (uint)Blue ); } }
        #endregion
        #region State ...
        /// <summary>
        /// State travels as a raw uint, so any bit pattern the native side returns is cast into
        /// StateStyles, even if it matches no named member. modifyState sends one StateStyles value
        /// plus the Set flag, leaving it to native code to apply or clear it.
        /// </summary>
        public virtual IItem.StateStyles State { get { unsafe { return (IItem.StateStyles)NativeMethods.idsItem__getState( getHandleForPtr() ); } } set { unsafe { NativeMethods.idsItem__setState( getHandleForPtr(), (uint)value ); } } }
        /// <summary>
        /// UnmanagedType.U1 marshals the bool as a single byte rather than the default four-byte
        /// Win32 BOOL, so the native parameter must be one byte wide.
        /// </summary>
        public virtual void modifyState( IItem.StateStyles State, [MarshalAs( UnmanagedType.U1 )] bool Set ) { unsafe { NativeMethods.idsItem__modifyState( getHandleForPtr(), (uint)State, Set ); } }
        #endregion
        #region Style ...
        /// <summary>
        /// Style follows the State pattern, with ItemStyles in place of StateStyles: a raw uint
        /// cast both ways, and modifyStyle passing one style value together with a one-byte Set
        /// flag.
        /// </summary>
        public virtual ItemStyles Style { get { unsafe { return (ItemStyles)NativeMethods.idsItem__getStyle( getHandleForPtr() ); } } set { unsafe { NativeMethods.idsItem__setStyle( getHandleForPtr(), (uint)value ); } } }
        public virtual void modifyStyle( ItemStyles Style, [MarshalAs( UnmanagedType.U1 )] bool Set ) { unsafe { NativeMethods.idsItem__modifyStyle( getHandleForPtr(), (uint)Style, Set ); } }
        #endregion
        #region Removable ...
        /// <summary>
        /// The getter's return and the setter's value are both marshaled as one-byte booleans,
        /// matching the modifyState convention. Persistent and Renamable below use the same shape.
        /// </summary>
        public virtual bool Removable { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__getRemovable( getHandleForPtr() ); } } [param: MarshalAs( UnmanagedType.U1 )] set { unsafe { NativeMethods.idsItem__setRemovable( getHandleForPtr(), value ); } } }
        #endregion
        #region Persistent ...
        public virtual bool Persistent { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__getPersistent( getHandleForPtr() ); } } [param: MarshalAs( UnmanagedType.U1 )] set { unsafe { NativeMethods.idsItem__setPersistent( getHandleForPtr(), value ); } } }
        #endregion
        #region Renamable ...
        public virtual bool Renamable { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__getRenamable( getHandleForPtr() ); } } [param: MarshalAs( UnmanagedType.U1 )] set { unsafe { NativeMethods.idsItem__setRenamable( getHandleForPtr(), value ); } } }
        #endregion
        #region Readonly ...
        /// <summary>
        /// Readonly has only a getter here, so managed callers can read the flag but have no setter
        /// on this class to change it.
        /// </summary>
        public virtual bool Readonly { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__getReadonly( getHandleForPtr() ); } } }
        #endregion
        #region IsNode ...
        /// <summary>
        /// IsNode forwards to the native identifyAsNode call. The result comes back as a one-byte
        /// boolean.
        /// </summary>
        public virtual bool IsNode { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__identifyAsNode( getHandleForPtr() ); } } }
        #endregion
        #region Select ...
        /// <summary>
        /// select and deselect return nothing; the resulting selection can be read back through
        /// IsSelected.
        /// </summary>
        public virtual void select() { unsafe { NativeMethods.idsItem__select( getHandleForPtr() ); } }
        public virtual void deselect() { unsafe { NativeMethods.idsItem__deselect( getHandleForPtr() ); } }
        #endregion
        #region IsSelected ...
        public virtual bool IsSelected { [return: MarshalAs( UnmanagedType.U1 )] get { unsafe { return NativeMethods.idsItem__isSelected( getHandleForPtr() ); } } }
        #endregion
        #region raiseEvent ...
        /// <summary>
        /// toIntPtr turns the managed event wrapper into the pointer the native call expects. The
        /// PropagateStyles value is cast straight to the native propagate_t, so the two enums must
        /// keep matching underlying values.
        /// </summary>
        public virtual void raiseEvent( IEvent Event, IItem.PropagateStyles propagateStyles ) { unsafe { NativeMethods.idsItem__raiseEvent( getHandleForPtr(), toIntPtr( Event ), (idskernel.Signal.propagate_t)propagateStyles ); } }
        /// <summary>
        /// The new modifier hides a base raiseEvent(IEvent) inherited from ObjectImpl. Calls
        /// through an ItemImpl reference land here and default propagation to PropagateStyles.all.
        /// </summary>
        public virtual new void raiseEvent( IEvent Event ) { raiseEvent( Event, IItem.PropagateStyles.all ); }
        #endregion
        #region raiseCommand ...
        /// <summary>
        /// The command id is cast from int to uint, so a negative id reaches native code as a large
        /// unsigned number. The hint is passed as a pointer through toIntPtr.
        /// </summary>
        public virtual void raiseCommand( int Id, IQueryHint Hint ) { unsafe { NativeMethods.idsItem__raiseCommand( getHandleForPtr(), (uint)Id, toIntPtr( Hint ) ); } }
        #endregion
        #region OnEvent ...
        /// <summary>
        /// OnEvent is a field-like event, so handlers run in subscription order when it is invoked
        /// as a multicast delegate.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnEvent OnEvent;
        /// <summary>
        /// The null check skips the call when nobody has subscribed, so a native notification with
        /// no listeners does nothing.
        /// </summary>
        protected virtual void raise_OnEvent( IItem Item, IEvent Event ) { if( OnEvent != null ) OnEvent.Invoke( Item, Event ); }
        /// <summary>
        /// raiseOnEvent is the unsafe entry point taking native pointers. It wraps the sender and
        /// the event in new ItemImpl and EventImpl objects, so handlers get a fresh sender wrapper
        /// rather than this instance.
        /// </summary>
        public unsafe void raiseOnEvent( idskernel.Item* pSender, idskernel.Event* pEvent )
        {
            raise_OnEvent(new ItemImpl(new IntPtr(pSender)), new EventImpl(new IntPtr(pEvent)));
        }
        #endregion

        #region OnRename ...
        /// <summary>
        /// OnRename, OnRemove, OnInsert, OnSelect, OnReadonly and OnVisible all share this shape: a
        /// plain event, a null-checked raise_ method, and an unsafe entry point that wraps only the
        /// sender pointer.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnRename OnRename;
        protected virtual void raise_OnRename( IItem Item ) { if( OnRename != null ) OnRename.Invoke( Item ); }
        public unsafe void raiseOnRename( idskernel.Item* pSender )
        {
            // A new ItemImpl is built around the sender pointer on every call, so two
            // notifications for the same native item reach handlers as different managed objects.
            raise_OnRename(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnRemove ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnRemove OnRemove;
        protected virtual void raise_OnRemove( IItem Item ) { if( OnRemove != null ) OnRemove.Invoke( Item ); }
        public unsafe void raiseOnRemove( idskernel.Item* pSender )
        {
            raise_OnRemove(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnInsert ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnInsert OnInsert;
        protected virtual void raise_OnInsert( IItem Item ) { if( OnInsert != null ) OnInsert.Invoke( Item ); }
        public unsafe void raiseOnInsert( idskernel.Item* pSender )
        {
            raise_OnInsert(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnSelect ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnSelect OnSelect;
        protected virtual void raise_OnSelect( IItem Item ) { if( OnSelect != null ) OnSelect.Invoke( Item ); }
        public unsafe void raiseOnSelect( idskernel.Item* pSender )
        {
            raise_OnSelect(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnReadonly ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnReadonly OnReadonly;
        protected virtual void raise_OnReadonly( IItem Item ) { if( OnReadonly != null ) OnReadonly.Invoke( Item ); }
        public unsafe void raiseOnReadonly( idskernel.Item* pSender )
        {
            raise_OnReadonly(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnVisible ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnVisible OnVisible;
        protected virtual void raise_OnVisible( IItem Item ) { if( OnVisible != null ) OnVisible.Invoke( Item ); }
        public unsafe void raiseOnVisible( idskernel.Item* pSender )
        {
            raise_OnVisible(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnValueChange ...
        /// <summary>
        /// OnValueChange hands its handlers an IParam built from a native Param pointer instead of
        /// an IItem.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnValueChange OnValueChange;
        protected virtual void raise_OnValueChange( IParam Param ) { if( OnValueChange != null ) OnValueChange.Invoke( Param ); }
        public unsafe void raiseOnValueChange( idskernel.Param* pSender )
        {
            raise_OnValueChange(new ParamImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnValueVerify ...
        /// <summary>
        /// The list is public and holds subscribers in the order they were added. That order
        /// decides which verifier runs first and so which one can veto the rest.
        /// </summary>
        public List<DrabeTix.IdsKernel.EventHandler.IItem.OnValueVerify> EventHandlersOnValueVerify = new List<DrabeTix.IdsKernel.EventHandler.IItem.OnValueVerify>();
        /// <summary>
        /// Custom add and remove accessors write to the list directly. Adding the same delegate
        /// twice stores it twice, and each remove takes out only the first matching entry.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnValueVerify OnValueVerify { add { EventHandlersOnValueVerify.Add( value ); } remove { EventHandlersOnValueVerify.Remove( value ); } }
        /// <summary>false indicates NOT OK or discard the new set value</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool raise_OnValueVerify( IParam Param )
        {
            // The loop stops at the first handler that returns false, and later handlers are not
            // called. For handlers A (true), B (false) and C, C never runs and the result is
            // false. With no subscribers the loop does not run and the method returns true, so the
            // value is accepted by default.
            foreach( var eventHandler in EventHandlersOnValueVerify )
                if(! eventHandler.Invoke( Param ) )
                    return false; // false indicates NOT OK or discard the new set value
            return true;
        }
        /// <summary>false indicates NOT OK or discard the new set value</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnValueVerify( idskernel.Param* pSender )
        {
            // The native Param pointer is wrapped in a new ParamImpl before the veto loop runs.
            // The bool result is marshaled back as one byte.
            return raise_OnValueVerify( new ParamImpl( new IntPtr( pSender ) ) );
        }
        #endregion

        #region OnCommand ...
        /// <summary>
        /// OnCommand is a plain multicast delegate returning bool. When several handlers are
        /// subscribed, Invoke calls all of them but returns only the last handler's result.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnCommand OnCommand;
        /// <summary>
        /// With no subscribers, raise_OnCommand returns false, the same value the raiseOnCommand
        /// summary gives for a command with no implementation.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        protected virtual bool raise_OnCommand( IItem Item, int Id, IQueryHint Hint ) { if( OnCommand != null ) return OnCommand.Invoke( Item, Id, Hint ); else return false; }
        #endregion

        #region OnCommandUpdate ...
        /// <summary>
        /// Like the verify list, this list is public and holds subscribers in the order they were
        /// added, with duplicates allowed.
        /// </summary>
        public List<DrabeTix.IdsKernel.EventHandler.IItem.OnCommandUpdate> EventHandlersOnCommandUpdate = new List<DrabeTix.IdsKernel.EventHandler.IItem.OnCommandUpdate>();
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnCommandUpdate OnCommandUpdate { add { EventHandlersOnCommandUpdate.Add( value ); } remove { EventHandlersOnCommandUpdate.Remove( value ); } }
        /// <summary>true indicates command supported</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool raise_OnCommandUpdate( IItem Item, ICmdUI CmdUI, IQueryHint Hint )
        {
            // This is the reverse of the verify loop: the first handler returning true ends the
            // loop with true. For handlers A (false) and B (true), the result is true and any
            // handler after B is skipped. An empty list returns false, so the command counts as
            // unsupported.
            foreach( var eventHandler in EventHandlersOnCommandUpdate )
                if( eventHandler.Invoke( Item, CmdUI, Hint ) )
                    return true; // true indicates command supported
            return false;
        }
        /// <summary>true indicates command supported</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnCommandUpdate( idskernel.Item* pSender, idskernel.CmdUI* pArg1, idskernel.QueryHint* pArg2 )
        {
            // All three native pointers are wrapped as new ItemImpl, CmdUIImpl and QueryHintImpl
            // objects before dispatch.
            return raise_OnCommandUpdate( new ItemImpl( new IntPtr( pSender ) ), new CmdUIImpl( new IntPtr( pArg1 ) ), new QueryHintImpl( new IntPtr( pArg2 ) ) );
        }
        #endregion

        #region OnContextMenu ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnContextMenu OnContextMenu;
        protected virtual void raise_OnContextMenu( IItem Item, IMenu Menu ) { if( OnContextMenu != null ) OnContextMenu.Invoke( Item, Menu ); }
        public unsafe void raiseOnContextMenu( idskernel.Item* pSender, idskernel.Menu* pMenu )
        {
            // The sender and the menu pointer are wrapped in new ItemImpl and MenuImpl objects.
            // Handlers receive the MenuImpl as an IMenu.
            raise_OnContextMenu(new ItemImpl(new IntPtr(pSender)),new MenuImpl(new IntPtr(pMenu)));
        }
        #endregion

        #region OnQueryFileFilter ...
        /// <summary>
        /// The file-filter event passes the Param sender together with a string vector and a hint,
        /// each wrapped from its native pointer.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnQueryFileFilter OnQueryFileFilter;
        protected virtual void raise_OnQueryFileFilter( IParam Param, IStringVector Vector, IQueryHint Hint ) { if( OnQueryFileFilter != null ) OnQueryFileFilter.Invoke( Param, Vector, Hint ); }
        public unsafe void raiseOnQueryFileFilter( idskernel.Param* pSender, idskernel.StringVector* pVector, idskernel.QueryHint* pHint )
        {
            raise_OnQueryFileFilter(new ParamImpl(new IntPtr(pSender)),new StringVectorImpl(new IntPtr(pVector)),new QueryHintImpl(new IntPtr(pHint)));
        }
        #endregion

        #region OnQueryTagList ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnQueryTagList OnQueryTagList;
        /// <summary>
        /// Display and Value arrive as two separate StringVectorImpl wrappers around two distinct
        /// native pointers. raise_OnQueryTagList passes them to handlers in that order.
        /// </summary>
        protected virtual void raise_OnQueryTagList( IParam Param, IStringVector Display, IStringVector Value ) { if( OnQueryTagList != null ) OnQueryTagList.Invoke( Param, Display, Value ); }
        public unsafe void raiseOnQueryTagList( idskernel.Param* pSender, idskernel.StringVector* pDisplay, idskernel.StringVector* pValue )
        {
            raise_OnQueryTagList(new ParamImpl(new IntPtr(pSender)),new StringVectorImpl(new IntPtr(pDisplay)),new StringVectorImpl(new IntPtr(pValue)));
        }
        #endregion

        #region OnChildEvent ...
        /// <summary>
        /// The OnChild events below copy the item events above one for one, with the same sender
        /// wrapping, the same null-checked raise_ methods, and the same list-based loops where a
        /// result is combined.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildEvent OnChildEvent;
        protected virtual void raise_OnChildEvent( IItem Item, IEvent Event ) { if( OnChildEvent != null ) OnChildEvent.Invoke( Item, Event ); }
        public unsafe void raiseOnChildEvent( idskernel.Item* pSender, idskernel.Event* pEvent )
        {
            raise_OnChildEvent(new ItemImpl(new IntPtr(pSender)),new EventImpl(new IntPtr(pEvent)));
        }
        #endregion

        #region OnChildRename ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildRename OnChildRename;
        protected virtual void raise_OnChildRename( IItem Item ) { if( OnChildRename != null ) OnChildRename.Invoke( Item ); }
        public unsafe void raiseOnChildRename( idskernel.Item* pSender )
        {
            raise_OnChildRename(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildRemove ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildRemove OnChildRemove;
        protected virtual void raise_OnChildRemove( IItem Item ) { if( OnChildRemove != null ) OnChildRemove.Invoke( Item ); }
        public unsafe void raiseOnChildRemove( idskernel.Item* pSender )
        {
            raise_OnChildRemove(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildInsert ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildInsert OnChildInsert;
        protected virtual void raise_OnChildInsert( IItem Item ) { if( OnChildInsert != null ) OnChildInsert.Invoke( Item ); }
        public unsafe void raiseOnChildInsert( idskernel.Item* pSender )
        {
            raise_OnChildInsert(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildSelect ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildSelect OnChildSelect;
        protected virtual void raise_OnChildSelect( IItem Item ) { if( OnChildSelect != null ) OnChildSelect.Invoke( Item ); }
        public unsafe void raiseOnChildSelect( idskernel.Item* pSender )
        {
            raise_OnChildSelect(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildReadonly ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildReadonly OnChildReadonly;
        protected virtual void raise_OnChildReadonly( IItem Item ) { if( OnChildReadonly != null ) OnChildReadonly.Invoke( Item ); }
        public unsafe void raiseOnChildReadonly( idskernel.Item* pSender )
        {
            raise_OnChildReadonly(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildVisible ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildVisible OnChildVisible;
        protected virtual void raise_OnChildVisible( IItem Item ) { if( OnChildVisible != null ) OnChildVisible.Invoke( Item ); }
        public unsafe void raiseOnChildVisible( idskernel.Item* pSender )
        {
            raise_OnChildVisible(new ItemImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildValueChange ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueChange OnChildValueChange;
        /// <summary>
        /// Like OnValueChange, this passes a ParamImpl built from the native Param pointer rather
        /// than an item wrapper.
        /// </summary>
        protected virtual void raise_OnChildValueChange( IParam Param ) { if( OnChildValueChange != null ) OnChildValueChange.Invoke( Param ); }
        public unsafe void raiseOnChildValueChange( idskernel.Param* pSender )
        {
            raise_OnChildValueChange(new ParamImpl(new IntPtr(pSender)));
        }
        #endregion

        #region OnChildValueVerify ...
        /// <summary>
        /// This is the separate subscriber list for child value verification. It is kept apart from
        /// EventHandlersOnValueVerify, so the two sets of verifiers never run together.
        /// </summary>
        public List<DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueVerify> EventHandlersOnChildValueVerify = new List<DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueVerify>();
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueVerify OnChildValueVerify { add { EventHandlersOnChildValueVerify.Add( value ); } remove { EventHandlersOnChildValueVerify.Remove( value ); } }
        /// <summary>false indicates NOT OK or discard the new set value</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool raise_OnChildValueVerify( IParam Param )
        {
            // The first handler returning false vetoes the value and stops the loop. An empty list
            // returns true and accepts it.
            foreach( var eventHandler in EventHandlersOnChildValueVerify )
                if(! eventHandler.Invoke( Param ) )
                    return false; // false indicates NOT OK or discard the new set value
            return true;
        }
        /// <summary>false indicates NOT OK or discard the new set value</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnChildValueVerify( idskernel.Param* pSender )
        {
            // The native Param pointer is wrapped in a new ParamImpl. The one-byte bool result
            // goes back to native code as the veto decision.
            return raise_OnChildValueVerify( new ParamImpl( new IntPtr( pSender ) ) );
        }
        #endregion

        #region OnChildCommand ...
        /// <summary>
        /// OnChildCommand is a plain delegate like OnCommand. With more than one subscriber, only
        /// the last handler's return value counts.
        /// </summary>
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommand OnChildCommand;
        /// <summary>
        /// raise_OnChildCommand returns false when nothing is subscribed.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        protected virtual bool raise_OnChildCommand( IItem Item, int Id, IQueryHint Hint ) { if( OnChildCommand != null ) return OnChildCommand.Invoke( Item, Id, Hint ); else return false; }
        #endregion

        #region OnChildCommandUpdate ...
        /// <summary>
        /// This is the separate public list for child command-update handlers, kept in subscription
        /// order.
        /// </summary>
        public List<DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommandUpdate> EventHandlersOnChildCommandUpdate = new List<DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommandUpdate>();
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommandUpdate OnChildCommandUpdate { add { EventHandlersOnChildCommandUpdate.Add( value ); } remove { EventHandlersOnChildCommandUpdate.Remove( value ); } }
        /// <summary>true indicates command supported</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool raise_OnChildCommandUpdate( IItem Item, ICmdUI CmdUI, IQueryHint Hint )
        {
            // The first handler returning true marks the command as supported and skips the rest.
            // With no handlers, the result is false.
            foreach( var eventHandler in EventHandlersOnChildCommandUpdate )
                if( eventHandler.Invoke( Item, CmdUI, Hint ) )
                    return true; // true indicates command supported
            return false;
        }
        /// <summary>true indicates command supported</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnChildCommandUpdate( idskernel.Item* pSender, idskernel.CmdUI* pArg1, idskernel.QueryHint* pArg2 )
        {
            // The sender, CmdUI and hint pointers are each wrapped in new managed objects before
            // the OR-style loop runs.
            return raise_OnChildCommandUpdate( new ItemImpl( new IntPtr( pSender ) ), new CmdUIImpl( new IntPtr( pArg1 ) ), new QueryHintImpl( new IntPtr( pArg2 ) ) );
        }
        #endregion

        #region OnChildContextMenu ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildContextMenu OnChildContextMenu;
        protected virtual void raise_OnChildContextMenu( IItem Item, IMenu Menu ) { if( OnChildContextMenu != null ) OnChildContextMenu.Invoke( Item, Menu ); }
        public unsafe void raiseOnChildContextMenu( idskernel.Item* pSender, idskernel.Menu* pMenu )
        {
            // As with OnContextMenu, the sender and menu pointers are wrapped in new ItemImpl and
            // MenuImpl objects for the handlers.
            raise_OnChildContextMenu(new ItemImpl(new IntPtr(pSender)),new MenuImpl(new IntPtr(pMenu)));
        }
        #endregion

        #region OnChildQueryFileFilter ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildQueryFileFilter OnChildQueryFileFilter;
        protected virtual void raise_OnChildQueryFileFilter( IParam Param, IStringVector Vector, IQueryHint Hint ) { if( OnChildQueryFileFilter != null ) OnChildQueryFileFilter.Invoke( Param, Vector, Hint ); }
        public unsafe void raiseOnChildQueryFileFilter( idskernel.Param* pSender, idskernel.StringVector* pVector, idskernel.QueryHint* pHint )
        {
            // The same wrapping as raiseOnQueryFileFilter: a ParamImpl, a StringVectorImpl and a
            // QueryHintImpl, each built around its own native pointer.
            raise_OnChildQueryFileFilter(new ParamImpl(new IntPtr(pSender)),new StringVectorImpl(new IntPtr(pVector)),new QueryHintImpl(new IntPtr(pHint)));
        }
        #endregion

        #region OnChildQueryTagList ...
        public virtual event DrabeTix.IdsKernel.EventHandler.IItem.OnChildQueryTagList OnChildQueryTagList;
        protected virtual void raise_OnChildQueryTagList( IParam Param, IStringVector Display, IStringVector Value ) { if( OnChildQueryTagList != null ) OnChildQueryTagList.Invoke( Param, Display, Value ); }
        public unsafe void raiseOnChildQueryTagList( idskernel.Param* pSender, idskernel.StringVector* pDisplay, idskernel.StringVector* pValue )
        {
            // Two separate StringVectorImpl wrappers carry the display and value vectors to the
            // child tag-list handlers.
            raise_OnChildQueryTagList(new ParamImpl(new IntPtr(pSender)),new StringVectorImpl(new IntPtr(pDisplay)),new StringVectorImpl(new IntPtr(pValue)));
        }
        #endregion

        /// <summary>false indicates command not implemented</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnCommand( idskernel.Item* Item, int Id, idskernel.QueryHint* Hint )
        {
            // The command id passes through as an int while the item and hint pointers are
            // wrapped. The bool that raise_OnCommand produces is marshaled back as one byte.
            return raise_OnCommand( new ItemImpl( new IntPtr( Item ) ), Id, new QueryHintImpl( new IntPtr( Hint ) ) );
        }

        /// <summary>false indicates command not implemented</summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public unsafe bool raiseOnChildCommand( idskernel.Item* Item, int Id, idskernel.QueryHint* Hint )
        {
            // This mirrors raiseOnCommand but routes to OnChildCommand subscribers. It still
            // yields false when none are attached.
            return raise_OnChildCommand( new ItemImpl( new IntPtr( Item ) ), Id, new QueryHintImpl( new IntPtr( Hint ) ) );
        }

        /// <summary>
        /// The parameterless constructor does no work of its own. The wrappers built in the raise
        /// methods use the constructor that takes an IntPtr.
        /// </summary>
        public ItemImpl()
        {
        }
    }
}
