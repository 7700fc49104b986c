/*
 * Stand-in for the DirectShowLib package, which no registry serves here: only the members that the
 * module calls. It lists the video input devices that Windows reports, in its order, by their
 * friendly names, through the system device enumerator (COM) for the asked category.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    /// <summary>
    /// Holds only the friendly name, and releases the moniker as soon as the name is read.
    /// DirectShowLib's DsDevice instead keeps the moniker as Mon, offers DevicePath and ClassID,
    /// and is disposed by its caller.
    /// </summary>
    public class DsDevice
    {
        private static readonly Guid SystemDeviceEnum = new Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86");

        public string Name { get; }

        private DsDevice(string name)
        {
            Name = name;
        }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            var devices = new List<DsDevice>();
            var devEnum = (ICreateDevEnum)Activator.CreateInstance(Type.GetTypeFromCLSID(SystemDeviceEnum));
            try
            {
                // S_FALSE (1) with no enumerator: the category holds no device.
                if (devEnum.CreateClassEnumerator(ref category, out IEnumMoniker monikers, 0) != 0 || monikers == null)
                    return devices.ToArray();

                var one = new IMoniker[1];
                while (monikers.Next(1, one, IntPtr.Zero) == 0)
                {
                    devices.Add(new DsDevice(ReadFriendlyName(one[0])));
                    Marshal.ReleaseComObject(one[0]);
                }
                Marshal.ReleaseComObject(monikers);
            }
            finally
            {
                Marshal.ReleaseComObject(devEnum);
            }
            return devices.ToArray();
        }

        private static string ReadFriendlyName(IMoniker moniker)
        {
            Guid bagId = typeof(IPropertyBag).GUID;
            moniker.BindToStorage(null, null, ref bagId, out object bagObject);
            var bag = (IPropertyBag)bagObject;
            try
            {
                return bag.Read("FriendlyName", out object name, IntPtr.Zero) == 0 ? name as string : null;
            }
            finally
            {
                Marshal.ReleaseComObject(bag);
            }
        }

        [ComImport, Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ICreateDevEnum
        {
            [PreserveSig]
            int CreateClassEnumerator([In] ref Guid clsidDeviceClass, out IEnumMoniker enumMoniker, int flags);
        }

        [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPropertyBag
        {
            [PreserveSig]
            int Read([MarshalAs(UnmanagedType.LPWStr)] string propName, out object value, IntPtr errorLog);
        }
    }
}
