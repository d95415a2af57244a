/*
 * Provides typed access to the parameters of an address field and an in-house addressee field,
 * each stored in Params under a fixed numeric id. Country, shape and database mode are kept as
 * fixed strings: getters map them to enums and throw on any other text, and setters write them
 * back. File paths and flags pass straight through. Database output columns are a vector of
 * id/bool pairs exposed as a plain bool array. The factory creates a node of type "TextField" and
 * casts it to IAddressField, so that node type must implement the interface.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.IdsKernel {
  #region Project

  #endregion Project
  #region Factory AddressFieldFactory

  public class AddressFieldFactory {
    public static IAddressField Create(IProject project, string name) {
      return ((IAddressField) project.CreateNode("TextField", name));
    }
  }

  #endregion Factory AddressFieldFactory
  #region Class AddressFieldImpl implements AddressField

  internal class AddressFieldImpl : TclBasicFrescoFieldImpl, IAddressField {

    public virtual AddressFieldCountry ParamCountry {
      get {
        string country = ((IString) this.Params.At(5626u)).Value;
        // A switch on a string compares exactly and case sensitively. A null string also reaches
        // the default case and throws.
        switch (country) {
          case "Germany":
            return AddressFieldCountry.Germany;
          case "Switzerland":
            return AddressFieldCountry.Switzerland;
          case "WestEurope":
            return AddressFieldCountry.WestEurope;
          default:
            throw new System.Exception("Unknown address field country parameter.");
        }
      }
      set {
        IString s = (IString) this.Params.At(5626u);
        // An enum value outside the three cases matches nothing and leaves the stored string
        // unchanged. The same holds for shape and database mode.
        switch (value) {
          case AddressFieldCountry.Germany:
            s.Value = "Germany";
            break;
          case AddressFieldCountry.Switzerland:
            s.Value = "Switzerland";
            break;
          case AddressFieldCountry.WestEurope:
            s.Value = "WestEurope";
            break;
        }
      }
    }

    public virtual AddressFieldShape ParamShape {
      get {
        string shape = ((IString) this.Params.At(5627u)).Value;
        switch (shape) {
          case "block":
            return AddressFieldShape.Block;
          case "flat":
            return AddressFieldShape.Flat;
          case "blockAndFlat":
            return AddressFieldShape.BlockAndFlat;
          default:
            throw new System.Exception("Unknown address field shape parameter.");
        }
      }
      set {
        IString s = (IString)this.Params.At(5627u);
        switch (value) {
          case AddressFieldShape.Block:
            s.Value = "block";
            break;
          case AddressFieldShape.Flat:
            s.Value = "flat";
            break;
          case AddressFieldShape.BlockAndFlat:
            s.Value = "blockAndFlat";
            break;
        }
      }
    }

    public virtual string ParamCompanySynonyms {
      get {
        // Stored as an IFile parameter but exposed only as its string value.
        return ((IFile) this.Params.At(5623u)).Value;
      }
      set {
        ((IFile) this.Params.At(5623u)).Value = value;
      }
    }

    public virtual bool ParamIgnoreUmlauts {
      get {
        return ((IBool) this.Params.At(11203u)).Value;
      }
      set {
        ((IBool) this.Params.At(11203u)).Value = value;
      }
    }

    public virtual string ParamDbFile {
      get {
        return ((IFile) this.Params.At(5656u)).Value;
      }
      set {
        ((IFile) this.Params.At(5656u)).Value = value;
      }
    }

    public virtual DBMode ParamDbMode {
      get {
        string dbMode = ((IString) this.Params.At(5658u)).Value;
        switch (dbMode) {
          case "verify":
            return DBMode.Verify;
          case "find":
            return DBMode.Find;
          case "noCheck":
            return DBMode.NoCheck;
          default:
            throw new System.Exception("Unknown address field DBMode parameter.");
        }
      }
      set {
        IString s = (IString)this.Params.At(5658u);
        switch (value) {
          case DBMode.Verify:
            s.Value = "verify";
            break;
          case DBMode.Find:
            s.Value = "find";
            break;
          case DBMode.NoCheck:
            s.Value = "noCheck";
            break;
        }
      }
    }

    public virtual bool[] ParamDbOutputColumns {
      get {
        // Keeps only the bools, in the vector's iteration order. The pair ids are dropped, so
        // index i of the result is the i-th pair, whatever its id.
        IBoolVector bv = ((IBools) this.Params.At(5660u)).Value;
        List<bool> result = new List<bool>();
        foreach (BoolPair bp in bv) {
          result.Add(bp.Value);
        }
        return result.ToArray();
      }
      set {
        IBoolVector bv = ((IBools) this.Params.At(5660u)).Value;
        // Clears first, then adds pairs with ids 0 to n-1 in array order. For example, {true,
        // false, true} gives (0,true), (1,false), (2,true), and an empty array leaves the vector
        // empty.
        bv.clear();
        for (int i = 0; i < value.Length; i += 1) {
          bv.add(((uint) i), value[i]);
        }
      }
    }

    public virtual string ParamExclusionVendorsFile {
      get {
        return ((IFile) this.Params.At(11285u)).Value;
      }
      set {
        ((IFile) this.Params.At(11285u)).Value = value;
      }
    }
  }

  #endregion Class AddressFieldImpl implements AddressField
  #region Class InhouseAddresseeFieldImpl implements InhouseAddresseeField

  internal class InhouseAddresseeFieldImpl : TclBasicFrescoFieldImpl, IInhouseAddresseeField {

    /// <summary>
    /// Uses the same id, 5656, as AddressFieldImpl.ParamDbFile.
    /// </summary>
    public virtual string ParamDbFile {
      get {
        return ((IFile) this.Params.At(5656u)).Value;
      }
      set {
        ((IFile) this.Params.At(5656u)).Value = value;
      }
    }

    public virtual string ParamDepartmentSynonyms {
      get {
        return ((IFile) this.Params.At(5676u)).Value;
      }
      set {
        ((IFile) this.Params.At(5676u)).Value = value;
      }
    }

  }

  #endregion Class InhouseAddresseeFieldImpl implements InhouseAddresseeField

}
