using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
  /// <summary>
  /// The FullTrust assert lets callers with partial trust reach the native kernel through this
  /// wrapper.
  /// </summary>
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class NodeImpl : ItemImpl, INode
  {
    /// <summary>
    ///	Get child nodes
    /// </summary>
    public virtual unsafe IEnumerator Children
    {
      get
      {
        IEnumerator pReturn;
        // GC.KeepAlive after each native call keeps this wrapper from being collected, and its
        // native object from being freed, while the call is still using the raw pointer.
        pReturn = Module1.ctv((idskernel.Object*)Module1.eqx(Module1.ctu(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Get parameter collection
    /// </summary>
    public virtual unsafe IEnumerator Params
    {
      get
      {
        IEnumerator pReturn;
        pReturn = Module1.ctv((idskernel.Object*)Module1.epd(Module1.ctu(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Check if the node has child nodes
    /// </summary>
    public virtual unsafe bool HasChildren
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool boolTmp;
        boolTmp = Module1.esg(Module1.ctu(this));
        GC.KeepAlive(this);
        return boolTmp;
      }
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual TypeConverter GetConverter()
    {
      return TypeDescriptor.GetConverter(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual EventDescriptorCollection GetEvents()
    {
      return TypeDescriptor.GetEvents(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
      return TypeDescriptor.GetEvents(this, attributes, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual string GetComponentName()
    {
      return TypeDescriptor.GetComponentName(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual object GetPropertyOwner(PropertyDescriptor pd)
    {
      // Each property descriptor is taken to belong to this node itself, because the parameters
      // come from it.
      return this;
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual AttributeCollection GetAttributes()
    {
      return TypeDescriptor.GetAttributes(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual PropertyDescriptorCollection GetProperties()
    {
      // The node's own parameters become its properties, so a property grid shows one editable row
      // for each IParam.
      PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
      System.Collections.IEnumerator enumerator = Params.GetEnumerator();
      enumerator.Reset();
      if (enumerator.MoveNext())
      {
        do
	      {
            // Entries that are not IParam are skipped, so the collection can hold fewer rows than
            // there are parameters.
            if (enumerator.Current is IParam param)
            {
                propertyDescriptorCollection.Add(param.GetPropertyDescriptor(null));
            }
        }
        while (enumerator.MoveNext());
      }
      return propertyDescriptorCollection;
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      // The attribute filter is not applied; every parameter is returned whatever attributes are
      // asked for.
      return GetProperties();
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual object GetEditor(Type editorBaseType)
    {
      return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual PropertyDescriptor GetDefaultProperty()
    {
      return TypeDescriptor.GetDefaultProperty(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual EventDescriptor GetDefaultEvent()
    {
      return TypeDescriptor.GetDefaultEvent(this, true);
    }

    /// <summary>
    ///	Member for compatibility with ICustomTypeDescriptor
    /// </summary>
    public virtual string GetClassName()
    {
      return TypeDescriptor.GetClassName(this, true);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class ClassContextImpl : NodeImpl, IClassContext
  {
    /// <summary>
    ///	get the next more basic class context or null of none.
    ///	may change dynamically if new class are added at run time.
    /// </summary>
    public virtual unsafe IClassContext BaseContext
    {
      get
      {
        IClassContext pReturn;
        // The base context is read anew on every call, since the class hierarchy can change while
        // the program runs.
        pReturn = Module1.eef((idskernel.Object*)Module1.eqk(Module1.eee(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Get the Unique identification id of the factory that created the class.
    ///	it is possible that the same class is created by different factories,
    ///	but then teh FactoryId is different as well.
    ///	empty if class was created internally by the kernel (never saved to a
    ///	dataset an thus irrelevant).
    /// </summary>
    public virtual unsafe string FactoryId
    {
      get
      {
        // The string is copied out of the native character buffer on every read.
        string str = new string(Module1.eyh(Module1.eee(this)));
        GC.KeepAlive(this);
        return str;
      }
    }

    /// <summary>
    ///	Get current class name
    /// </summary>
    public virtual unsafe string ClassName
    {
      get
      {
        string str = new string(Module1.eyk(Module1.eee(this)));
        GC.KeepAlive(this);
        return str;
      }
    }

    /// <summary>
    ///	Get current class version
    /// </summary>
    public virtual unsafe uint Version
    {
      get
      {
        uint pReturn = Module1.eyi(Module1.eee(this));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Get the Unique identification of this class.
    ///	Note that this id must be unique from within the factory that created
    ///	that class, however identification is not guaranteed unique amongst
    ///	sveral factories.
    ///	Pay attention when using (or accepting) a class id, if multiple factories
    ///	provide classes.
    ///	The class id always inherited.
    /// </summary>
    public virtual unsafe uint Id
    {
      get
      {
        uint pReturn = Module1.eyj(Module1.eee(this));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Factory that created this class.
    ///	May return null if not created by a factory but internally.
    /// </summary>
    public virtual unsafe IFactory Factory
    {
      get
      {
        IFactory pReturn;
        pReturn = Module1.eeg((idskernel.Object*)Module1.eqj(Module1.eee(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Class context produces item itself or IsNull() if none produced.
    ///	thus, alway check if you can cast the returned IItem to a more specific type.
    /// </summary>
    public virtual unsafe IItem Signal
    {
      get
      {
        IItem pReturn;
        pReturn = Module1.crt((idskernel.Object*)Module1.eyl(Module1.eee(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Check if the given class context is a base class of this class context
    /// </summary>
    /// <param name="ClassContext">Class context of which you check if it is class-base</param>
    /// <returns>True if this is a base class of classContext</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool isBaseClass(IClassContext ClassContext)
    {
      bool boolTmp;
      // The result answers whether this context is a base class of the given context, not the
      // other way round.
      boolTmp = Module1.esh(Module1.eee(this), Module1.eeh(ClassContext));
      GC.KeepAlive(this);
      return boolTmp;
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class IEnumeratorImpl : System.Collections.IEnumerator
  {
    /// <summary>
    ///	Pointer to the enumerator class
    /// </summary>
    protected unsafe idskernel.Enumerator* m_pList;

    /// <summary>
    ///	Pointer to the current item to be enumerated.
    ///	returned if requested
    /// </summary>
    protected unsafe idskernel.Item* m_pCurrent;

    /// <summary>
    ///	Construct with an ids collection object
    /// </summary>
    /// <param name="pList">The enumerator collection to be enumerated</param>
    public unsafe IEnumeratorImpl(idskernel.Enumerator* pList)
    {
      m_pList = pList;
      m_pCurrent = null;
    }

    /// <summary>
    ///	Interface memember of IEnumerator
    /// </summary>
    public virtual unsafe object Current
    {
      get
      {
        idskernel.Item* pTmp;
        pTmp = m_pCurrent;
        if (pTmp == null)
        {
          return null;
        }
        object pReturn = Module1.cty((idskernel.Object*)pTmp);
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Interface memember of IEnumerator
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool MoveNext()
    {
      // An empty list ends enumeration at once and resets, so Current goes back to null instead of
      // pointing at a stale item.
      if (Module1.eth((idslst.gs*)((byte*)m_pList + 20L)) == 0)
      {
        Reset();
        GC.KeepAlive(this);
        return false;
      }
      Module1.etj((idslst.gs*)((byte*)m_pList + 20L));
      idskernel.Item* pItemFirst;
      idskernel.Item* pTmp;
      pTmp = m_pCurrent;
      if (pTmp != null)
      {
        // The next item is read from the current item's own link field, eight bytes into the
        // native item, so stepping depends on the native item layout staying the same.
        pItemFirst = *(idskernel.Item**)((byte*)pTmp + 8L);
      }
      else
      {
        // With no current item the walk starts at the list's first element, so MoveNext after
        // Reset begins again from the front.
        pItemFirst = Module1.etk((idslst.gs*)((byte*)m_pList + 20L));
      }
      // Reaching the list's end marker resets the enumerator, so a finished walk returns false and
      // leaves Current null; another MoveNext starts over from the first item.
      if (pItemFirst == Module1.etj((idslst.gs*)((byte*)m_pList + 20L)))
      {
        Reset();
        GC.KeepAlive(this);
        return false;
      }
      // Only the native pointer is stored; Current wraps it anew on every read, so the list must
      // keep the item alive while it is enumerated.
      m_pCurrent = pItemFirst;
      GC.KeepAlive(this);
      return true;
    }

    /// <summary>
    ///	Interface memember of IEnumerator
    /// </summary>
    public virtual unsafe void Reset()
    {
      m_pCurrent = null;
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal partial class EnumeratorImpl : ObjectImpl, IEnumerator
  {
    /// <summary>
    ///	Clear all items in the enumerator list
    /// </summary>
    public virtual unsafe void DClear()
    {
      Module1.eti((idslst.gs*)((byte*)Module1.eei(this) + 20L));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove specified IItem (from the name hash) (or null if not found)
    /// </summary>
    /// <param name="Item">The item to be removed</param>
    public virtual unsafe void Remove(IItem Item)
    {
      Module1.eqh(Module1.eei(this), Module1.cud(Item));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove item with specified luid (or item == null if not found)
    ///	Param Item - specified id
    /// </summary>
    /// <param name="Luid">The id of the item to be removed</param>
    public virtual unsafe void Remove(uint Luid)
    {
      Module1.eqh(Module1.eei(this), Luid);
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Insert item (ordered) behind position. If position==null insert in the front
    /// </summary>
    /// <param name="Position">position whre to insert. If zero the insert at the beginning.</param>
    /// <param name="Item">Item to insert</param>
    /// <returns>inserted item</returns>
    public virtual unsafe IItem Insert(IItem Position, IItem Item)
    {
      // A null Position puts the item at the front of the list.
      Module1.ewh(Module1.eei(this), Module1.cud(Position), Module1.cud(Item));
      GC.KeepAlive(this);
      // The managed item passed in is returned as it was given, not read back from the list.
      return Item;
    }

    /// <summary>
    ///	Add item to the end of the list
    /// </summary>
    /// <param name="Item">Item to add</param>
    public virtual unsafe IItem Add(IItem Item)
    {
      Module1.eqi(Module1.eei(this), Module1.cud(Item));
      GC.KeepAlive(this);
      return Item;
    }

    /// <summary>
    ///	Get item with specified luid (or 0 if not found)
    /// </summary>
    /// <param name="Luid">specified id to get</param>
    /// <returns>item with specified luid</returns>
    public virtual unsafe IItem At(uint Luid)
    {
      IItem pReturn;
      pReturn = Module1.crt((idskernel.Object*)Module1.epk(Module1.eei(this), Luid));
      GC.KeepAlive(this);
      return pReturn;
    }

    /// <summary>
    ///	Access items via their business name (returns Item==0 if not found).
    /// </summary>
    /// <param name="Name">Name of item to return</param>
    public virtual IItem this[string Name] => At(Name);

    /// <summary>
    ///	Get number of items in the collection
    /// </summary>
    public virtual unsafe uint Size
    {
      get
      {
        // The item count comes from the list inside the native enumerator, the same list that
        // MoveNext walks.
        uint pReturn = Module1.eth((idslst.gs*)((byte*)Module1.eei(this) + 20L));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    ///	Get an item enumerator of the collection
    /// </summary>
    public virtual unsafe System.Collections.IEnumerator GetEnumerator()
    {
      idskernel.Enumerator* pReturn;
      pReturn = Module1.eei(this);
      GC.KeepAlive(this);
      // Each call gives a separate enumerator over the same native list, starting before the first
      // item.
      return new IEnumeratorImpl(pReturn);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class FactoryDatabaseImpl : NodeImpl, IFactoryDatabase
  {
    /// <summary>
    ///	Finds a factory that creates the specified class context id.
    /// </summary>
    /// <param name="ClSID">The id of the item you want to retrieve</param>
    /// <returns>Factory that can create the class, or null if none found</returns>
    public virtual unsafe IFactory GetClassFactory(int ClSID)
    {
      IFactory pReturn;
      // The class id is cast from int to uint, so a negative id becomes a large unsigned id rather
      // than failing.
      pReturn = Module1.eeg((idskernel.Object*)Module1.ext(Module1.eej(this), (uint)ClSID));
      GC.KeepAlive(this);
      return pReturn;
    }

    /// <summary>
    ///	Finds a class context with the specified id
    /// </summary>
    /// <param name="ClSID">The id of the class you want to retrieve</param>
    /// <returns>Class context object found or null</returns>
    public virtual unsafe IClassContext GetClassContext(int ClSID)
    {
      IClassContext pReturn;
      // The cast from int to uint works the same way here as in GetClassFactory.
      pReturn = Module1.eef((idskernel.Object*)Module1.epg(Module1.eej(this), (uint)ClSID));
      GC.KeepAlive(this);
      return pReturn;
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class QueryHintImpl : ObjectImpl, IQueryHint
  {
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class ParamImpl : ItemImpl, IParam
  {
    /// <summary>
    ///	Get/Set if the value is editable
    /// </summary>
    public virtual unsafe bool Editable
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool boolTmp;
        boolTmp = Module1.esk(Module1.eem(this));
        GC.KeepAlive(this);
        return boolTmp;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.erb(Module1.eem(this), value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    ///	Implementation for compatibility with ICustomTypeDescriptor
    /// </summary>
    /// <param name="attributes"></param>
    /// <returns></returns>
    public virtual PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      // The base descriptor is generic; typed parameters override this to get their own descriptor
      // with the matching editor.
      return new ParamDescriptor(this, attributes);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class IntImpl : ParamImpl, IInt
  {
    /// <summary>
    ///	Get the parameter value.
    /// </summary>
    public virtual unsafe int Value
    {
      get
      {
        int intTmp1;
        intTmp1 = Module1.epj((idskernel.ho*)Module1.een(this));
        GC.KeepAlive(this);
        return intTmp1;
      }
    }

    /// <summary>
    ///	Get max value
    /// </summary>
    public virtual unsafe int Max
    {
      get
      {
        int intTmp1;
        intTmp1 = Module1.exd((idskernel.ho*)Module1.een(this));
        GC.KeepAlive(this);
        return intTmp1;
      }
    }

    /// <summary>
    ///	Get min value
    /// </summary>
    public virtual unsafe int Min
    {
      get
      {
        int intTmp1;
        intTmp1 = Module1.exc((idskernel.ho*)Module1.een(this));
        GC.KeepAlive(this);
        return intTmp1;
      }
    }

    /// <summary>
    ///	Clear the minimum value
    /// </summary>
    public virtual unsafe void clearMin()
    {
      Module1.exe((idskernel.ho*)Module1.een(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Clear the maximum value
    /// </summary>
    public virtual unsafe void clearMax()
    {
      Module1.exf((idskernel.ho*)Module1.een(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Add a value to the allowed values Parameter property
    /// </summary>
    public virtual unsafe void addAllowedValue(int value)
    {
      Module1.exg((idskernel.ho*)Module1.een(this), value);
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove an allowed value from the allowed values Parameter property
    /// </summary>
    public virtual unsafe void removeAllowedValue(int value)
    {
      Module1.exh((idskernel.ho*)Module1.een(this), value);
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove an allowed values from the allowed values Parameter property
    /// </summary>
    public virtual unsafe void removeAllowedValues()
    {
      Module1.exi((idskernel.ho*)Module1.een(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new IntParamDescriptor(this, attributes);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class BoolImpl : ParamImpl, IBool
  {
    /// <summary>
    ///	Get the parameter value
    /// </summary>
    public virtual unsafe bool Value
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool boolTmp;
        boolTmp = Module1.esi(Module1.eeo(this));
        GC.KeepAlive(this);
        return boolTmp;
      }
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new BoolParamDescriptor(this, attributes);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class FloatImpl : ParamImpl, IFloat
  {
    /// <summary>
    ///	Get the parameter value.
    /// </summary>
    public virtual unsafe double Value
    {
      get
      {
        double dTmp;
        dTmp = Module1.eum((idskernel.rx*)Module1.eep(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get max value
    /// </summary>
    public virtual unsafe double Max
    {
      get
      {
        double dTmp;
        dTmp = Module1.eug((idskernel.rx*)Module1.eep(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get min value
    /// </summary>
    public virtual unsafe double Min
    {
      get
      {
        double dTmp;
        dTmp = Module1.euf((idskernel.rx*)Module1.eep(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Clear the minimum value
    /// </summary>
    public virtual unsafe void clearMin()
    {
      Module1.euh((idskernel.rx*)Module1.eep(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Clear the maximum value
    /// </summary>
    public virtual unsafe void clearMax()
    {
      Module1.eui((idskernel.rx*)Module1.eep(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Add a value to the allowed values Parameter property
    /// </summary>
    public virtual unsafe void addAllowedValue(double value)
    {
      Module1.euj((idskernel.rx*)Module1.eep(this), value);
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove an allowed value from the allowed values Parameter property
    /// </summary>
    public virtual unsafe void removeAllowedValue(double value)
    {
      Module1.euk((idskernel.rx*)Module1.eep(this), value);
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Remove an allowed values from the allowed values Parameter property
    /// </summary>
    public virtual unsafe void removeAllowedValues()
    {
      Module1.eul((idskernel.rx*)Module1.eep(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new FloatParamDescriptor(this, attributes);
    }
  }


  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal partial class DateImpl : ParamImpl, IDate
  {
    /// <summary>
    ///	Get the date value
    /// </summary>
    public virtual unsafe Date Value
    {
      get
      {
        idskernel.Date* ptr;
        // The native date is either absolute (year, month, day) or relative (a day count); a
        // relative one becomes a TimeSpan of that many days.
        if (!Module1.ewm(ptr = Module1.eeq(this)))
        {
          // Only year, month and day are carried over, so the resulting Date always sits at
          // midnight.
          DateTime dt0 = new DateTime(Module1.ewq(ptr), Module1.ewo(ptr), Module1.ewp(ptr));
          Date pReturn = new Date(dt0);
          GC.KeepAlive(this);
          return pReturn;
        }
        Date pReturn2 = new Date(TimeSpan.FromDays(Module1.ewn(ptr)));
        GC.KeepAlive(this);
        return pReturn2;
      }
      set
      {
        // The new value goes through setValue with false as its second argument.
        setValue(value, false);
      }
    }
  }
  /// <summary>
  /// Enumeration of reference points on box
  /// </summary>
  public enum BoxRefPoint
  {
    /// <summary>
    /// Top left point of box
    /// </summary>
    TopLeft,
    /// <summary>
    /// Bottom left point of box
    /// </summary>
    BottomLeft,
    /// <summary>
    /// Top right point of box
    /// </summary>
    TopRight,
    /// <summary>
    /// Bottom right point of box
    /// </summary>
    BottomRight
  }

  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class BoxImpl : ParamImpl, IBox
  {
    /// <summary>
    ///	Get the rectangle value
    /// </summary>
    public virtual unsafe Rectangle Value
    {
      get
      {
        Rectangle pReturn;
        pReturn = Module1.eap(Module1.eer(this));
        GC.KeepAlive(this);
        return pReturn;
      }
      set
      {
        idskernel.Box* ptr;
        // The Rectangle is written into the native box in one call, so X, Y, Width and Height
        // change together.
        Module1.eaq(value, ptr = Module1.eer(this));
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    ///	Get the X coordinate
    /// </summary>
    public virtual unsafe double X
    {
      get
      {
        double dTmp;
        dTmp = Module1.erd(Module1.eer(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get the Y coordinate
    /// </summary>
    public virtual unsafe double Y
    {
      get
      {
        double dTmp;
        dTmp = Module1.ere(Module1.eer(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get the width value
    /// </summary>
    public virtual unsafe double Width
    {
      get
      {
        double dTmp;
        dTmp = Module1.erg(Module1.eer(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get the height value
    /// </summary>
    public virtual unsafe double Height
    {
      get
      {
        double dTmp;
        dTmp = Module1.erf(Module1.eer(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get or set the reference point of the rectangle
    /// </summary>
    public virtual unsafe BoxRefPoint RefPoint
    {
      get
      {
        BoxRefPoint pReturn;
        // The native value is cast without a check, so a value the kernel adds later shows up as
        // an unnamed BoxRefPoint.
        pReturn = (BoxRefPoint)Module1.evn(Module1.eer(this));
        GC.KeepAlive(this);
        return pReturn;
      }
      set
      {
        // The reference point is cast straight to the native refpoint_t, so BoxRefPoint must keep
        // the same order as the native enum.
        Module1.evn(Module1.eer(this), (idskernel.Box.refpoint_t)value, true);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new BoxParamDescriptor(this, attributes);
    }
  }

	internal class RasterImpl : ItemImpl, IRaster
  {
    public virtual unsafe double ParamHeight
    {
      get
      {
				idskernel.Raster* ptr;
        double pReturn = Module1.eyd(ptr = Module1.ees(this));
        GC.KeepAlive(this);
        return pReturn;
      }
    }
		public virtual unsafe double ParamPos
		{
			get
			{
				double pReturn;
				idskernel.Raster* ptr;
				pReturn = Module1.eyf(ptr = Module1.ees(this));
				GC.KeepAlive(this);
				return pReturn;
			}
		}

		public virtual unsafe double ParamDistance
		{
			get
			{
				double pReturn;
				idskernel.Raster* ptr;
				pReturn = Module1.eye(ptr = Module1.ees(this));
				GC.KeepAlive(this);
				return pReturn;
			}
		}

		public virtual unsafe bool ParamFilled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool boolTmp;
				idskernel.Raster* ptr;
				boolTmp = Module1.eyg(ptr = Module1.ees(this));
				GC.KeepAlive(this);
				return boolTmp;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				idskernel.Raster* ptr;
				Module1.eyg(ptr = Module1.ees(this), value);
				GC.KeepAlive(this);
			}
		}
	}

	internal class RasterEnumeratorImpl : NodeImpl, IRasterEnumerator, System.Collections.IEnumerator
	{
		/// <summary>
		///	Pointer to the current raster to be enumerated
		/// </summary>
		protected unsafe idskernel.Raster* m_pCurrent;

		/// <summary>
		///	return pointer to business object
		/// </summary>
		/// <returns></returns>
		protected unsafe idskernel.RasterEnumerator* getBusinessObject()
		{
			// The native object pointer is read as a raster enumerator; this holds only when the
			// wrapper was built from one.
			return (idskernel.RasterEnumerator*)m_pObject;
		}

		/// <summary>
		///	Construct from the .NET pov.
		/// </summary>
		public unsafe RasterEnumeratorImpl()
		{
			m_pCurrent = null;
		}

		/// <summary>
		///	Construct with an RasterEnumerator object
		/// </summary>
		/// <param name="pList">The property collection to be enumerated</param>
		public unsafe RasterEnumeratorImpl(idskernel.RasterEnumerator* pList)
		{
			m_pCurrent = null;
			bool flag = false;
			try
			{
				// If storing the native pointer throws, the finally block disposes the base
				// object, so a half-built wrapper does not hang on to native state.
				m_pObject = (idskernel.Object*)pList;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		///	Interface memember of IRasterEnumerator
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			// The enumerator returns itself, so every foreach over this object shares one
			// position; a second loop run while another is going moves both.
			Reset();
			return this;
		}

		/// <summary>
		///	Add an IRaster to the collection of rasters
		/// </summary>
		/// <param name="raster">Raster Profile to add</param>
		public virtual unsafe void Add(IRaster raster)
		{
			Module1.exx(Module1.eet(this), Module1.ees(raster));
			GC.KeepAlive(this);
		}

		/// <summary>
		///	Remove an IRaster from the collection of rasters
		/// </summary>
		/// <param name="raster">Raster Profile to remove</param>
		public virtual unsafe void Remove(IRaster raster)
		{
			Module1.exy(Module1.eet(this), Module1.ees(raster));
			GC.KeepAlive(this);
		}

		/// <summary>
		///	Delete and remove all IRaster from the collection
		/// </summary>
		public virtual unsafe void DClear()
		{
			Module1.eyb(Module1.eet(this));
			GC.KeepAlive(this);
		}

		/// <summary>
		///	Check if this is a null/empty list
		/// </summary>
		public virtual unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool boolTmp = Module1.eyc(Module1.eet(this));
				GC.KeepAlive(this);
				return boolTmp;
			}
		}

		/// <summary>
		///	Interface memember of IEnumerator
		/// </summary>
		public virtual unsafe object Current
		{
			get
			{
				idskernel.Raster* pTmp;
				pTmp = m_pCurrent;
				if (pTmp == null)
				{
					return null;
				}
				object pReturn = Module1.cty((idskernel.Object*)pTmp);
				GC.KeepAlive(this);
				return pReturn;
			}
		}

		/// <summary>
		///	Interface memember of IEnumerator
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool MoveNext()
		{
			idskernel.Raster* pTmp;
			idskernel.Raster* pLHS;
			// If the first and end positions are equal the raster list is empty, and the
			// enumerator resets and stops.
			if (Module1.exz(getBusinessObject()) == Module1.eya(getBusinessObject()))
			{
				Reset();
				GC.KeepAlive(this);
				return false;
			}
			Module1.eya(getBusinessObject());
			pTmp = m_pCurrent;
			if (pTmp != null)
			{
				// The next raster is taken from the link field eight bytes into the current native
				// raster, which ties this walk to the native layout.
				pLHS = *(idskernel.Raster**)((byte*)pTmp + 8L);
			}
			else
			{
				pLHS = Module1.exz(getBusinessObject());
			}
			// Hitting the end position resets the enumerator, so the next MoveNext restarts from
			// the first raster.
			if (pLHS == Module1.eya(getBusinessObject()))
			{
				Reset();
				GC.KeepAlive(this);
				return false;
			}
			m_pCurrent = pLHS;
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		///	Interface memember of IEnumerator
		/// </summary>
		public virtual unsafe void Reset()
		{
			m_pCurrent = null;
		}
	}
	internal class RasterBoxImpl : BoxImpl, IRasterBox
  {
		public virtual unsafe IRasterEnumerator Raster
		{
			get
			{
				idskernel.RasterBox* ptr;
				Module1.eut(ptr = Module1.eeu(this));
				// The raster enumerator is wrapped fresh on each read; the wrappers share the
				// native list but keep separate positions.
				RasterEnumeratorImpl pReturn = Module1.eev((idskernel.Object*)Module1.eut(ptr));
				GC.KeepAlive(this);
				return pReturn;
			}
		}

		public virtual unsafe RasterAppearance Appearance
		{
			get
			{
				uint uTmp2;
				idskernel.RasterBox* ptr;
				uTmp2 = Module1.euu(ptr = Module1.eeu(this));
				// The native unsigned value is cast to RasterAppearance with no range check.
				RasterAppearance pReturn = (RasterAppearance)(int)uTmp2;
				GC.KeepAlive(this);
				return pReturn;
			}
			set
			{
				idskernel.RasterBox* ptr;
				Module1.euu(ptr = Module1.eeu(this), (uint)value);
				GC.KeepAlive(this);
			}
		}
	}

  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class LineImpl : ParamImpl, ILine
  {
    /// <summary>
    ///	Get the start node value
    /// </summary>
    public virtual unsafe Tuple<Point, Point> Value
    {
      get
      {
        Tuple<Point, Point> pReturn;
        pReturn = Module1.eat(Module1.eew(this));
        GC.KeepAlive(this);
        return pReturn;
      }
      set
      {
        idskernel.Line* ptr;
        Module1.eau(value, ptr = Module1.eew(this));
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Get the x-coordinate of the start node
    /// </summary>
    public virtual unsafe double X1
    {
      get
      {
        double dTmp;
        dTmp = Module1.eun(Module1.eew(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    /// Get the y-coordinate of the start node
    /// </summary>
    public virtual unsafe double Y1
    {
      get
      {
        double dTmp;
        dTmp = Module1.euo(Module1.eew(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new LineParamDescriptor(this, attributes);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class PointImpl : ParamImpl, IPoint
  {
    /// <summary>
    ///	Get the point value
    /// </summary>
    public virtual unsafe Point Value
    {
      get
      {
        idskernel.Point* ptr;
        // The point is read one coordinate at a time from the same native point.
        Point pReturn = new Point(Module1.erk(ptr = Module1.eex(this)), Module1.erl(ptr));
        GC.KeepAlive(this);
        return pReturn;
      }
    }

    /// <summary>
    /// Get the x-coordinate of the point
    /// </summary>
    public virtual unsafe double X
    {
      get
      {
        double dTmp;
        dTmp = Module1.erk(Module1.eex(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    ///	Get the y-coordinate of the point
    /// </summary>
    public virtual unsafe double Y
    {
      get
      {
        double dTmp;
        dTmp = Module1.erl(Module1.eex(this));
        GC.KeepAlive(this);
        return dTmp;
      }
    }

    /// <summary>
    /// Get property description
    /// </summary>
    /// <param name="attributes">Attributes...</param>
    /// <returns>property description</returns>
    public override PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes)
    {
      return new PointParamDescriptor(this, attributes);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal partial class StringVectorImpl : ObjectImpl, IStringVector
  {
    /// <summary>
    ///	Add an id of a definition string
    /// </summary>
    /// <param name="Id">Id to be added</param>
    public virtual void @add(uint Id)
    {
      // The overloads with one argument pass true as the second argument to the overloads with
      // two.
      @add(Id, true);
    }

    /// <summary>
    ///	Add a string
    /// </summary>
    /// <param name="Text">Text to be added</param>
    public virtual void @add(string Text)
    {
      @add(Text, true);
    }

    /// <summary>
    ///	Get the number of items/strings in the list
    /// </summary>
    public virtual unsafe uint Count
    {
      get
      {
        uint luTmp;
        luTmp = Module1.exl((idskernel.rz*)Module1.eey(this));
        GC.KeepAlive(this);
        return luTmp;
      }
    }

    /// <summary>
    ///	Change the value at teh specified index
    /// </summary>
    /// <param name="Index">Index of item to change</param>
    /// <param name="value">New value</param>
    public virtual void change(uint Index, string value)
    {
      change(Index, value, true);
    }

    /// <summary>
    ///	Clear all strings
    /// </summary>
    public virtual unsafe void clear()
    {
      Module1.exo((idskernel.rz*)Module1.eey(this));
      GC.KeepAlive(this);
    }

    /// <summary>
    ///	Check if there is no items/strings in the list
    /// </summary>
    public virtual unsafe bool Empty
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool boolTmp;
        boolTmp = Module1.esl(Module1.eey(this));
        GC.KeepAlive(this);
        return boolTmp;
      }
    }

    /// <summary>
    ///	Get the enumerator for the item list
    /// </summary>
    public virtual unsafe System.Collections.IEnumerator GetEnumerator()
    {
      idskernel.StringVector* pReturn;
      pReturn = Module1.eey(this);
      GC.KeepAlive(this);
      // Each call makes a new string enumerator over the same native vector, so each enumerator
      // keeps its own position.
      return new IStringEnumeratorImpl(pReturn);
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class StringsImpl : ParamImpl, IStrings
  {
    /// <summary>
    ///	Get the string-vector object for this property
    /// </summary>
    public virtual unsafe IStringVector Value
    {
      get
      {
        IStringVector pReturn;
        pReturn = Module1.crn((idskernel.Object*)Module1.erc(Module1.eez(this)));
        GC.KeepAlive(this);
        return pReturn;
      }
    }
  }
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  internal class StringImpl : ParamImpl, IString
  {
  }
}// end - DrabeTix namespace
