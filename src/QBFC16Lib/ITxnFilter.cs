/*
 * Declares a COM interop interface for a transaction filter with one read-only member.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QBFC16Lib
{
  [Guid("2F380228-CF63-429F-8D42-484276EEFBC5")]
  [ComImport]
  [TypeIdentifier]
  public interface ITxnFilter : IQBBase
  {
    /// <summary>
    /// The getter returns the nested date range filter object, marshaled as a COM interface.
    /// </summary>
    [DispId(5)]
    IORDateRangeFilter ORDateRangeFilter { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}
