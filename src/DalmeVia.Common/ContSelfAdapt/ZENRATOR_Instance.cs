/*
 * Wraps one named instance tied to a table and reads or writes its text and binary models through
 * a ZenratorBaseFunctions handler that each instance creates for itself. Every model is addressed
 * by a template plus a key string built by GetInstRef from the instance name and table name.
 * Equality and hashing use only those two names.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using System.Data.Linq;


namespace ContSelfAdapt
{
  public class ZENRATOR_Instance
  {
    #region Members

    private static readonly ITrace trace = TraceManager.GetTracer(typeof(ZENRATOR_Instance));

    public string TableName;
    public string[] ColNames;
    public string InstanceName;
    // DataBase as the source of all things of storage
    protected ZenratorBaseFunctions DBhandler { get; private set; }

    #endregion Members

    #region Constructor

    public ZENRATOR_Instance(string tableName, string instanceName)
    {
      TableName = tableName;
      InstanceName = instanceName;
      DBhandler = new ZenratorBaseFunctions();
    }

    /// <summary>
    /// TableName becomes empty, so the key for name "A" is "A.A.".
    /// </summary>
    public ZENRATOR_Instance(string name)
      : this("", name)
    { }

    #endregion Constructor

    #region Binary Char Model - Methods

    public virtual string GetCharModel(string template, string preFixKey2 = null)
    {
      // The key is GetInstRef(), with preFixKey2 placed directly in front when given; for example,
      // prefix "p", instance "A" and table "T" give "pA.A.T".
      FB_Param mod1 = DBhandler.GetOptParamStr(template, preFixKey2 == null ? GetInstRef() : preFixKey2 + GetInstRef()); 
      if (mod1 != null && mod1.ParamChar != null)
      {
        trace.WriteFinest(WriteModelTrace("Read", mod1.ParamChar));
        return mod1.ParamChar;
      }
      else
      {
        return null;
      }
    }

    public byte[] GetBinModel(string template, string preFixKey2 = null)
    {
      FB_Param mod1 = DBhandler.GetOptParamBin(template, preFixKey2 == null ? GetInstRef() : preFixKey2 + GetInstRef());
      if (mod1 != null && mod1.ParamBin != null)
      {
        return mod1.ParamBin.ToArray();
      }
      else
      {
        return null;
      }
    }

    public virtual void SetCharModel(string model, string template)
    {
      // Writes always use the key without a prefix, so a value read with preFixKey2 is not the one
      // written here.
      DBhandler.SetOptParamStr(model, template, GetInstRef());
      trace.WriteFinest(WriteModelTrace("Written", model));
    }

    public void SetBinModel(byte[] model, string template)
    {
      DBhandler.SetOptParamBin(model, template, GetInstRef());
    }

    public void ClearCharModel(string template)
    {
      // Clearing stores an empty string through SetCharModel, so any override of SetCharModel runs
      // as well.
      SetCharModel("", template);
    }

    protected string WriteModelTrace(string startWord, string model)
    {
      // model must not be null. Text longer than 100 characters is cut to its first 100 and
      // followed by "...".
      if (model.Length <= 100)
      {
        return String.Format("{0} model for {1} with len {2}: '{3}'", startWord, GetInstRef(), model.Length, model);
      }
      else
      {
        return String.Format("{0} model for {1} with len {2}: '{3}...'", startWord, GetInstRef(), model.Length, model.Substring(0, 100));
      }
        
    }

    #endregion Binary Char Model - Methods

    #region other Methods

    public virtual string GetInstRef(int ColIndex = -1)
    {
      // The default index of -1 repeats the instance name, as in "A.A.T". Otherwise ColNames must
      // already be assigned and hold that index.
      if (ColIndex < 0)
      {
        return InstanceName + "." + InstanceName + "." + TableName;
      }
      else
      {
        return InstanceName + "." + ColNames[ColIndex] + "." + TableName;
      }
    }

    /// <returns>returns list of model names</returns>
    public virtual string[] GetModelNames()
    {
      return new[] {GetInstRef()};
    }
    #endregion other Methods

    #region System.Object handling

    public override bool Equals(object obj)
    {
      var zenratorInst = obj as ZENRATOR_Instance;
      if (zenratorInst == null)
        return false;
      // ColNames and the handler are ignored, which matches GetHashCode.
      return (string)InstanceName == zenratorInst.InstanceName && (string)TableName == zenratorInst.TableName;
    }

    public override int GetHashCode() {
      // unchecked lets the multiplication wrap instead of throwing on overflow.
      unchecked
      {
        return ((InstanceName == null ? 0 : InstanceName.GetHashCode()) * 397) ^ (TableName == null ? 0 : TableName.GetHashCode());
      }
    }

    #endregion System.Object handling
  }
}
