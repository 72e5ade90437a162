/*
 * Declares the PowerPoint COM members this program binds to: a document window's caption and
 * selection, and the delegate for the presentation-close event. Calls are dispatched by the
 * TypeIdentifier GUIDs and DispIds, so these must match PowerPoint's own.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("91493457-5A91-11CF-8700-00AA0060263B"), DefaultMember("Caption"), TypeIdentifier]
    public interface DocumentWindow
    {
        [DispId(2003)]
        Selection Selection
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2003)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// DispId 0 makes Caption the default member, matching DefaultMember on the interface.
        /// </summary>
        [DispId(0)]
        string Caption
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_PresentationCloseEventHandler")]
    public delegate void EApplication_PresentationCloseEventHandler([In, MarshalAs(UnmanagedType.Interface)] Presentation Pres);
}
