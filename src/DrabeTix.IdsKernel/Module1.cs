/*
 * Connects native kernel structures to managed wrappers. Item event callbacks receive a pointer 24
 * bytes into an ItemInterfaceHolder and step back to the holder. They resolve the managed ItemImpl
 * through the handle at offset 20 with ctr, and forward the event only when one is found. The cr*
 * lookups resolve other interfaces the same way, after eor finds the holder for an object and
 * interface id. The remaining helpers read and build raw memory for a two-form string layout and a
 * node-based sorted container whose 24-byte nodes are allocated by cpf, initialised by cov and
 * freed recursively by cow; fields are addressed by fixed byte offsets, so these helpers must
 * agree with the native layout.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DrabeTix.IdsKernel;
using DrabeTix.IdsKernel.Exceptions;

internal partial class Module1
{
	internal unsafe static char* ckx(char* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Returns the character data of the string object at b. When the unsigned 32-bit value 20
	/// bytes in is at least 8, the first field holds a pointer to the characters and that pointer
	/// is returned; otherwise the characters sit inline at b itself. Example: a value of 7 returns
	/// b, and a value of 8 returns *(char**)b.
	/// </summary>
	internal unsafe static char* cky(std.ep* b)
	{
		int onHeap;
		char* result = (char*)b;
		onHeap = ((8u <= *(uint*)((nuint)b + (nuint)20u)) ? 1 : 0);
		if (onHeap != 0)
		{
			result = *(char**)b;
		}
		return result;
	}

	/// <summary>
	/// Same selection as cky for the other string type, so both types must keep the same field
	/// offsets.
	/// </summary>
	internal unsafe static char* ckz(std.bf* b)
	{
		int onHeap;
		char* result = (char*)b;
		onHeap = ((8u <= *(uint*)((nuint)b + (nuint)20u)) ? 1 : 0);
		if (onHeap != 0)
		{
			result = *(char**)b;
		}
		return result;
	}

	internal unsafe static void cla(std.ep._Bxty* b)
	{
	}

	internal unsafe static void clb(std.ep* b)
	{
	}

	internal unsafe static void clc(std.er* b)
	{
	}

	internal unsafe static void cld(std._Container_base0* b)
	{
	}

	/// <summary>
	/// Reports only the test that cky and ckz use to choose pointer versus inline storage: true
	/// when the value at offset 20 is 8 or more.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cle(std.ep* b)
	{
		int onHeap;
		onHeap = ((8u <= *(uint*)((nuint)b + (nuint)20u)) ? 1 : 0);
		return (byte)onHeap > 0;
	}

	internal unsafe static std.es* clf(std.er* b)
	{
		return (std.es*)b;
	}

	internal unsafe static std.es* clg(std.bf* b)
	{
		return (std.es*)b;
	}

	internal unsafe static void clh(char** _Obj)
	{
	}

	/// <summary>
	/// Copies one 2-byte char from _Right into _Left.
	/// </summary>
	internal unsafe static void cll(char* _Left, char* _Right)
	{
		*(short*)_Left = *(short*)_Right;
	}

	/// <summary>
	/// The managed object is reached through the handle stored 20 bytes into the holder, which ctr
	/// resolves before the cast to ObjectImpl.
	/// </summary>
	internal unsafe static ObjectImpl clt(ObjectInterfaceHolder* b)
	{
		return (ObjectImpl)ctr((hi*)((byte*)b + 20));
	}

	/// <summary>
	/// Each callback in this group receives a pointer 24 bytes into an ItemInterfaceHolder and
	/// steps back to the holder. It forwards to the matching raise method only when cna returns a
	/// non-null ItemImpl; otherwise the event is dropped silently.
	/// </summary>
	internal unsafe static void cly(ItemInterfaceHolder* b, idskernel.Item* pSender, idskernel.Event* pEvent)
	{
		ItemImpl itemImpl;
		// The 24-byte back step must match where the native side places the callback part inside
		// the holder; a different offset would make cna read the handle from the wrong place.
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnEvent(pSender, pEvent);
		}
	}

	internal unsafe static void clz(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnRemove(pSender);
		}
	}

	internal unsafe static void cma(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnInsert(pSender);
		}
	}

	internal unsafe static void cmb(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnSelect(pSender);
		}
	}

	internal unsafe static void cmc(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnRename(pSender);
		}
	}

	internal unsafe static void cmd(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnReadonly(pSender);
		}
	}

	internal unsafe static void cme(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnVisible(pSender);
		}
	}

	internal unsafe static void cmf(ItemInterfaceHolder* b, idskernel.Item* pSender, idskernel.Menu* pMenu)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnContextMenu(pSender, pMenu);
		}
	}

	/// <summary>
	/// When no ItemImpl is found, the command is reported as not handled by returning false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmg(ItemInterfaceHolder* b, idskernel.Item* pSender, uint id, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			// The unsigned id is reinterpreted as int, so ids above int.MaxValue arrive negative;
			// for example 0x80000000 becomes -2147483648.
			return itemImpl.raiseOnCommand(pSender, (int)id, pHint);
		}
		return false;
	}

	/// <summary>
	/// Like cmg, this returns false when there is no ItemImpl.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmh(ItemInterfaceHolder* b, idskernel.Item* pSender, idskernel.CmdUI* pCmdUI, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			return itemImpl.raiseOnCommandUpdate(pSender, pCmdUI, pHint);
		}
		return false;
	}

	internal unsafe static void cmi(ItemInterfaceHolder* b, idskernel.Param* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnValueChange(pSender);
		}
	}

	/// <summary>
	/// Verification defaults to true when no ItemImpl exists, so the value is accepted rather than
	/// rejected.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmj(ItemInterfaceHolder* b, idskernel.Param* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			return itemImpl.raiseOnValueVerify(pSender);
		}
		return true;
	}

	internal unsafe static void cmk(ItemInterfaceHolder* b, idskernel.Param* pSender, idskernel.StringVector* pVector, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnQueryFileFilter(pSender, pVector, pHint);
		}
	}

	internal unsafe static void cml(ItemInterfaceHolder* b, idskernel.Param* pSender, idskernel.StringVector* pDisplay, idskernel.StringVector* pValue)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnQueryTagList(pSender, pDisplay, pValue);
		}
	}

	/// <summary>
	/// The callbacks from here on follow the same pattern but forward to the raiseOnChild methods.
	/// </summary>
	internal unsafe static void cmm(ItemInterfaceHolder* b, idskernel.Item* pSender, idskernel.Event* pEvent)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildEvent(pSender, pEvent);
		}
	}

	internal unsafe static void cmn(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildRemove(pSender);
		}
	}

	internal unsafe static void cmo(ItemInterfaceHolder* b, idskernel.Item* pSender)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildInsert(pSender);
		}
	}

	internal unsafe static void cmp(ItemInterfaceHolder* b, idskernel.Item* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildRename(pChild);
		}
	}

	internal unsafe static void cmq(ItemInterfaceHolder* b, idskernel.Item* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildSelect(pChild);
		}
	}

	internal unsafe static void cmr(ItemInterfaceHolder* b, idskernel.Item* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildReadonly(pChild);
		}
	}

	internal unsafe static void cms(ItemInterfaceHolder* b, idskernel.Item* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildVisible(pChild);
		}
	}

	internal unsafe static void cmt(ItemInterfaceHolder* b, idskernel.Param* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildValueChange(pChild);
		}
	}

	/// <summary>
	/// Like cmj, a missing ItemImpl accepts the child value by returning true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmu(ItemInterfaceHolder* b, idskernel.Param* pChild)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			return itemImpl.raiseOnChildValueVerify(pChild);
		}
		return true;
	}

	internal unsafe static void cmv(ItemInterfaceHolder* b, idskernel.Item* pChild, idskernel.Menu* pMenu)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildContextMenu(pChild, pMenu);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmw(ItemInterfaceHolder* b, idskernel.Item* pSender, idskernel.CmdUI* pCmdUI, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			return itemImpl.raiseOnChildCommandUpdate(pSender, pCmdUI, pHint);
		}
		return false;
	}

	/// <summary>
	/// As in cmg, the id is reinterpreted as int and a missing ItemImpl yields false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cmx(ItemInterfaceHolder* b, idskernel.Item* pSender, uint id, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			return itemImpl.raiseOnChildCommand(pSender, (int)id, pHint);
		}
		return false;
	}

	internal unsafe static void cmy(ItemInterfaceHolder* b, idskernel.Param* pChild, idskernel.StringVector* pVector, idskernel.QueryHint* pHint)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildQueryFileFilter(pChild, pVector, pHint);
		}
	}

	internal unsafe static void cmz(ItemInterfaceHolder* b, idskernel.Param* pChild, idskernel.StringVector* pDisplay, idskernel.StringVector* pValue)
	{
		ItemImpl itemImpl;
		itemImpl = cna((ItemInterfaceHolder*)((byte*)b - 24));
		if (itemImpl != null)
		{
			itemImpl.raiseOnChildQueryTagList(pChild, pDisplay, pValue);
		}
	}

	/// <summary>
	/// Resolves the managed ItemImpl from the handle 20 bytes into the holder; the callbacks above
	/// test this result for null before forwarding.
	/// </summary>
	internal unsafe static ItemImpl cna(ItemInterfaceHolder* b)
	{
		return (ItemImpl)ctr((hi*)((byte*)b + 20));
	}

	/// <summary>
	/// Treats the node holder as an item holder and passes it to clx, so NodeInterfaceHolder must
	/// start with the ItemInterfaceHolder layout.
	/// </summary>
	internal unsafe static void cnd(NodeInterfaceHolder* b)
	{
		clx((ItemInterfaceHolder*)b);
	}

	/// <summary>
	/// Same handle lookup as cna, but cast to NodeImpl.
	/// </summary>
	internal unsafe static NodeImpl cne(NodeInterfaceHolder* b)
	{
		return (NodeImpl)ctr((hi*)((byte*)b + 20));
	}

	/// <summary>
	/// Follows the node pointer held in the iterator's first field and returns the address 16 bytes
	/// into that node, where the node's stored value begins; cnp and cnw do the same for their
	/// iterator types.
	/// </summary>
	internal unsafe static std.fa* cnf(std.ez* b)
	{
		return (std.fa*)(*(byte**)b + 16);
	}

	/// <summary>
	/// Zeroes both 32-bit fields, then stores the sentinel node from cov in the first one, so the
	/// container starts with a fresh sentinel and a count of 0 at offset 4.
	/// </summary>
	internal unsafe static std.ey* cnh(std.ey* b)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)b = (int)cov((std.fg*)b);
		return b;
	}

	/// <summary>
	/// The container is empty exactly when the count at offset 4 is zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cnj(std.fb* b)
	{
		return (*(int*)((byte*)b + 4) == 0) ? true : false;
	}

	/// <summary>
	/// Releases the container's storage through coq, passing the same pointer as both container and
	/// allocator.
	/// </summary>
	internal unsafe static void cnl(std.fb* b)
	{
		coq((std.fd*)b, (std.fg*)b);
	}

	/// <summary>
	/// The iterator constructors cnm, cnn, cnq and coe store only the node address, as a 32-bit
	/// value in the first field; the list argument is not kept.
	/// </summary>
	internal unsafe static std.ez* cnm(std.ez* b, std.fc* _Pnode, std.fd* _Plist)
	{
		*(int*)b = (int)_Pnode;
		return b;
	}

	internal unsafe static std.fe* cnn(std.fe* b, std.fc* _Pnode, std.fd* _Plist)
	{
		*(int*)b = (int)_Pnode;
		return b;
	}

	internal unsafe static std.fa* cno(std.fa* b)
	{
		return b;
	}

	internal unsafe static std.fa* cnp(std.ez* b)
	{
		return (std.fa*)(*(byte**)b + 16);
	}

	internal unsafe static std.eu* cnq(std.eu* b, std.fc* _Pnode, std.fd* _Plist)
	{
		*(int*)b = (int)_Pnode;
		return b;
	}

	internal unsafe static std.fd* cnr(std.fb* b)
	{
		return (std.fd*)b;
	}

	internal unsafe static std.fg* cns(std.fb* b)
	{
		return (std.fg*)b;
	}

	/// <summary>
	/// Returns the element count stored 4 bytes in.
	/// </summary>
	internal unsafe static uint cnu(std.fb* b)
	{
		return *(uint*)((byte*)b + 4);
	}

	/// <summary>
	/// Same initialisation as cnh; the comparator argument is not read.
	/// </summary>
	internal unsafe static std.fb* cnv(std.fb* b, std.fh* _Parg)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)b = (int)cov((std.fg*)b);
		return b;
	}

	internal unsafe static std.fa* cnw(std.fe* b)
	{
		return (std.fa*)(*(byte**)b + 16);
	}

	/// <summary>
	/// Two iterators differ when they hold different node addresses; cny returns the opposite
	/// result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cnx(std.eu* b, std.eu* _Right)
	{
		return *(int*)b != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cny(std.eu* b, std.eu* _Right)
	{
		return *(int*)b == *(int*)_Right;
	}

	internal unsafe static std.fg* coa(std.fi* b)
	{
		return (std.fg*)b;
	}

	internal unsafe static std.fd* fau(std.fb* b)
	{
		return (std.fd*)b;
	}

	/// <summary>
	/// Stores a fresh sentinel node from cov in the first field and leaves the count unchanged.
	/// </summary>
	internal unsafe static void cob(std.fb* b)
	{
		*(int*)b = (int)cov((std.fg*)b);
	}

	/// <summary>
	/// Clears the container. It erases every node below the sentinel, starting from the link at
	/// sentinel offset 4, then points all three sentinel links back at the sentinel and sets the
	/// count to 0. The sentinel itself is kept for reuse.
	/// </summary>
	internal unsafe static void coc(std.fb* b)
	{
		std.fc* ptr = *(std.fc**)b;
		// The subtree must be erased before the links are reset, because the reset overwrites the
		// only reference to it.
		cow((std.fd*)b, (std.fg*)b, *(std.fc**)((byte*)ptr + 4));
		*(int*)((byte*)ptr + 4) = (int)ptr;
		*(int*)ptr = (int)ptr;
		*(int*)((byte*)ptr + 8) = (int)ptr;
		*(int*)((byte*)b + 4) = 0;
	}

	internal unsafe static std.fj* coe(std.fj* b, std.fc* _Pnode, std.fd* _Plist)
	{
		*(int*)b = (int)_Pnode;
		return b;
	}

	internal unsafe static void cof(std.fd* b, std.fc* _Ptr)
	{
	}

	internal unsafe static ObjectInterfaceHolder** com(ObjectInterfaceHolder** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.eu* cop(std.eu* b)
	{
		return b;
	}

	internal unsafe static std.fa* cor(std.fa* b)
	{
		return b;
	}

	internal unsafe static std.fd* cos(std.fd* b)
	{
		return b;
	}

	/// <summary>
	/// Only zeroes two fields; the copy taken from _Val2 has no effect on the result.
	/// </summary>
	internal unsafe static std.fm* cot(std.fm* b, std._One_then_variadic_args_t __unnamed000, std.fh* _Val1, std._Zero_then_variadic_args_t* _Val2)
	{
		std._Zero_then_variadic_args_t zero = *_Val2;
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static std.fd* cou(std.fd* b)
	{
		return b;
	}

	/// <summary>
	/// Allocates one 24-byte node and makes it a sentinel: the links at offsets 0, 4 and 8 point to
	/// the node itself, and the flag bytes at 12 and 13 are set to 1. The flag at offset 13 is what
	/// cow and cpq test to recognise the sentinel.
	/// </summary>
	internal unsafe static std.fc* cov(std.fg* _Al)
	{
		std.fc* ptr = cpf(_Al, 1u);
		*(int*)ptr = (int)ptr;
		*(int*)((byte*)ptr + 4) = (int)ptr;
		*(int*)((byte*)ptr + 8) = (int)ptr;
		*(sbyte*)((byte*)ptr + 12) = 1;
		*(sbyte*)((byte*)ptr + 13) = 1;
		return ptr;
	}

	/// <summary>
	/// Erases a subtree. While the current node's flag at offset 13 is zero, it recursively erases
	/// the subtree linked at offset 8, then moves to the link at offset 0 and deletes the node it
	/// left. Example: for a root whose only child hangs at offset 8, the recursive call deletes the
	/// child and stops at the sentinel; the loop then deletes the root and stops at the sentinel.
	/// </summary>
	internal unsafe static void cow(std.fd* b, std.fg* _Al, std.fc* _Rootnode)
	{
		if (*(sbyte*)((byte*)_Rootnode + 13) == 0)
		{
			do
			{
				std.fc* ptr;
				cow(b, _Al, *(std.fc**)((byte*)_Rootnode + 8));
				ptr = _Rootnode;
				_Rootnode = *(std.fc**)_Rootnode;
				delete((void*)ptr, 24u);
			}
			while (*(sbyte*)((byte*)_Rootnode + 13) == 0);
		}
	}

	/// <summary>
	/// Frees one node with its 24-byte size; cpy does the same.
	/// </summary>
	internal unsafe static void cox(std.fg* _Al, std.fc* _Ptr)
	{
		delete((void*)_Ptr, 24u);
	}

	/// <summary>
	/// Swaps two bytes.
	/// </summary>
	internal unsafe static void coy(sbyte* _Left, sbyte* _Right)
	{
		sbyte b = *_Left;
		*_Left = *_Right;
		*_Right = b;
	}

	internal unsafe static void coz(std.fn* b)
	{
		cph((std.fo*)b);
	}

	/// <summary>
	/// Hands over the node held at offset 4 and clears that field, so a later cph finds zero and
	/// frees nothing.
	/// </summary>
	internal unsafe static std.fc* cpa(std.fo* b)
	{
		std.fc* node = *(std.fc**)((byte*)b + 4);
		*(int*)((byte*)b + 4) = 0;
		return node;
	}

	/// <summary>
	/// Orders keys by their unsigned 32-bit value; the comparator object itself is not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cpc(std.fh* b, ObjectInterfaceHolder** _Left, ObjectInterfaceHolder** _Right)
	{
		return *(uint*)_Left < *(uint*)_Right;
	}

	internal unsafe static std.fh* cpd(std.fb* b)
	{
		return (std.fh*)b;
	}

	/// <summary>
	/// Calls crm when the count at offset 4 equals the limit 178956970, the same value that cpj and
	/// cpk return.
	/// </summary>
	internal unsafe static void cpe(std.fb* b)
	{
		if (178956970L == *(uint*)((byte*)b + 4))
		{
			crm();
		}
	}

	internal unsafe static std.fc* cpf(std.fg* b, uint _Count)
	{
		if (_Count > 178956970)
		{
			csv();
		}
		uint byteCount = _Count * 24;
		void* ptr = ((byteCount < 4096) ? ((byteCount == 0) ? ((void*)0) : @new(byteCount)) : csi(byteCount));
		return (std.fc*)ptr;
	}

	internal unsafe static void cpg(std.fp* b)
	{
		cph((std.fo*)b);
	}

	/// <summary>
	/// Frees the node held 4 bytes in when that field is non-zero; zero means there is nothing to
	/// free, as after cpa.
	/// </summary>
	internal unsafe static void cph(std.fo* b)
	{
		uint num = *(uint*)((byte*)b + 4);
		if (num != 0L)
		{
			delete((void*)num, 24u);
		}
	}

	internal unsafe static std.fh* cpi(std.fm* b)
	{
		return (std.fh*)b;
	}

	internal unsafe static uint cpj(std.fb* b)
	{
		return 178956970u;
	}

	internal unsafe static std.fg* fav(std.fb* b)
	{
		return (std.fg*)b;
	}

	internal unsafe static uint cpk(std.fg* b)
	{
		return 178956970u;
	}

	internal unsafe static std.fg* faw(std.fi* b)
	{
		return (std.fg*)b;
	}

	/// <summary>
	/// Zeroes both fields to produce the empty state.
	/// </summary>
	internal unsafe static std.fi* cpm(std.fi* b, std._Zero_then_variadic_args_t __unnamed000)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static ObjectInterfaceHolder** cpn(std.fa* b)
	{
		return (ObjectInterfaceHolder**)b;
	}

	/// <summary>
	/// Builds a pair from two node pointers, stored as 32-bit values at offsets 0 and 4.
	/// </summary>
	internal unsafe static std.fk* cpo(std.fk* b, std.fc** _Val1, std.fc** _Val2)
	{
		*(int*)b = *(int*)_Val1;
		*(int*)((byte*)b + 4) = *(int*)_Val2;
		return b;
	}

	/// <summary>
	/// True when _Bound is not the sentinel (its flag at offset 13 is zero) and the key is not less
	/// than the key stored 16 bytes into _Bound.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cpq(std.fb* b, std.fc* _Bound, ObjectInterfaceHolder** _Keyval)
	{
		return *(sbyte*)((byte*)_Bound + 13) == 0 && !(*(uint*)_Keyval < *(uint*)((byte*)_Bound + 16));
	}

	/// <summary>
	/// Builds a pair of a node pointer and a bool, with the bool stored as one byte at offset 4;
	/// cpw is identical.
	/// </summary>
	internal unsafe static std.fl* cpr(std.fl* b, std.fc** _Val1, bool* _Val2)
	{
		*(int*)b = *(int*)_Val1;
		*(sbyte*)((byte*)b + 4) = *(sbyte*)_Val2;
		return b;
	}

	internal unsafe static ObjectInterfaceHolder** cps(ObjectInterfaceHolder** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ft* cpt(std.ft* b, ObjectInterfaceHolder** _Val1)
	{
		*(int*)b = (int)_Val1;
		return b;
	}

	internal unsafe static std.fu* cpu(std.fu* b)
	{
		return b;
	}

	internal unsafe static std.fl* cpw(std.fl* b, std.fc** _Val1, bool* _Val2)
	{
		*(int*)b = *(int*)_Val1;
		*(sbyte*)((byte*)b + 4) = *(sbyte*)_Val2;
		return b;
	}

	internal unsafe static void cpx(std.eu* _First, std.eu* _Last)
	{
	}

	internal unsafe static void cpy(std.fg* _Al, std.fc* _Ptr)
	{
		delete((void*)_Ptr, 24u);
	}

	internal unsafe static std.fh* cpz(std.fh* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Zero_then_variadic_args_t* cqa(std._Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void cqb(std.fc** _Obj, std.fc** _Src)
	{
		*(int*)_Obj = *(int*)_Src;
	}

	/// <summary>
	/// Exchanges values: stores the new pointer and returns the previous one; cqg does the same
	/// with a void** source.
	/// </summary>
	internal unsafe static std.fc* cqc(std.fc** b, std.fc** _New_val)
	{
		std.fc* result = *b;
		*(int*)b = *(int*)_New_val;
		return result;
	}

	internal unsafe static void cqd(std.fg* __unnamed000, std.fa* _Ptr)
	{
	}

	internal unsafe static sbyte* cqe(sbyte* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void cqf(std.fc** _Obj)
	{
	}

	internal unsafe static std.fc* cqg(std.fc** b, void** _New_val)
	{
		std.fc* result = *b;
		*(int*)b = *(int*)_New_val;
		return result;
	}

	internal unsafe static std.fd* cqi(std.fd* b)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static std.fg* cqk(std.fg* b)
	{
		return b;
	}

	/// <summary>
	/// Clears the held-node field, then allocates one node through cpf using the allocator stored
	/// at offset 0, which cqm must have set first.
	/// </summary>
	internal unsafe static void cql(std.fo* b)
	{
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 4) = (int)cpf(*(std.fg**)b, 1u);
	}

	/// <summary>
	/// Records the allocator at offset 0 and starts with no held node.
	/// </summary>
	internal unsafe static std.fo* cqm(std.fo* b, std.fg* _Al_)
	{
		*(int*)b = (int)_Al_;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static std.fc** cqn(std.fc** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.fc** cqo(std.fc** _Arg)
	{
		return _Arg;
	}

	internal unsafe static bool* cqp(bool* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ft* cqq(std.ft* b, ObjectInterfaceHolder** _This_arg)
	{
		*(int*)b = (int)_This_arg;
		return b;
	}

	internal unsafe static std.piecewise_construct_t* cqr(std.piecewise_construct_t* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ft* cqs(std.ft* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.fu* cqt(std.fu* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void cqv(std.fc** _Obj, std.fc** _Src)
	{
		*(int*)_Obj = *(int*)_Src;
	}

	internal unsafe static std.fc** cqw(std.fc** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.fc** cqx(std.fc** _Val)
	{
		return _Val;
	}

	internal unsafe static void* cqy(std.fc** _It)
	{
		return _It;
	}

	/// <summary>
	/// Stores the address of the argument rather than its value, so the tuple only refers to it;
	/// crg reads it back.
	/// </summary>
	internal unsafe static std.ft* cra(std.ft* b, std._Exact_args_t __unnamed000, ObjectInterfaceHolder** _This_arg)
	{
		*(int*)b = (int)_This_arg;
		return b;
	}

	internal unsafe static void* crb(std.fa* _It)
	{
		return _It;
	}

	internal unsafe static std.fu* crd(std.fu* b, std._Exact_args_t __unnamed000)
	{
		return b;
	}

	internal unsafe static std.fv* cre(std.fv* b, ObjectInterfaceHolder** _Arg)
	{
		*(int*)b = (int)_Arg;
		return b;
	}

	/// <summary>
	/// Returns the holder pointer that the tuple's first field refers to.
	/// </summary>
	internal unsafe static ObjectInterfaceHolder** crg(std.ft* _Tuple)
	{
		return *(ObjectInterfaceHolder***)_Tuple;
	}

	internal unsafe static std.ft* crh(std.ft* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Placement form: returns _Where unchanged without allocating anything.
	/// </summary>
	internal unsafe static void* @new(uint _Size, void* _Where, v.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	[SpecialName]
	internal unsafe static std.fu* crk(std.fu* b, std.fu* _Right)
	{
		return b;
	}

	/// <summary>
	/// Same limit check as cpf, but returns only the byte size; for example, a count of 10 gives
	/// 240.
	/// </summary>
	internal unsafe static uint crl(uint _Count)
	{
		if (_Count > 178956970)
		{
			csv();
		}
		return _Count * 24;
	}

	/// <summary>
	/// Looks up the interface holder for pObject and id through eor. A null pObject yields null,
	/// and a found holder yields the managed object from the handle 20 bytes in. A non-null object
	/// without the interface throws InvalidInterfaceObjectException. cro, crp and crq follow the
	/// same rules for their own types.
	/// </summary>
	internal unsafe static IStringVector crn(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IStringVector)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	/// <summary>
	/// Uses the id from the shared IIMIdHolder instance; the overloads of cro, crp and crq below do
	/// the same.
	/// </summary>
	internal unsafe static IStringVector crn(idskernel.Object* pObject)
	{
		return crn(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
	}

	internal unsafe static IParam cro(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IParam)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IParam cro(idskernel.Object* pObject)
	{
		return cro(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
	}

	internal unsafe static ICmdUI crp(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (ICmdUI)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static ICmdUI crp(idskernel.Object* pObject)
	{
		return crp(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
	}

	internal unsafe static IQueryHint crq(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IQueryHint)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IQueryHint crq(idskernel.Object* pObject)
	{
		return crq(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
	}
}
