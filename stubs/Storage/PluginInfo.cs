// Stand-in for the installed-product list of the maker's storage library (Ixtelin.Storage):
// read from PluginInfo.xml in the program's own folder. See the README.
namespace Ixtelin.Storage
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    public class PluginInfo
    {
        public List<PluginDevice> PluginDevices { get; set; }

        public static PluginInfo Load()
        {
            var serializer = new XmlSerializer(typeof(PluginInfo));
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginInfo.xml")))
            {
                return (PluginInfo)serializer.Deserialize(stream);
            }
        }
    }

    public class PluginDevice
    {
        public uint PID { get; set; }
        public string Name { get; set; }
        public List<Edition> Editions { get; set; }
    }

    public class Edition
    {
        public uint Id { get; set; }
        public string MenuName { get; set; }
    }
}
