/*
 * Holds string data for each view item keyed by FQID, and converts the whole set to and from XML
 * so it fits in one property. Add, update and remove set a dirty flag, so a caller can save only
 * after a change and then clear the flag. Empty input to Deserialize gives a default instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using VideoOS.Platform;

namespace VideoOS.Plugins.AdaptiveView.Configuration
{
    [Serializable]
    public class PluginConfiguration
    {
        [NonSerialized]
        private const string _currentVersion = "1.0";

        public const string ConfigurationPropertyName = "Configuration";
        /// <summary>
        /// The comparer treats two entries as equal when their whole FQIDs are equal, while the
        /// lookups below match on ObjectId only.
        /// </summary>
        public HashSet<ViewItemData> ViewItems { get; set; } = new HashSet<ViewItemData>(new ViewItemEqualityComparer());
        public string Version { get; set; } = _currentVersion;

        [NonSerialized] 
        private bool _dirty = false;
        public PluginConfiguration() { }

        public bool IsDirty => _dirty;
        public void ClearDirty() => _dirty = false;

        public ViewItemData FindViewItem(Item item)
        {
            return FindViewItem(item.FQID);
        }

        public ViewItemData FindViewItem(FQID fqid)
        {
            // Linear scan on ObjectId alone, so an entry whose other FQID parts differ is still
            // found; returns null when nothing matches.
            return ViewItems
                .FirstOrDefault(viewItem => viewItem.FQID.ObjectId == fqid.ObjectId);
        }

        public ViewItemData AddOrUpdateViewItem(Item item, string data)
        {
            return AddOrUpdateViewItem(item.FQID, data);
        }

        public ViewItemData AddOrUpdateViewItem(FQID fqid, string data)
        {
            var existing = FindViewItem(fqid);

            if (existing == null)
            {
                existing = new ViewItemData
                {
                    FQID = fqid,
                    Data = data,
                };

                ViewItems.Add(existing);
            }
            else
            {
                // The entry leaves the HashSet while its FQID, and so its hash, changes.
                ViewItems.Remove(existing);
                // The stored FQID is overwritten with the one passed in, so after an update the
                // entry carries the caller's full FQID.
                existing.FQID = fqid;
                existing.Data = data;
                ViewItems.Add(existing);
            }
            // Set even when the data is unchanged, so any add or update makes the next
            // SaveConfiguration write.
            _dirty = true;
            return existing;
        }

        public ViewItemData RemoveViewItem(Item item)
        {
            return RemoveViewItem(item.FQID);
        }

        public ViewItemData RemoveViewItem(FQID fqid)
        {
            // When nothing is found, the dirty flag stays as it was and null is returned.
            var existing = FindViewItem(fqid);

            if (existing != null)
            {
                ViewItems.Remove(existing);
                _dirty = true;
                return existing;
            }
            else
                return null;
        }

        internal string Serialize()
        {
            var serializer = new XmlSerializer(typeof(PluginConfiguration));

            using (var ms = new MemoryStream())
            {
                // Closing the writers before ms.ToArray flushes all buffered text into the stream;
                // StreamWriter's default UTF-8 encoding matches the decoding below.
                using (TextWriter writer = new StreamWriter(ms))
                using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { Indent = false, OmitXmlDeclaration = true }))
                {
                    var namespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps xmlns attributes out
                    // of the output.
                    namespaces.Add("", "");
                    serializer.Serialize(xmlWriter, this, namespaces);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        internal static PluginConfiguration Deserialize(string data)
        {
            if (data is null || data.Length == 0)
                return new PluginConfiguration();

            var serializer = new XmlSerializer(typeof(PluginConfiguration));
            var settings = new XmlReaderSettings();
            using (TextReader reader = new StringReader(data))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                // The as cast gives null instead of throwing if the result is not a
                // PluginConfiguration, while malformed XML makes Deserialize throw.
                return serializer.Deserialize(xmlReader) as PluginConfiguration;
            }
        }
    }

    public class ViewItemEqualityComparer : IEqualityComparer<ViewItemData>
    {
        /// <summary>
        /// Equality and hash both come from the FQID, so an entry's FQID must not change while the
        /// entry is in a set.
        /// </summary>
        bool IEqualityComparer<ViewItemData>.Equals(ViewItemData x, ViewItemData y) => x.FQID.Equals(y.FQID);

        int IEqualityComparer<ViewItemData>.GetHashCode(ViewItemData obj) => obj.FQID.GetHashCode();
    }

    public class ViewItemData
    {
        public FQID FQID { get; set; }
        public string Data { get; set; }
    }
}
