// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone: it holds the system's item tree and the plug-ins' item
// configurations that the host's side adds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform
{
    /// <summary>
    /// Item kinds.
    /// </summary>
    public static class Kind
    {
        public static readonly Guid Camera = new Guid("e819be1c-2fd2-4ff8-8a4b-d39a523a5fbe");
    }

    /// <summary>
    /// Which hierarchy of the item tree is asked for.
    /// </summary>
    public enum ItemHierarchy
    {
        SystemDefined
    }

    /// <summary>
    /// The system's configuration as the plug-in sees it.
    /// </summary>
    public class Configuration
    {
        public static Configuration Instance { get; } = new Configuration();

        /// <summary>
        /// Top items of the system-defined tree, each of the kind of its hierarchy.
        /// </summary>
        public List<Item> SystemItems { get; } = new List<Item>();

        /// <summary>
        /// Item configurations per plug-in id.
        /// </summary>
        public Dictionary<Guid, List<Item>> ItemConfigurations { get; } = new Dictionary<Guid, List<Item>>();

        /// <summary>
        /// The plug-in's items of the kind; the stand-in keeps them flat, so parent is not used.
        /// A null list that the host's side stored is answered as null.
        /// </summary>
        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            return ItemConfigurations.TryGetValue(pluginId, out var items)
                ? items?.Where(item => item.FQID.Kind == kind).ToList()
                : new List<Item>();
        }

        public List<Item> GetItemsByKind(Guid kind, ItemHierarchy hierarchy)
        {
            return SystemItems.Where(item => item.FQID.Kind == kind).ToList();
        }
    }

    /// <summary>
    /// A node of the item tree.
    /// </summary>
    public class Item
    {
        private readonly List<Item> _children = new List<Item>();

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; }

        public string Name { get; }

        /// <summary>
        /// The item's own list of children, which the host's side fills.
        /// </summary>
        public List<Item> GetChildren()
        {
            return _children;
        }
    }

    /// <summary>
    /// Identifies an item; equal when object id and kind are equal.
    /// </summary>
    public class FQID
    {
        public FQID()
        {
        }

        public FQID(Guid objectId, Guid kind)
        {
            ObjectId = objectId;
            Kind = kind;
        }

        public Guid ObjectId { get; set; }

        public Guid Kind { get; set; }

        public override bool Equals(object obj)
        {
            return obj is FQID other && other.ObjectId == ObjectId && other.Kind == Kind;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ObjectId, Kind);
        }
    }
}
