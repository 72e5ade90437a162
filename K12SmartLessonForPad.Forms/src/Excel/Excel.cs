/*
 * Declares the few Excel COM types this program binds to: the application with its Workbooks
 * collection and Quit, a workbook's Close and ExportAsFixedFormat, and the enums for export type
 * and quality. TypeIdentifier ties each declaration by GUID or identifier to the real Excel type,
 * so the runtime treats them as equivalent. Each DispId fixes which dispatch member a call
 * reaches, so these ids must not be changed. A caller can open a file through
 * _Application.Workbooks.Open, export it with ExportAsFixedFormat, then close the workbook and
 * quit.
 */
namespace Excel
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), DefaultMember("_Default"), TypeIdentifier]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// Every optional argument is marshalled as a VARIANT, so callers may omit any of them;
        /// LCIDConversion(15) inserts the locale ID as the sixteenth unmanaged argument, after the
        /// fifteen declared ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(15), DispId(1923)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }

    /// <summary>
    /// Passed boxed through the Quality VARIANT of ExportAsFixedFormat, so the numbers must stay as
    /// Excel defines them.
    /// </summary>
    [TypeIdentifier("45541000-5750-5300-4b49-4e47534f4655", "Excel.XlFixedFormatQuality")]
    public enum XlFixedFormatQuality
    {
        xlQualityStandard = 0,
        xlQualityMinimum = 1
    }

    /// <summary>
    /// 0 selects PDF and 1 selects XPS; the value is passed as the required first argument of
    /// ExportAsFixedFormat.
    /// </summary>
    [TypeIdentifier("45541000-5750-5300-4b49-4e47534f4655", "Excel.XlFixedFormatType")]
    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1
    }

    [ComImport, DefaultMember("_Default"), Guid("000208D5-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Application
    {
        [DispId(572)]
        Workbooks Workbooks
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(572)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// DispId 0 makes this the default value member, which is the member named by DefaultMember
        /// on the interface.
        /// </summary>
        [DispId(0)]
        string _Default
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Ends the Excel process the application object refers to; call it after the workbooks are
        /// closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(302)]
        void Quit();
    }

    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Workbook
    {
        /// <summary>
        /// LCIDConversion(3) appends the locale ID after the three optional arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(3), DispId(277)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

        /// <summary>
        /// Type is the only required argument; Quality takes an XlFixedFormatQuality value, and
        /// From and To bound the page range.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2493)]
        void ExportAsFixedFormat([In] XlFixedFormatType Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Quality, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IncludeDocProperties, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnorePrintAreas, [In, Optional, MarshalAs(UnmanagedType.Struct)] object From, [In, Optional, MarshalAs(UnmanagedType.Struct)] object To, [In, Optional, MarshalAs(UnmanagedType.Struct)] object OpenAfterPublish, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FixedFormatExtClassPtr);
    }
}
