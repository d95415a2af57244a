internal partial class Module1 {
    /// <summary>
    /// Turns a managed wrapper passed as a plain object into its native ClassContext pointer. It
    /// checks in two stages: the reference must be non-null, and the wrapper must carry a non-null
    /// handle. A pointer returned from here is therefore never null. The other Get…Handle methods
    /// below repeat this pattern with other pointer and parameter types. The …OrNull variants relax
    /// only the first stage.
    /// </summary>
    internal static unsafe idskernel.ClassContext* GetClassContextHandle(object pInterface) {
        if (pInterface == null) {
            // A null argument raises NullPointerException, which is separate from the
            // InvalidBOException used below. This lets a caller tell a missing wrapper apart from
            // a wrapper that holds no native pointer.
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        // The method does no type test before this cast. An argument that is not an ObjectImpl
        // raises InvalidCastException here, before either of the two custom exceptions can be
        // thrown.
        idskernel.ClassContext* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            // A wrapper whose GetHandle returns null is rejected here rather than passed on, so
            // code using the result never receives a null ClassContext pointer.
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Overload for callers whose argument is statically typed as ObjectImpl. Overload resolution
    /// picks it in that case, so no cast runs. Only the null check and the null-handle check can
    /// fail.
    /// </summary>
    internal static unsafe idskernel.ClassContext* GetClassContextHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.ClassContext* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Convenience overload that reads the id from IIMIdHolder.Instance().GetId() and delegates to
    /// the two-argument WrapClassContext. The id is fetched on each call and not stored in this
    /// method.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IClassContext WrapClassContext(idskernel.Object* pObject) {
        return WrapClassContext(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Same forwarding as WrapClassContext, here for factories. The returned IFactory comes
    /// entirely from the two-argument overload.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IFactory WrapFactory(idskernel.Object* pObject) {
        return WrapFactory(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Variant for optional arguments: a null wrapper maps to a null native pointer instead of an
    /// exception. A non-null wrapper with no handle still throws. A null result therefore means
    /// only that no wrapper was passed.
    /// </summary>
    internal static unsafe idskernel.ClassContext* GetClassContextHandleOrNull(object pInterface) {
        if (pInterface == null) {
            // Returning null here lets a caller forward an absent optional argument without
            // writing its own null test first.
            return null;
        }
        idskernel.ClassContext* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            // Unlike the null-argument case above, a wrapper that exists but holds no handle is
            // still treated as an error.
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// The result is typed object, so any narrower type has to be recovered by a cast at the call
    /// site. The id comes from the holder, as in the other one-argument Wrap methods.
    /// </summary>
    internal static unsafe object WrapObject(idskernel.Object* pObject) {
        return WrapObject(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Enumerator counterpart of GetClassContextHandle(object). It uses the same two-stage check
    /// and the same cast, which throws InvalidCastException for an argument that is not an
    /// ObjectImpl.
    /// </summary>
    internal static unsafe idskernel.Enumerator* GetEnumeratorHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        // The value from GetHandle is assigned here to an Enumerator pointer, while sibling
        // methods assign it to ClassContext, Box, Menu and other pointer types. This method does
        // not check which native type the wrapper holds, so the Get…Handle method the caller
        // chooses decides how the pointer is read.
        idskernel.Enumerator* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// ObjectImpl overload of GetEnumeratorHandle. For the same wrapper, both overloads yield the
    /// same pointer; they differ only in whether a cast is needed.
    /// </summary>
    internal static unsafe idskernel.Enumerator* GetEnumeratorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Enumerator* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Like the other typed getters, this one returns a non-null pointer or throws. A caller can
    /// use the result without a further null test.
    /// </summary>
    internal static unsafe idskernel.FactoryDatabase* GetFactoryDatabaseHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.FactoryDatabase* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// QueryHint getter with the usual two checks. It takes an ObjectImpl parameter, so a caller
    /// holding an object-typed reference must cast before calling.
    /// </summary>
    internal static unsafe idskernel.QueryHint* GetQueryHintHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.QueryHint* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Optional-argument form for generic Object pointers. Null in gives null out, but a wrapper
    /// with a null handle still raises InvalidBOException.
    /// </summary>
    internal static unsafe idskernel.Object* GetObjectHandleOrNull(object pInterface) {
        if (pInterface == null) {
            return null;
        }
        idskernel.Object* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Required-argument form of the Object getter. Use GetObjectHandleOrNull instead when a null
    /// argument must be passed through rather than rejected.
    /// </summary>
    internal static unsafe idskernel.Object* GetObjectHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Object* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Param* GetParamHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Param* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// The Int, Bool, Float and Date getters that follow share this body. Each throws
    /// NullPointerException for a null wrapper and InvalidBOException for a null handle, and none
    /// of them returns null.
    /// </summary>
    internal static unsafe idskernel.Int* GetIntHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Int* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Bool* GetBoolHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Bool* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Float* GetFloatHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Float* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Date* GetDateHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Date* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Box has both overloads in this class. The object form casts and so can also fail with
    /// InvalidCastException, which the ObjectImpl form cannot.
    /// </summary>
    internal static unsafe idskernel.Box* GetBoxHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Box* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Box* GetBoxHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Box* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Raster getter taking object. The cast, the null check and the handle check run in the same
    /// order as in GetClassContextHandle(object).
    /// </summary>
    internal static unsafe idskernel.Raster* GetRasterHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Raster* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Raster* GetRasterHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Raster* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.RasterEnumerator* GetRasterEnumeratorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.RasterEnumerator* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.RasterBox* GetRasterBoxHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.RasterBox* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Forwards to the two-argument WrapRasterEnumerator with the holder's id. Unlike the
    /// interface-typed Wrap methods here, it returns the concrete RasterEnumeratorImpl class.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.RasterEnumeratorImpl WrapRasterEnumerator(idskernel.Object* pObject) {
        return WrapRasterEnumerator(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe idskernel.Line* GetLineHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Line* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Point* GetPointHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Point* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// StringVector has both an object and an ObjectImpl overload. Both reject a null argument and
    /// a null handle in the same way.
    /// </summary>
    internal static unsafe idskernel.StringVector* GetStringVectorHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.StringVector* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.StringVector* GetStringVectorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.StringVector* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Strings* GetStringsHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Strings* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.String* GetStringHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.String* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.BoolVector* GetBoolVectorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.BoolVector* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Bools* GetBoolsHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Bools* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Wraps a native pointer as an IBoolVector using the holder's id. This is the interface type
    /// that ToPunchingTypes reads and CopyPunchingTypes writes further down.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IBoolVector WrapBoolVector(idskernel.Object* pObject) {
        return WrapBoolVector(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe idskernel.Path* GetPathHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Path* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Color* GetColorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Color* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.CmdUI* GetCmdUIHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.CmdUI* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Event* GetEventHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Event* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Menu getter for object-typed arguments. A non-ObjectImpl argument fails at the cast, before
    /// any null-handle test.
    /// </summary>
    internal static unsafe idskernel.Menu* GetMenuHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Menu* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Menu* GetMenuHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Menu* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.ExportStream* GetExportStreamHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.ExportStream* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.ResourceDatabase* GetResourceDatabaseHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.ResourceDatabase* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// One-argument WrapLibrary. It supplies the holder's id and returns whatever ILibrary the
    /// two-argument overload builds.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.ILibrary WrapLibrary(idskernel.Object* pObject) {
        return WrapLibrary(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe idskernel.FileDatabase* GetFileDatabaseHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.FileDatabase* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Library* GetLibraryHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Library* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// The WorkItem getters return a pointer from the owp namespace rather than idskernel. They
    /// still follow the same null and null-handle checks.
    /// </summary>
    internal static unsafe owp.IWorkItem* GetWorkItemHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IWorkItem* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe owp.IWorkItem* GetWorkItemHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IWorkItem* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Selector* GetSelectorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Selector* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Operator getter taking object, with the pointer type again from owp. The ObjectImpl overload
    /// below skips the cast.
    /// </summary>
    internal static unsafe owp.IOperator* GetOperatorHandle(object pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IOperator* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe owp.IOperator* GetOperatorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IOperator* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe DrabeTix.IdsKernel.IWorkItem WrapWorkItem(idskernel.Object* pObject) {
        return WrapWorkItem(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe DrabeTix.IdsKernel.ISelector WrapSelector(idskernel.Object* pObject) {
        return WrapSelector(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Image work item getter with a typed parameter. A null argument throws here; the …OrNull form
    /// below returns null for it instead.
    /// </summary>
    internal static unsafe owp.IImageWorkItem* GetImageWorkItemHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IImageWorkItem* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Optional form for image work items. A null argument yields a null pointer, while a non-null
    /// wrapper with a null handle still throws.
    /// </summary>
    internal static unsafe owp.IImageWorkItem* GetImageWorkItemHandleOrNull(object pInterface) {
        if (pInterface == null) {
            return null;
        }
        owp.IImageWorkItem* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Link* GetLinkHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Link* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Optional form for Node pointers, which is the parameter type that GetChildBox, GetChildInt
    /// and AddChildInt take below. A null argument gives a null Node pointer rather than an
    /// exception.
    /// </summary>
    internal static unsafe idskernel.Node* GetNodeHandleOrNull(object pInterface) {
        if (pInterface == null) {
            return null;
        }
        idskernel.Node* handle = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Archive* GetArchiveHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Archive* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe DrabeTix.IdsKernel.IProject WrapProject(idskernel.Object* pObject) {
        return WrapProject(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe owp.IWorkCarrier* GetWorkCarrierHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.IWorkCarrier* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.ScriptEngine* GetScriptEngineHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.ScriptEngine* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe idskernel.Project* GetProjectHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Project* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe DrabeTix.IdsKernel.IDrabeTixOperator WrapDrabeTixOperator(idskernel.Object* pObject) {
        return WrapDrabeTixOperator(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe DrabeTix.IdsKernel.ISettings WrapSettings(idskernel.Object* pObject) {
        return WrapSettings(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// CutOperator getter whose pointer type comes from the imagingdu namespace. It is validated
    /// exactly like the idskernel getters.
    /// </summary>
    internal static unsafe imagingdu.CutOperator* GetCutOperatorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        imagingdu.CutOperator* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// Looks up a direct child of pParent by luid in the constant child list and reinterprets the
    /// result as a Box pointer. This method does no type check on the cast, so the caller must know
    /// that the child with this luid is a Box. When no child matches, the result is whatever
    /// FindChildByLuid returns, cast to Box.
    /// </summary>
    internal static unsafe idskernel.Box* GetChildBox(idskernel.Node* pParent, uint luid) {
        return (idskernel.Box*)FindChildByLuid(GetConstChildren(pParent), luid);
    }
    /// <summary>
    /// Same lookup as GetChildBox, but the result is read as an Int pointer. It reads through the
    /// const child list and does not add a child.
    /// </summary>
    internal static unsafe idskernel.Int* GetChildInt(idskernel.Node* pParent, uint luid) {
        return (idskernel.Int*)FindChildByLuid(GetConstChildren(pParent), luid);
    }
    /// <summary>
    /// Creates a new Int, tags it with nLuid, appends it to pParent's child list, and returns the
    /// new item itself.
    /// </summary>
    internal static unsafe idskernel.Int* AddChildInt(idskernel.Node* pParent, uint nLuid) {
        idskernel.Int* item = CreateInt();
        // The luid is set before the item is appended, so the item already carries its id when it
        // enters the child list.
        SetLuid((idskernel.Item*)item, nLuid);
        // Appending uses GetChildren rather than GetConstChildren because the list is modified
        // here. The lookup helpers above only read, so they use the const list.
        AppendItem(GetChildren(pParent), (idskernel.Item*)item);
        return item;
    }
    /// <summary>
    /// ImageMaskBox getter from the imaginghm namespace. It uses the same null-argument and
    /// null-handle checks.
    /// </summary>
    internal static unsafe imaginghm.ImageMaskBox* GetImageMaskBoxHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        imaginghm.ImageMaskBox* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe DrabeTix.IdsKernel.IBox WrapBox(idskernel.Object* pObject) {
        return WrapBox(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Converts a bool vector into PunchingTypes by treating each pair's Id as a PunchingType
    /// value. For example, a vector holding (Id 2, true) and (Id 5, false) sets
    /// result[(PunchingType)2] to true and result[(PunchingType)5] to false. Types absent from the
    /// vector keep the state of a fresh PunchingTypes. An empty vector returns that fresh object
    /// unchanged.
    /// </summary>
    internal static DrabeTix.IdsKernel.PunchingTypes ToPunchingTypes(DrabeTix.IdsKernel.IBoolVector boolVector) {
        DrabeTix.IdsKernel.PunchingTypes result = new DrabeTix.IdsKernel.PunchingTypes();
        foreach (DrabeTix.IdsKernel.BoolPair pair in boolVector) {
            // Id is converted to int before the enum cast. If two pairs share an Id, the later one
            // in enumeration order wins, because each assignment overwrites the same slot.
            result[(DrabeTix.IdsKernel.PunchingType)(int)pair.Id] = pair.Value;
        }
        return result;
    }
    /// <summary>
    /// Writes every declared PunchingType from bools into boolVector, the reverse direction of
    /// ToPunchingTypes. This loop does not touch vector entries whose ids match no enum value.
    /// </summary>
    internal static void CopyPunchingTypes(DrabeTix.IdsKernel.PunchingTypes bools, DrabeTix.IdsKernel.IBoolVector boolVector) {
        // Enum.GetValues yields each defined member, so the loop runs once per member. Members
        // that share a numeric value are each visited and write the same id again.
        foreach (DrabeTix.IdsKernel.PunchingType type in System.Enum.GetValues(typeof(DrabeTix.IdsKernel.PunchingType))) {
            // The enum value becomes the vector id through int and then uint; for example,
            // PunchingType value 3 writes id 3. This mirrors the int conversion used when reading
            // in ToPunchingTypes, so a round trip keeps each type at the same id.
            boolVector.change((uint)(int)type, bools[type]);
        }
    }
    /// <summary>
    /// ToolkitSequenceOperator getter from imaginghm. It returns a non-null pointer or throws one
    /// of the two exceptions.
    /// </summary>
    internal static unsafe imaginghm.ToolkitSequenceOperator* GetToolkitSequenceOperatorHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        imaginghm.ToolkitSequenceOperator* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// One-argument WrapToolkitOperator. It reads the holder's id at call time and delegates to the
    /// two-argument overload.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IToolkitOperator WrapToolkitOperator(idskernel.Object* pObject) {
        return WrapToolkitOperator(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Field getter whose pointer type comes from owp. The checks match the idskernel getters.
    /// </summary>
    internal static unsafe owp.Field* GetFieldHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        owp.Field* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// LinkField getter whose pointer type comes from the fields namespace. WrapLinkField below
    /// builds the managed wrapper in the other direction.
    /// </summary>
    internal static unsafe fields.LinkField* GetLinkFieldHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        fields.LinkField* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    internal static unsafe DrabeTix.IdsKernel.ILinkField WrapLinkField(idskernel.Object* pObject) {
        return WrapLinkField(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Application getter with the standard two checks and a typed ObjectImpl parameter.
    /// </summary>
    internal static unsafe idskernel.Application* GetApplicationHandle(DrabeTix.IdsKernel.ObjectImpl pInterface) {
        if (pInterface == null) {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Application* handle = pInterface.GetHandle();
        if (handle == null) {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    /// <summary>
    /// The Wrap… methods from here to the end follow one pattern. Each one-argument form reads the
    /// id from IIMIdHolder.Instance().GetId(), delegates to its two-argument overload, and returns
    /// the interface type in its name.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IResourceDatabase WrapResourceDatabase(idskernel.Object* pObject) {
        return WrapResourceDatabase(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe DrabeTix.IdsKernel.IVersionDatabase WrapVersionDatabase(idskernel.Object* pObject) {
        return WrapVersionDatabase(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    internal static unsafe DrabeTix.IdsKernel.IFileDatabase WrapFileDatabase(idskernel.Object* pObject) {
        return WrapFileDatabase(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
    /// <summary>
    /// Last wrapper in the class. Like the others, it adds nothing beyond supplying the holder's
    /// id.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IApplication WrapApplication(idskernel.Object* pObject) {
        return WrapApplication(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }
}
