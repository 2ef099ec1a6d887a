/*
 * Declares the shared enumerations and two delegate types. The [Flags] types are combined bitwise,
 * with composite members standing for fixed sets of bits; enums without explicit values number
 * their members from zero in declaration order.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraGrid.Blending;
using System.Windows.Forms;
using VideoTimeline.Classes;
using MarketingBO;
using MapPrimitives;

namespace Shared
{
    delegate void TimerCallbackHandler(IntPtr lpParameter, int TimerOrWaitFired);

    /// <summary>
    /// Event handler signature in the usual sender-and-arguments form, carrying an
    /// OperationFailedEventArgs.
    /// </summary>
    delegate void ResultEventHandler(object sender, OperationFailedEventArgs e);

    enum AccessLevel
    {
        /// <summary>
        /// None is zero, so an unassigned AccessLevel field reads as None.
        /// </summary>
        None,
        Reader,
        Editor,
        Administrator
    }
    
    enum ResultStatus
    {
        Pending,
        Accepted,
        Rejected
    }

    enum ExportFormat
    {
        Default,
        Text,
        Excel
    }

    enum ImportMode
    {
        Replace = 0,
        Append,
        Merge
    }

    [Flags]
    enum OptionFlags
    {
        None = 0,
        Bit0 = 0x01,
        Bit1 = 0x02,
        Bit2 = 0x04,
        Bit3 = 0x08,
        Bit4 = 0x10,
        Bit5 = 0x20,
        Bit6 = 0x40,
        Bit7 = 0x80,
        Bit8 = 0x100,
        Bit9 = 0x200,
        Bit10 = 0x400,
        Bit11 = 0x800,
        Bit12 = 0x1000,
        Bit13 = 0x2000,
        Bit14 = 0x4000,
        Bit15 = 0x8000,
        Bit16 = 0x10000,
        Bit17 = 0x20000,
        Bit18 = 0x40000,
        Bit19 = 0x80000,
        Bit20 = 0x100000,
        Bit21 = 0x200000,
        Bit22 = 0x400000,
        Bit23 = 0x800000,
        Bit24 = 0x1000000,
        /// <summary>
        /// AllBits sets Bit0 and Bit2 through Bit24 and leaves Bit1 clear: 0x1ffffff minus 0x2
        /// gives 0x1fffffd.
        /// </summary>
        AllBits = 0x1fffffd,
        /// <summary>
        /// CombinedBits is Bit7, Bit8, Bit9, Bit10, Bit13 and Bit14 together:
        /// 0x80+0x100+0x200+0x400+0x2000+0x4000 = 0x6780.
        /// </summary>
        CombinedBits = 0x6780,
    }

    enum ViewMode
    {
        Grid,
        List,
        Thumbnail
    }

    [Flags]
    enum AccessRights
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        Execute = 0x4,
        Delete = 0x8,
        Create = 0x10,
        Modify = 0x20,
        Share = 0x40,
        /// <summary>
        /// All is the seven single rights OR-ed together: 0x1 through 0x40 sum to 0x7F.
        /// </summary>
        All = 0x7F
    }

    [Flags]
    enum WindowFlags : uint
    {
        None = 0,
        Bit0 = 0x1,
        Bit1 = 0x2,
        Bit2 = 0x4,
        Bit1And2 = 0x6,
        Bit3 = 0x8,
        Bit4 = 0x10,
        Bit5 = 0x20,
        Bit6 = 0x40,
        Bit7 = 0x80,
        Bit8 = 0x100,
        Bit9 = 0x200,
        Bit10 = 0x400,
        Bit11 = 0x800,
        Bit12 = 0x1000,
        Bit13 = 0x2000,
        Bit14 = 0x4000,
        Bit15 = 0x8000,
        Bit16 = 0x10000,
        Bit17 = 0x20000,
        Bit18 = 0x40000,
        Bit19 = 0x80000,
        Bit20 = 0x100000,
        Bit21 = 0x200000,
        Bit22 = 0x400000,
        Bit23 = 0x800000,
        Bit24 = 0x1000000,
        Bit25 = 0x2000000,
        Bit26 = 0x4000000,
        Bit27 = 0x8000000,
        Bit28 = 0x10000000,
        Bit29 = 0x20000000,
        Bit30 = 0x40000000,
        Bit31 = 0x80000000,
        /// <summary>
        /// Bit9, Bit10, Bit11 and Bit15: 0x200+0x400+0x800+0x8000 = 0x8E00.
        /// </summary>
        CombinedFlagsA = 0x8E00,
        /// <summary>
        /// Bit6, Bit8, Bit12 to Bit15, Bit17, Bit25 and Bit28.
        /// </summary>
        CombinedFlagsB = 0x1202F140,
        /// <summary>
        /// Bit22, Bit25, Bit26 and Bit29.
        /// </summary>
        CombinedFlagsC = 0x26400000,
        /// <summary>
        /// Bit8, Bit17 and Bit25.
        /// </summary>
        CombinedFlagsD = 0x2020100
    }

    enum StatusCode
    {
        Success
    }

    enum OnOffState
    {
        Off,
        On
    }

    /// <summary>
    /// The values are powers of two but the type has no [Flags] attribute, so OR-ed values still
    /// combine, yet ToString prints a combination as a number.
    /// </summary>
    enum ConfigFlags {
        Option1 = 1,
        Option2 = 2,
        Option3 = 4,
        Option4 = 8
    }

    enum DisplayMode { Normal
 = 0, Compact = 1 }
}
