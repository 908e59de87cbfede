/*
 * Declares a COM interop interface for a transaction date filter with two read-only date
 * properties, each marshaled back as a COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QBFC16Lib
{
  [Guid("2F380214-CF63-429F-8D42-484276EEFBC5")]
  [ComImport]
  [TypeIdentifier]
  public interface ITxnDateFilter : IQBBase
  {
    /// <summary>
    /// The getter carries the same DispId as its property.
    /// </summary>
    [DispId(4)]
    IQBDateType FromTxnDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [DispId(5)]
    IQBDateType ToTxnDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}
