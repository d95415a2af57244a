using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
  /// <summary>
  /// Bool pair for iteration over bool list.
  /// </summary>
  [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
  public sealed class BoolPair
  {
    /// <summary>
    /// Parameter
    /// </summary>
    protected uint m_Id;

    /// <summary>
    /// Status
    /// </summary>
    protected bool m_Value;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Id">Relationship Type</param>
    /// <param name="Value">Enabled status</param>
    public BoolPair(uint Id, [MarshalAs(UnmanagedType.U1)] bool Value)
    {
      m_Id = Id;
      m_Value = Value;
    }

    /// <summary>
    /// get the relationship type id
    /// </summary>
    public uint Id
    {
      get
      {
        return m_Id;
      }
    }

    /// <summary>
    /// get the enabled status
    /// </summary>
    public bool Value
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return m_Value;
      }
    }
  }
}
