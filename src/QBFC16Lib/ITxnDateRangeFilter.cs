/*
 * Declares a COM interop interface for a transaction date range filter with one read-only member.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QBFC16Lib
{
  [Guid("2F380564-CF63-429F-8D42-484276EEFBC5")]
  [ComImport]
  [TypeIdentifier]
  public interface ITxnDateRangeFilter : IQBBase
  {
    /// <summary>
    /// The getter returns the nested filter object marshaled as a COM interface.
    /// </summary>
    [DispId(4)]
    IORTxnDateRangeFilter ORTxnDateRangeFilter { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}
