// Stand-in for DirectShowLib: the device enumeration and filter interfaces the callers name.
// There is no DirectShow on this system, so every device category lists no device.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid AudioCompressorCategory = new Guid("33D9A761-90C8-11D0-BD43-00A0C911CE86");
        public static readonly Guid VideoCompressorCategory = new Guid("33D9A760-90C8-11D0-BD43-00A0C911CE86");
    }

    public class DsDevice
    {
        public string Name { get; }
        public IMoniker Mon { get; }

        DsDevice(IMoniker mon, string name) { Mon = mon; Name = name; }

        /// <summary>No DirectShow filters are registered here: every category is empty.</summary>
        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            return new DsDevice[0];
        }
    }

    public interface IFilterGraph { }

    public struct FilterInfo
    {
        public string achName;
        public IFilterGraph pGraph;
    }

    public interface IBaseFilter
    {
        int QueryFilterInfo(out FilterInfo pInfo);
    }

    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pPages);
    }

    public enum VfwCompressDialogs { Config = 1, About = 2, QueryConfig = 4, QueryAbout = 8 }

    public interface IAMVfwCompressDialogs
    {
        int ShowDialog(VfwCompressDialogs iDialog, IntPtr hwnd);
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) Marshal.ThrowExceptionForHR(hr);
        }
    }
}
