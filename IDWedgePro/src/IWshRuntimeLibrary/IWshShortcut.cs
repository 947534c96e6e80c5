/*
 * Declares a COM interop view of a shell shortcut object, with a read-only full name, a
 * description, a hotkey and a target path passed as BSTR strings, and a Save call. ComImport with
 * TypeIdentifier lets this type match the COM interface by its GUID, and each DispId identifies
 * its member for late-bound calls.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [TypeIdentifier]
    [DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// DispId 0 makes FullName the default member, which agrees with the DefaultMember
        /// attribute on the interface.
        /// </summary>
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        // The vtable gaps stand for the members that are left out (Arguments; IconLocation and
        // RelativePath; WindowStyle, WorkingDirectory and Load), so each call keeps its slot.
        void _VtblGap1_2();

        [DispId(1001)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [param: MarshalAs(UnmanagedType.BStr), In] set; }

        [DispId(1002)]
        string Hotkey { [MethodImpl(MethodImplOptions.InternalCall), DispId(1002)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1002)] [param: MarshalAs(UnmanagedType.BStr), In] set; }

        void _VtblGap2_3();

        [DispId(1005)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [param: MarshalAs(UnmanagedType.BStr), In] set; }

        void _VtblGap3_5();

        /// <summary>
        /// Save takes no path, so it writes the shortcut to the location held in FullName.
        /// </summary>
        [DispId(2001)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
