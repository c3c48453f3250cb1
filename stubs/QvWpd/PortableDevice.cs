// Stand-in for QvWpd (Windows portable devices over MTP; the library is not served): a device
// with its folders and files. No portable device is ever found: Connect always fails, so no
// folder is listed and nothing is read or written.
using System;
using System.Collections.Generic;
using System.IO;

namespace QvWpd
{
    /// <summary>A file or folder on a portable device.</summary>
    public class PortableDeviceObject
    {
        public string Id { get; protected set; }

        public string Name { get; protected set; }

        public string Filename { get; protected set; }

        public DateTime DateTime { get; protected set; }

        public ulong SizeBytes { get; protected set; }
    }

    public class PortableDeviceFolder : PortableDeviceObject
    {
        public IList<PortableDeviceObject> Files { get; } = new List<PortableDeviceObject>();
    }

    public class PortableDeviceFile : PortableDeviceObject
    {
    }

    /// <summary>A portable device; none is connected here, so Connect always fails.</summary>
    public class PortableDevice
    {
        /// <summary>The device with the given device id (as Windows lists it).</summary>
        public PortableDevice(string deviceId)
        {
            _deviceId = deviceId;
        }

        readonly string _deviceId;

        public string FriendlyName { get; private set; } = "";

        public void Connect()
        {
            throw new IOException("No portable device found");
        }

        public void Disconnect()
        {
        }

        public PortableDeviceFolder GetRoot() => throw NotConnected();

        /// <summary>The object named name below parent (the device root if null), searching depth levels deeper.</summary>
        public PortableDeviceObject FindObjects(PortableDeviceFolder parent, string name, int depth) => throw NotConnected();

        public PortableDeviceObject FindObjects(PortableDeviceFolder parent, string path) => throw NotConnected();

        /// <summary>Reads the objects of a folder into its Files.</summary>
        public PortableDeviceObject FindObjects(PortableDeviceFolder parent) => throw NotConnected();

        /// <summary>Copies the object into the folder path, or into stream if given.</summary>
        public bool DownloadFile(PortableDeviceObject file, string path, Stream stream) => throw NotConnected();

        public bool DownloadFile(PortableDeviceObject file, string path) => throw NotConnected();

        public bool TransferContentToDevice(string file, string parentId) => throw NotConnected();

        public void DeleteFile(PortableDeviceFile file) => throw NotConnected();

        static Exception NotConnected() => new InvalidOperationException("The portable device is not connected");
    }

    /// <summary>The library's template class; it holds nothing.</summary>
    public static class Class1
    {
    }
}

namespace QvWpd.Resources
{
    /// <summary>The library's resources; the stand-in has no texts.</summary>
    internal static class NoResources
    {
    }

    /// <summary>The library's text lookup; the stand-in hands the text back as it is.</summary>
    public static class T
    {
        public static string _(string text) => text;
    }
}

namespace QvWpd.Controls
{
    /// <summary>The library's device controls; the stand-in shows none.</summary>
    internal static class NoControls
    {
    }
}

namespace QvWpd.QvWeb
{
    /// <summary>The library's web part; the stand-in makes no calls.</summary>
    internal static class NoWeb
    {
    }
}
